/*
 * Keeps one persistent player-data object across scenes. It holds score, coins, counters and
 * purchase flags, writes them to a binary save file and reads them back. It also drives a bottom
 * banner ad and a purchase-complete panel. Awake keeps a single instance, loads the save, and on a
 * first run writes defaults and loads again. Changes made through SetData or UpdateData are saved
 * at once.
 */
using System;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;
using GoogleMobileAds.Api;



public class DataManagerScript : MonoBehaviour
{

    public static DataManagerScript dataManager;
    public int score;
    public int coins;
    int firstRun;
    public int tilesPlaced;
    public int trianglesFormed;

    public bool hasPurchasedRemoveAds;
    public bool hasPurchasedDoubleCoins = false;
    public bool hasRestoredPurchases = false;

    BannerView bannerView;

    //iap
    public GameObject successPanel;
    public Purchaser purchaser;



    // Use this for initialization
    void Awake()

    {

        // The first instance survives scene loads; a later duplicate destroys its own object.
        if (dataManager == null)
        {
            DontDestroyOnLoad(gameObject);
            dataManager = this;
        }
        else if (dataManager != this)
        {
            Destroy(gameObject);
        }

        Load();
        // firstRun stays 0 when no save file exists, so defaults, with firstRun set to 1, are
        // written and read back.
        if (firstRun == 0)
        {

            InitialiseAllData();
            Load();
        }

        purchaser = GameObject.Find("Purchaser").GetComponent<Purchaser>();
    }

    public void ShowSuccessPanel(){
        // The panel is looked up by name on each call, so an object with this exact name must
        // exist in the current scene.
        successPanel = GameObject.Find("purchase complete panel");
        successPanel.GetComponent<PositionScript>().Position1();

    }



    public void RestorePurchaseMessage(){
        successPanel = GameObject.Find("purchase complete panel");
        successPanel.GetComponentInChildren<UnityEngine.UI.Text>().text = "Purchase(s) Restored";
    }

    public void HideSuccessPanel(){
        successPanel = GameObject.Find("purchase complete panel");
        successPanel.GetComponentInChildren<UnityEngine.UI.Text>().text = "Purchase Complete";
        successPanel.GetComponent<PositionScript>().OffScreenLeft();
    }


    void Start()
    {
        // Without the remove-ads purchase the banner is requested and hidden at once, ready for
        // ShowBannerAd.
        if(hasPurchasedRemoveAds == false){
             LoadBannerAd();
             HideBannerAd();
        }
    }

    private void RequestBanner()
    {

        if(hasPurchasedRemoveAds == false){
            string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

        // Create a smart banner at the bottom of the screen.
            bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
        // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
            bannerView.LoadAd(request);
        }
    }

        //Called from main menu to pre-load banner
    public void LoadBannerAd()
    {
        RequestBanner();

    }

        //deletes banner
    public void DeleteBannerAd(){
        // These banner calls need bannerView, which exists only after RequestBanner has run while
        // hasPurchasedRemoveAds was false.
        bannerView.Destroy();
    }

        //hides banner
    public void HideBannerAd(){

                bannerView.Hide();

    }

        //shows banner
    public void ShowBannerAd(){

        if(hasPurchasedRemoveAds == false){

                bannerView.Show();

        }


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UpdateData(int newCoins)
    {
        Save();
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create overwrites any previous save, and every field is copied into a fresh
        // PlayerData before it is written.
        FileStream file = File.Create(Application.persistentDataPath + "/playerInfo.dat");
        PlayerData data = new PlayerData();
        data.score = score;
        data.coins = coins;
        data.firstRun = firstRun;
        data.tilesPlaced = tilesPlaced;
        data.trianglesFormed = trianglesFormed;

        data.hasPurchasedRemoveAds = hasPurchasedRemoveAds;
        data.hasPurchasedDoubleCoins = hasPurchasedDoubleCoins;
        data.hasRestoredPurchases = hasRestoredPurchases;

        bf.Serialize(file, data);
        file.Close();
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Any other type name in the stream makes Deserialize throw a SerializationException
            // out of Load.
            bf.Binder = new PlayerDataBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);


            PlayerData data;
            // finally closes the file even when Deserialize throws; the exception then leaves Load
            // without changing any field.
            try
            {
                data = (PlayerData)bf.Deserialize(file);
            }
            finally
            {
                file.Close();
            }

            score = data.score;
            coins = data.coins;
            firstRun = data.firstRun;
            tilesPlaced = data.tilesPlaced;
            trianglesFormed = data.trianglesFormed;
            hasPurchasedRemoveAds = data.hasPurchasedRemoveAds;
            hasPurchasedDoubleCoins = data.hasPurchasedDoubleCoins;
            hasRestoredPurchases = data.hasRestoredPurchases;
        }
    }

    public void SetData(string dataName, int newValue)
    {

        // Reflection sets the public field with this exact name. GetField(string) finds only
        // public fields, so a private name such as firstRun yields null and a
        // NullReferenceException, and a non-int field makes SetValue throw.
        GetType().GetField(dataName).SetValue(this, newValue);
        Save();

    }

    public void InitialiseAllData()
    {
        score = 0;
        coins = 0;
        firstRun = 1;
        trianglesFormed = 0;
        tilesPlaced = 0;
        hasPurchasedRemoveAds = false;
        hasPurchasedDoubleCoins = false;
        hasRestoredPurchases = false;

        // Sound starts enabled; the block holder's PlaySound checks this key.
        PlayerPrefs.SetInt("soundOn", 1);

        Save();
    }

    //only lets the saved player data type be read back from the save file
    sealed class PlayerDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the full type name is compared; the assembly name is ignored.
            if (typeName == typeof(PlayerData).FullName)
            {
                return typeof(PlayerData);
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }



}
