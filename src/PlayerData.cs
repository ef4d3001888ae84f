using System;

/// <summary>
/// What DataManagerScript writes to the save file and reads back from it.
/// </summary>
[Serializable]
public class PlayerData
{
    public int score;
    public int coins;
    public int firstRun;
    public int tilesPlaced;
    public int trianglesFormed;

    public bool hasPurchasedRemoveAds;
    public bool hasPurchasedDoubleCoins;
    public bool hasRestoredPurchases;
}
