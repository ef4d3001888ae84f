/*
 * Checks the shop and the save file. It covers prices taken from StoreStandIn, purchases that
 * succeed or fail according to StoreStandIn.pays, and purchases restored from StoreStandIn.owned.
 * It also covers the banner ad's life and the binary save file playerInfo.dat. GameTest's
 * constructor resets StoreStandIn, so each test sets prices, pays or owned before the Start that
 * reads them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// The names of the five buy methods on GameManager, each clicked by
    /// ADeclinedPurchaseGrantsNothing.
    /// </summary>
    static readonly string[] buys = { "BuyRemoveAds", "BuyDoubleCoins", "Buy450Coins", "Buy1100Coins", "Buy3500Coins" };

    static PositionScript SuccessPanel() => GameObject.Find("purchase complete panel").GetComponent<PositionScript>();

    [Fact]
    public void TheShopShowsTheStoresPrices()
    {
        StoreStandIn.prices["remove_ads"] = "1.99";
        StoreStandIn.prices["coins_3500"] = "4.99";
        Start(1);
        // Prices that the store gives are shown as set, and products with no price show empty
        // text.
        Assert.Equal(new[] { "1.99", "", "", "", "4.99" }, new[] { gm.removeAdsPrice, gm.doubleCoinsPrice, gm.coinsPrice450, gm.coinsPrice1100, gm.coinsPrice3500 }.Select(t => t.text));
        PositionScript shop = gm.shopPanel.GetComponent<PositionScript>();
        Run("click GameManager ShowShop");
        Assert.Equal(shop.position1, shop.target);
        Run("click GameManager HideShop");
        Assert.Equal(shop.offScreenLeft, shop.target);
    }

    [Fact]
    public void ADeclinedPurchaseGrantsNothing()
    {
        Start(1);
        byte[] saved = File.ReadAllBytes(Path.Combine(data, "playerInfo.dat"));
        foreach (string buy in buys) Run("click GameManager " + buy);
        // The save file's bytes are the same after every purchase is declined, so a refused
        // purchase writes nothing.
        Assert.Equal(saved, File.ReadAllBytes(Path.Combine(data, "playerInfo.dat")));
        Assert.False(DataManagerScript.dataManager.hasPurchasedRemoveAds || DataManagerScript.dataManager.hasPurchasedDoubleCoins);
        Assert.Equal(0, DataManagerScript.dataManager.coins);
        // The success panel is not heading to its shown spot.
        Assert.NotEqual(SuccessPanel().position1, SuccessPanel().target);
    }

    [Fact]
    public void BoughtCoinPacksAreAddedAndSaved()
    {
        StoreStandIn.pays = true;
        Start(1);
        Run("click GameManager Buy450Coins");
        Run("click GameManager Buy1100Coins");
        Run("click GameManager Buy3500Coins");
        DataManagerScript.dataManager.Load();
        // 450 + 1100 + 3500 gives 5050 coins, read back after a reload.
        Assert.Equal(5050, DataManagerScript.dataManager.coins);
        Assert.Equal(SuccessPanel().position1, SuccessPanel().target);
        // The text is changed so that the next check proves HideSuccessPanel writes the "Purchase
        // Complete" title back.
        GameObject.Find("purchase complete panel").GetComponentInChildren<UnityEngine.UI.Text>().text = "changed";
        Run("click GameManager HideSuccessPanel");
        Assert.Equal(SuccessPanel().offScreenLeft, SuccessPanel().target);
        Assert.Equal("Purchase Complete", GameObject.Find("purchase complete panel").GetComponentInChildren<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void BoughtRemoveAdsDeletesTheBannerForGood()
    {
        StoreStandIn.pays = true;
        Start(1);
        Run("click GameManager BuyRemoveAds");
        Assert.Contains("banner YOUR_ADMOB_BANNER_AD_UNIT_ID destroyed", Engine.said);
        // A second Start in the same data folder reloads the saved purchase; the button becomes
        // disabled and no banner line appears at all.
        Start(1);
        Assert.True(DataManagerScript.dataManager.hasPurchasedRemoveAds);
        Assert.False(gm.removeAdsButton.interactable);
        Assert.DoesNotContain(Engine.said, l => l.StartsWith("banner"));
    }

    [Fact]
    public void BoughtDoubleCoinsStopsTheHalving()
    {
        StoreStandIn.pays = true;
        Start(1);
        Run("click GameManager BuyDoubleCoins");
        // Payments are switched off before EndGame starts the game again, so the double-coins flag
        // must come from the save.
        StoreStandIn.pays = false;
        EndGame(coins: 7);
        Assert.True(DataManagerScript.dataManager.hasPurchasedDoubleCoins);
        Assert.False(gm.doubleCoinsButton.interactable);
        // With double coins owned, the 7 coins earnt are not halved.
        Assert.StartsWith("Well Done!\nYou earnt 7 coins!", gm.coinsEarntText.text);
    }

    [Fact]
    public void WhatTheStoreReportsOwnedIsRestored()
    {
        StoreStandIn.owned.Add("remove_ads");
        StoreStandIn.owned.Add("double_coins");
        Start(1);
        DataManagerScript.dataManager.Load();
        // The restored flags are read back from the save after Load, and the success panel shows
        // the restore title.
        Assert.True(DataManagerScript.dataManager.hasPurchasedRemoveAds && DataManagerScript.dataManager.hasPurchasedDoubleCoins && DataManagerScript.dataManager.hasRestoredPurchases);
        Assert.Equal("Purchase(s) Restored", GameObject.Find("purchase complete panel").GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(SuccessPanel().position1, SuccessPanel().target);
    }

    [Fact]
    public void TheBannerIsLoadedHiddenAndThenAsAsked()
    {
        Start(1);
        foreach (string ask in new[] { "ShowBannerAd", "HideBannerAd", "DeleteBannerAd" }) Run("click DataManager " + ask);
        // The banner is loaded and then hidden at start; show, hide and delete then follow in the
        // order called, each read from the last word of its line.
        Assert.Equal(new[] { "loaded", "hidden", "shown", "hidden", "destroyed" },
            Engine.said.Where(l => l.StartsWith("banner")).Select(l => l.Split(' ').Last()));
    }

    [Fact]
    public void TheSaveFileKeepsTheEightFieldsAndOnlyThem()
    {
        Start(1);
        DataManagerScript dm = DataManagerScript.dataManager;
        FieldInfo firstRun = typeof(DataManagerScript).GetField("firstRun", BindingFlags.NonPublic | BindingFlags.Instance);
        (dm.score, dm.coins, dm.tilesPlaced, dm.trianglesFormed) = (1, 2, 3, 4);
        (dm.hasPurchasedRemoveAds, dm.hasPurchasedDoubleCoins, dm.hasRestoredPurchases) = (true, true, true);
        // firstRun is private, so it is set and read through reflection.
        firstRun.SetValue(dm, 5);
        // Saving, zeroing every field and then calling Load shows that each of the eight values
        // makes the round trip through the file.
        dm.Save();
        (dm.score, dm.coins, dm.tilesPlaced, dm.trianglesFormed) = (0, 0, 0, 0);
        (dm.hasPurchasedRemoveAds, dm.hasPurchasedDoubleCoins, dm.hasRestoredPurchases) = (false, false, false);
        firstRun.SetValue(dm, 0);
        dm.Load();
        Assert.Equal((1, 2, 3, 4, 5), (dm.score, dm.coins, dm.tilesPlaced, dm.trianglesFormed, (int)firstRun.GetValue(dm)));
        Assert.True(dm.hasPurchasedRemoveAds && dm.hasPurchasedDoubleCoins && dm.hasRestoredPurchases);

        Run("click DataManager SetData coins 300");
        // Zeroed in memory, so the Load that follows must restore the 300 that SetData saved.
        dm.coins = 0;
        dm.Load();
        Assert.Equal(300, dm.coins);
        dm.coins = 7;
        // After UpdateData the file holds the in-memory 7 in place of 300.
        Run("click DataManager UpdateData 7");
        dm.Load();
        Assert.Equal(7, dm.coins);
        // An unknown field name makes SetData return a message starting with "SetData failed".
        Assert.StartsWith("SetData failed", Run("click DataManager SetData gems 300"));

        // A file that holds a serialized Version instead of the player data makes Load throw
        // SerializationException.
        using (FileStream file = File.Create(Path.Combine(data, "playerInfo.dat")))
            new BinaryFormatter().Serialize(file, new Version(1, 0));
        Assert.Throws<SerializationException>(() => dm.Load());
    }
}
