// Stand-in for the Play Games plug-in (GooglePlayGames): no service here. It prints each increment and keeps
// the steps per achievement id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; internal set; } = new PlayGamesPlatform();

        public readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            this.steps[achievementID] = this.steps.GetValueOrDefault(achievementID) + steps;
            Engine.Say("Play Games increment " + achievementID + " by " + steps);
            callback(true);
        }
    }
}
