/*
 * Loads the game's configuration tables into in-memory lists and answers lookups on them through
 * one shared instance. Most tables are CSV text assets under Resources/WZLZConfig: each is split
 * into a string grid indexed by column and then row, and each data row becomes one object. The
 * stage and stage-reward tables are read as files from a platform-dependent folder instead. A
 * stage's tile-map JSON is parsed only when that stage is first asked for, either from the same
 * folder or from a web request. InitBaseConfig and Init run the loaders, and each loader catches
 * its own exceptions, logs where it stopped and keeps the rows it had already parsed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

namespace WuZiLianZhu
{
/// <summary>
/// Holds one list per configuration table plus the state of a single pending web stage request. The
/// load methods fill the lists and the getters return the lists themselves. A caller that changes a
/// returned list or row therefore changes what every later lookup sees.
/// </summary>
public class WZLZConfigManager {
	/// <summary>
	/// Backing field for the shared instance. It is public and writable, so any code that assigns
	/// it changes what sharedConfigManager returns from then on.
	/// </summary>
	public static WZLZConfigManager gConfigManager = null;

	/// <summary>
	/// Root folder for the stage CSV and tile-map files. When it is non-empty, GetStageConfigPath
	/// returns it unchanged and file names are concatenated straight onto it, so it needs a
	/// trailing path separator.
	/// </summary>
	public string StrStageConfigPath = string.Empty;
	/// <summary>
	/// Folder holding LocalizationText.csv. It is used only on the Windows player. The file name is
	/// concatenated directly onto it, so it also needs a trailing separator.
	/// </summary>
	public string StrLocalizationConfigPath = string.Empty;

	/// <summary>
	/// Treasure rows parsed from TreasureItemFinal. The field is null until loadTreasureItemConfig
	/// runs, and getTreasureItem checks for that.
	/// </summary>
	public List<WZLZTreasureItem> lstTreasureItem;
	private List<WZLZShopItemConfig> lstShopItem;
	/// <summary>
	/// One list per stage difficulty. Each comes from its own CSV and shares one column layout
	/// through loadStageConfigFromString, and getStageConfig and getStageConfigEx pick among them
	/// by WZLZStageDifficulty.
	/// </summary>
	private List<StageConfig> lstStageConfig;
	private List<StageConfig> lstStageConfigHard;
	private List<StageConfig> lstStageConfigSuperStar;
    private List<StageConfig> lstStageConfigBranch;
	private List<StageConfig> lstStageConfigTestCase;
	/// <summary>
	/// Reward rows, looked up by the pair of id and difficulty in GetStageRewardConfig.
	/// </summary>
	private List<StageRewardConfig> lstStageRewardConfig;
	/// <summary>
	/// These file names are appended to GetStageConfigPath() and read through readDataFromFile, not
	/// through Resources.Load.
	/// </summary>
	private string StrStageConfigFile = "StageConfig.csv";
	private string StrStageHardConfigFile = "StageConfigHard.csv";
	private string StrStageSuperStarConfigFile = "StageConfigSuperStar.csv";
	private string StrStageBranchConfigFile = "StageConfigBranch.csv";
	private string StrStageTestCaseConfigFile = "StageConfigTestCase.csv";
	private string StrStageRewardFile = "StageReward.csv";

    /// <summary>
    /// Parameters of the web stage request in flight. They live in fields because the completion
    /// handler receives only the response text. One request is tracked at a time: a second
    /// GetStageConfigExFromWeb call before the first completes overwrites them, so the first
    /// response would be parsed into the second request's row and passed to the second callback.
    /// </summary>
    private int _webStageId;
    private WZLZStageDifficulty _webStageDifficulty;
	/// <summary>
	/// Written by the doReadFileInAndroid coroutine once its request finishes.
	/// </summary>
	private string androidFileData = string.Empty;
    private GetWebStageDataDelegate _cbGetStageConfigExFromWeb; 
    /// <summary>
    /// Receives the stage row after the downloaded tile map has been parsed into it.
    /// </summary>
    public delegate void GetWebStageDataDelegate(StageConfig cfg);

	public WZLZConfigManager()
	{
	}

	/// <summary>
	/// Creates the instance lazily on the first call and returns that same instance on every later
	/// call, unless gConfigManager is assigned from outside.
	/// </summary>
	public static WZLZConfigManager sharedConfigManager()
	{
		if(gConfigManager == null)
		{
			gConfigManager = new WZLZConfigManager ();
		}

		return gConfigManager;
	}

	/// <summary>
	/// Loads a separate, smaller group of tables from Init: localization text, the DragonBones
	/// animation data, loading-screen help and both check-in tables. On the Windows player the
	/// localization loader reads from StrLocalizationConfigPath, so that path has to be set before
	/// this runs.
	/// </summary>
	public void InitBaseConfig()
	{
		loadLocalizationTextConfig ();

        initDragonBone();
		loadLoadingHelpConfig ();

		loadFirstCheckInConfig ();
		loadCheckInConfig ();
	}

	/// <summary>
	/// Loads every remaining table. The stage loaders build their paths from GetStageConfigPath,
	/// which reads StrStageConfigPath, so any assignment of that field must happen before this
	/// call. Stage tile-map JSON is not read here; getStageConfigEx reads it per stage on demand.
	/// </summary>
	public void Init()
	{
		loadAppConfig ();

		loadStageConfigNormal ();
		loadStageConfigHard();
		loadStageConfigSuperStar ();
	    loadStageConfigBranch ();
		loadStageConfigTestCase ();
		loadStageRewardConfig ();
        
		loadGuideConfig ();
		loadGuideStepConfig ();

		loadGameGuideConfig ();
		loadGameGuideStepConfig ();

		loadToolsExplainConfig ();

		loadShopItemConfig ();
		loadGameItemConfig ();
		loadResearchLabItemConfig ();
		loadAchievementItemConfig ();

        loadBranchConfig ();

		loadEndlessModeConfig ();
		loadEndlessStageConfig ();

        loadBoxProb ();
    }

	private void loadAppConfig()
	{
    }
    /// <summary>
    /// Reads a JSON settings file and copies its StageConfigPath entry into StrStageConfigPath. On
    /// the Windows player it also copies LocalizationConfigPath into StrLocalizationConfigPath. A
    /// missing key stores null, because the Hashtable indexer returns null and the string cast
    /// passes it through. An exception inside either try block is logged and leaves that field as
    /// it was.
    /// </summary>
    private void doLoadAppConfig(string path)
    {
        // The whole file is read before any parsing. A bad path throws here, outside the try
        // blocks, so that exception reaches the caller.
        StreamReader r = new StreamReader(path);
        string jsonString = r.ReadToEnd();

        try
        {
            Hashtable jsonHash = MiniJsonExtensions.hashtableFromJson(jsonString);
            StrStageConfigPath = (string)jsonHash["StageConfigPath"];
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

        // The localization path is taken only on the Windows player, which matches
        // loadLocalizationTextConfig reading from disk only on that platform.
        if (Application.platform == RuntimePlatform.WindowsPlayer) 
        {
            try
            {
                Hashtable jsonHash = MiniJsonExtensions.hashtableFromJson(jsonString);
                StrLocalizationConfigPath = (string)jsonHash["LocalizationConfigPath"];
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }
        }
    }
	/// <summary>
	/// 道具列表
	/// </summary>
	private void loadTreasureItemConfig()
	{
		// The row and column counters are declared outside the try so the catch can log where
		// parsing stopped. Every loader below follows the same pattern.
		int rowi = 0;
		int coli = 0;
		try
		{
			lstTreasureItem = new List<WZLZTreasureItem>();
			// Resources.Load takes a path without extension under a Resources folder. The as cast
			// gives null if the asset is missing or is not a TextAsset; reading .text then throws,
			// and the catch logs 0-0 and leaves an empty list.
			TextAsset csvFile = Resources.Load("WZLZConfig/TreasureItemFinal") as TextAsset;
			// The grid is indexed as [column, row]. Row 0 is skipped as the header, and the loop
			// stops before GetUpperBound(1), so the grid's last row index is not parsed either.
			// For a grid with row indices 0 to 4, rows 1, 2 and 3 become items.
			string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);
			
			for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++) 
			{
				WZLZTreasureItem item = new WZLZTreasureItem();
				// coli is reset for each row and advanced by every read, so the order of the
				// assignments below must match the CSV column order. A column added to the file
				// needs a read added at the same position.
				coli = 0;
				
				// coli++ is evaluated before int.Parse runs, so when a parse throws, the logged
				// column is one past the bad cell. For example, a non-numeric id in row 3 logs
				// 3-1.
				item.id = int.Parse(rowData[coli++,rowi]);
				item.name = rowData[coli++,rowi];
				item.desc = rowData[coli++,rowi];
				item.pic = rowData[coli++,rowi];
				item.rarity = rowData[coli++,rowi];
				item.price = int.Parse(rowData[coli++,rowi]);
				item.reference = rowData[coli++,rowi];
				
				lstTreasureItem.Add(item);
			}
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			Debug.Log(rowi + "-" + coli);
		}
	}
	
	/// <summary>
	/// Linear scan that returns the first row with a matching id, or null if there is no match or
	/// the table has not been loaded.
	/// </summary>
	public WZLZTreasureItem getTreasureItem(int id)
	{
		if(lstTreasureItem == null)
		{
			return null;
		}
		foreach(WZLZTreasureItem item in lstTreasureItem)
		{
			if(item.id==id)
			{
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Compares rarity without regard to case by lower-casing both sides, so Rare matches rare. It
	/// reads lstTreasureItem without a null check, so the table must be loaded first. When nothing
	/// matches, the result is an empty list.
	/// </summary>
	public List<WZLZTreasureItem> getTreasureItemByRarity(string rarity)
	{
		List<WZLZTreasureItem> ret = new List<WZLZTreasureItem>();
		foreach(WZLZTreasureItem item in lstTreasureItem)
		{
			if(item.rarity.ToLower()==rarity.ToLower())
			{ 
				ret.Add(item);
			}
		}
		return ret;
	}

    /// <summary>
    /// Each shop row has four integer columns in this order: id, itemID, type and price.
    /// </summary>
    private void loadShopItemConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstShopItem = new List<WZLZShopItemConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/GameShopConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZShopItemConfig itemConfig = new WZLZShopItemConfig();
                coli = 0;

                itemConfig.id = int.Parse(rowData[coli++, rowi]);
                itemConfig.itemID = int.Parse(rowData[coli++, rowi]);
                itemConfig.type = int.Parse(rowData[coli++, rowi]);
                itemConfig.price = int.Parse(rowData[coli++, rowi]);

                lstShopItem.Add(itemConfig);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }

    /// <summary>
    /// Looks a shop row up by its own id column. lstShopItem must already be loaded.
    /// </summary>
    public WZLZShopItemConfig getShopItemConfig(int id)
    {
        foreach (WZLZShopItemConfig item in lstShopItem)
        {
            if (item.id == id)
            {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Looks a shop row up by its itemID column, which holds the integer value of a
    /// WZLZGameItemType. If several rows sell the same item, the first one in file order wins.
    /// </summary>
    public WZLZShopItemConfig getShopItemConfig(WZLZGameItemType type)
    {
        foreach (WZLZShopItemConfig item in lstShopItem)
        {
            if (item.itemID == (int)type)
            {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<WZLZShopItemConfig> getShopItemConfigList()
    {
        return lstShopItem;
    }


	/// <summary>
	/// Each stage loader joins the stage folder and its file name, reads the text through
	/// readDataFromFile and puts a fresh list in its field before parsing. Calling a loader again
	/// therefore drops the old rows.
	/// </summary>
	private void loadStageConfigNormal()
	{
        string fileFullName = GetStageConfigPath() + StrStageConfigFile;
        // A read failure here is not caught by this method, unlike a parse failure inside
        // loadStageConfigFromString.
        string fileData = readDataFromFile(fileFullName);
        lstStageConfig = new List<StageConfig>();
        loadStageConfigFromString(fileData,ref lstStageConfig);
    }
    private void loadStageConfigHard()
    {
        string fileFullName = GetStageConfigPath() + StrStageHardConfigFile;
        string fileData = readDataFromFile(fileFullName);
        lstStageConfigHard = new List<StageConfig>();
        loadStageConfigFromString(fileData, ref  lstStageConfigHard);
    }
    private void loadStageConfigSuperStar()
    {
        string fileFullName = GetStageConfigPath() + StrStageSuperStarConfigFile;
        string fileData = readDataFromFile(fileFullName);
        lstStageConfigSuperStar = new List<StageConfig>();
        loadStageConfigFromString(fileData, ref  lstStageConfigSuperStar);
    }
    private void loadStageConfigBranch()
    {
        string fileFullName = GetStageConfigPath() + StrStageBranchConfigFile;
        string fileData = readDataFromFile(fileFullName);
        lstStageConfigBranch = new List<StageConfig>();
        loadStageConfigFromString(fileData, ref  lstStageConfigBranch);
    }
	/// <summary>
	/// Test-case stages get their own list. getStageConfigEx and the web path can reach it, but
	/// getStageConfig cannot.
	/// </summary>
	private void loadStageConfigTestCase()
	{
		string fileFullName = GetStageConfigPath() + StrStageTestCaseConfigFile;
		string fileData = readDataFromFile (fileFullName);
		lstStageConfigTestCase = new List<StageConfig> ();
		loadStageConfigFromString (fileData, ref lstStageConfigTestCase);
	}
    /// <summary>
    /// Reward rows use a different column layout, so they go through
    /// loadStageRewardConfigFromString.
    /// </summary>
    private void loadStageRewardConfig()
    {
        string fileFullName = GetStageConfigPath() + StrStageRewardFile;
        string fileData = readDataFromFile(fileFullName);
        lstStageRewardConfig = new List<StageRewardConfig>();
        loadStageRewardConfigFromString(fileData, ref lstStageRewardConfig);
    }

    private string readDataFromFile(string strFile)
    {
        string fileData = string.Empty;
        if (Application.platform == RuntimePlatform.Android)
        {
            fileData = readFileInAndroid(strFile);
        }
        else
        {
            StreamReader r = new StreamReader(strFile);
            fileData = r.ReadToEnd();
        }
        return fileData;
    }
	
	/// <summary>
	/// Parses stage CSV text into StageConfig rows and appends them to the list passed by ref. The
	/// ref lets the null check create a list for the caller, although every caller here passes a
	/// list it has just created. The columns are fixed in this order: id, stageId, dataFileName,
	/// name, two descriptions, color data, mode, four type and value pairs, difficulty, start-ball
	/// flag, reward, three star thresholds, four probabilities, three need counts, skill charge,
	/// assistant settings and a comment.
	/// </summary>
	private void loadStageConfigFromString(string strData, ref List<StageConfig> lstStageConfig)
	{
		int rowi = 0;
		int coli = 0;
		try
		{
            if (lstStageConfig == null)
            {
                lstStageConfig = new List<StageConfig>();
            }
			// The text is whatever readDataFromFile returned, so this same parser handles both
			// disk and Android reads.
			string[,] rowData = CSVReader.SplitCsvGrid(strData);
			
			for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++) 
			{
                
				StageConfig sc = new StageConfig();
				coli = 0;

				sc.id = int.Parse(rowData[coli++,rowi]);
                sc.stageId = rowData[coli++, rowi];
                sc.dataFileName = rowData[coli++, rowi];
                sc.name = rowData[coli++,rowi];
                sc.englishDesc = rowData[coli++, rowi];
                sc.chineseDesc = rowData[coli++, rowi];
				sc.colorCount = int.Parse(rowData[coli++,rowi]);
				sc.specificColor = rowData[coli++,rowi];
                // The mode column is an integer cast straight to WZLZStageMode. The cast does not
                // check that the value is a defined member of the enum.
                sc.stageMode = (WZLZStageMode)int.Parse(rowData[coli++, rowi]);
                sc.para1Type = int.Parse(rowData[coli++, rowi]);
                sc.para1Value = int.Parse(rowData[coli++, rowi]);
                sc.para2Type = int.Parse(rowData[coli++, rowi]);
                sc.para2Value = int.Parse(rowData[coli++, rowi]);
                sc.para3Type = int.Parse(rowData[coli++, rowi]);
                sc.para3Value = int.Parse(rowData[coli++, rowi]);
                sc.para4Type = int.Parse(rowData[coli++, rowi]);
                sc.para4Value = int.Parse(rowData[coli++, rowi]);
                sc.difficult = int.Parse(rowData[coli++, rowi]);
                // Only the value 1 sets the flag. 0, 2 or any other integer leaves it false, and
                // non-numeric text throws.
                sc.isGenerateBallAtStartTime = int.Parse(rowData[coli++, rowi]) == 1 ? true : false;
                sc.rewardItem = int.Parse(rowData[coli++, rowi]);
                sc.rewardNum = int.Parse(rowData[coli++, rowi]);
                sc.star1 = int.Parse(rowData[coli++, rowi]);
                sc.star2 = int.Parse(rowData[coli++, rowi]);
                sc.star3 = int.Parse(rowData[coli++, rowi]);
                // The probabilities use InvariantCulture, so the dot is the decimal separator
                // whatever the device locale. 0.25 parses the same on any device.
                sc.bombProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                sc.bombBallProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                sc.specialBallProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                sc.rainbowProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                sc.starNeed = int.Parse(rowData[coli++, rowi]);
                sc.rainbowNeed = int.Parse(rowData[coli++, rowi]);
                sc.wingNeed = int.Parse(rowData[coli++, rowi]);
                sc.skillCharge = int.Parse(rowData[coli++, rowi]);
                sc.assistantStartLimit = int.Parse(rowData[coli++, rowi]);
                sc.assistantChance = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                sc.assistantMaxChance = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                // The comment column is free text and is stored as read.
                sc.comment = rowData[coli++,rowi];

                lstStageConfig.Add(sc);
			}
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			Debug.Log(rowi + "-" + coli);
		}
	}
    /// <summary>
    /// Same grid walk as the stage parser, with ten integer columns: id, difficulty and four pairs
    /// of reward type and count.
    /// </summary>
    private void loadStageRewardConfigFromString(string strData, ref List<StageRewardConfig> lstStageRewardConfig)
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            if (lstStageRewardConfig == null)
            {
                lstStageRewardConfig = new List<StageRewardConfig>();
            }
            string[,] rowData = CSVReader.SplitCsvGrid(strData);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {

                StageRewardConfig sc = new StageRewardConfig();
                coli = 0;

                sc.id = int.Parse(rowData[coli++, rowi]);
                sc.difficulty = int.Parse(rowData[coli++, rowi]);
                sc.rewardType1 = int.Parse(rowData[coli++, rowi]);
                sc.rewardNum1 = int.Parse(rowData[coli++, rowi]);
                sc.rewardType2 = int.Parse(rowData[coli++, rowi]);
                sc.rewardNum2 = int.Parse(rowData[coli++, rowi]);
                sc.rewardType3 = int.Parse(rowData[coli++, rowi]);
                sc.rewardNum3 = int.Parse(rowData[coli++, rowi]);
                sc.rewardType4 = int.Parse(rowData[coli++, rowi]);
                sc.rewardNum4 = int.Parse(rowData[coli++, rowi]);

                lstStageRewardConfig.Add(sc);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    
	/// <summary>
	/// Returns the cached row for an id from the Normal, Hard, SuperStar or Branch list without
	/// loading its tile map. Any other difficulty, TestCase included, gives null, which is why
	/// getWebStageConfig handles TestCase itself.
	/// </summary>
	public StageConfig getStageConfig(int stageId, WZLZStageDifficulty difficulty = WZLZStageDifficulty.Normal)
	{
		// Each branch returns its own first match or null, so an id is never looked for in a
		// second list.
		if (difficulty == WZLZStageDifficulty.Normal) 
		{
            foreach (StageConfig item in lstStageConfig)
            {
                if (item.id == stageId)
                {
                    return item;
                }
            }
            return null;
		}
        else if (difficulty == WZLZStageDifficulty.Hard)
        {
            foreach (StageConfig item in lstStageConfigHard)
            {
                if (item.id == stageId)
                {
                    return item;
                }
            }
            return null;
        }
        else if (difficulty == WZLZStageDifficulty.SuperStar)
        {
            foreach (StageConfig item in lstStageConfigSuperStar)
            {
                if (item.id == stageId)
                {
                    return item;
                }
            }
            return null;
        }
        else if (difficulty == WZLZStageDifficulty.Branch)
        {
            foreach (StageConfig item in lstStageConfigBranch)
            {
                if (item.id == stageId)
                {
                    return item;
                }
            }
            return null;
        }
        return null;
	}
    
    /// <summary>
    /// Works like getStageConfig but also covers TestCase, and on the first request for a row it
    /// loads that stage's tile-map JSON into it. The IsLoadTiledMapData flag is set on the row
    /// object held in the list, so later calls for the same id and difficulty return the row
    /// without reading the file again.
    /// </summary>
    public StageConfig getStageConfigEx(int stageId, WZLZStageDifficulty difficulty)
    {
        List<StageConfig> lstStageCfg = null;
        // The chain picks one list reference; the scan below is then the same for every
        // difficulty.
        if (difficulty == WZLZStageDifficulty.Normal)
        {
            lstStageCfg = lstStageConfig;
        }
        else if (difficulty == WZLZStageDifficulty.Hard)
        {
            lstStageCfg = lstStageConfigHard;
        }
        else if (difficulty == WZLZStageDifficulty.SuperStar)
        {
            lstStageCfg = lstStageConfigSuperStar;
        }
		else if (difficulty == WZLZStageDifficulty.TestCase)
		{
			lstStageCfg = lstStageConfigTestCase;
		}
        else if (difficulty == WZLZStageDifficulty.Branch)
        {
            lstStageCfg = lstStageConfigBranch;
        }

        // Scans by index for the first row with the id. If none matches, the method returns null
        // without loading anything.
        for (int stageLoop = 0; stageLoop < lstStageCfg.Count; ++stageLoop)
        {
            StageConfig sc = lstStageCfg[stageLoop];
            if (sc.id == stageId)
            {
                if (sc.IsLoadTiledMapData == true)
                {
                    return sc;
                }
                else
                {
                    // The map is loaded before the flag is set. If reading or parsing throws, the
                    // flag stays false and the next request tries again.
                    LaterLoadTiledMapData(ref sc, difficulty);
                    sc.IsLoadTiledMapData = true;
                    return sc;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the map file path from three parts: the stage folder, a subfolder for the difficulty,
    /// and the row's dataFileName with .json appended. It reads that file, runs the Tiled JSON
    /// reader and passes the map data and the row to Board.ParseTiledMapToStageData. For example, a
    /// Hard row whose dataFileName is 12 reads StageHard/12.json under GetStageConfigPath().
    /// </summary>
    public void LaterLoadTiledMapData(ref StageConfig cfg, WZLZStageDifficulty difficulty)
    {
        string fileFullName = GetStageConfigPath();
        if (difficulty == WZLZStageDifficulty.Normal)
        {
            fileFullName += "Stage/"+cfg.dataFileName+".json";
        }
        else if (difficulty == WZLZStageDifficulty.Hard)
        {
            fileFullName += "StageHard/" + cfg.dataFileName + ".json";
        }
        else if (difficulty == WZLZStageDifficulty.SuperStar)
        {
            fileFullName += "StageSuperStar/" + cfg.dataFileName + ".json";
        }
        else if (difficulty == WZLZStageDifficulty.Branch)
        {
            fileFullName += "StageBranch/" + cfg.dataFileName + ".json";
        }
		else if (difficulty == WZLZStageDifficulty.TestCase)
		{
			fileFullName += "TestCase/" + cfg.dataFileName + ".json";
		}
        else if (difficulty == WZLZStageDifficulty.Endless)
        {
            fileFullName += "Endless/" + cfg.dataFileName + ".json";
        }
        string jsonString = readDataFromFile(fileFullName);
        TTPTiledJsonReader jsonReader = new TTPTiledJsonReader(jsonString);
        TTPTiledMapData mapData = jsonReader.getMapData();
        Board.ParseTiledMapToStageData(mapData, ref cfg);
    }

	public string GetStageConfigPath()
	{
        string filePath = string.Empty;
        if (StrStageConfigPath != string.Empty)
        {
            filePath = StrStageConfigPath;
        }
        else if (Application.platform == RuntimePlatform.OSXEditor)
        {
            filePath = Application.dataPath;
            filePath += "/StreamingAssets/StageConfig/";
        }
		else if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            filePath = Application.dataPath;
            filePath += "/StreamingAssets/StageConfig/";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            filePath = Application.dataPath;
            filePath += "/Raw/StageConfig/";
        }
		else if(Application.platform == RuntimePlatform.Android)
		{
            filePath = Application.streamingAssetsPath + "/StageConfig/";
        }
        return filePath;
	}
	
	/// <summary>
	/// Counts the rows in the Normal list whose id is 0 or greater, leaving out negative ids. With
	/// ids -1, 1, 2 and 3 it returns 3.
	/// </summary>
	public int getStageConfigCount()
	{
		int num = 0;
		foreach(StageConfig it in lstStageConfig)
		{
			if(it.id>=0)
			{
				num++;
			}
		}
		return num;
	}

    /// <summary>
    /// Matches the id and compares the difficulty column with the enum's integer value. The CSV
    /// difficulty column must therefore use the same numbering as WZLZStageDifficulty. An unloaded
    /// table gives null.
    /// </summary>
    public StageRewardConfig GetStageRewardConfig(int id, WZLZStageDifficulty difficulty)
    {
        if (lstStageRewardConfig == null)
        {
            return null;
        }
        foreach (StageRewardConfig item in lstStageRewardConfig)
        {
            if (item.id == id && 
                item.difficulty == (int)difficulty)
            {
                return item;
            }
        }
        return null;
    }


    /// <summary>
    /// Fetches a stage's tile-map JSON through the REST manager instead of the local folder. The
    /// relative name uses the same subfolder and .json scheme as LaterLoadTiledMapData, but without
    /// the folder prefix. Completion goes to getStageConfigExFromWebDone and errors go to
    /// cbErrorHandler.
    /// </summary>
    public void GetStageConfigExFromWeb(int stageId, WZLZStageDifficulty difficulty, GetWebStageDataDelegate cb, RestfulApiErrorHandler cbErrorHandler)
    {
        _webStageId = stageId;
        _webStageDifficulty = difficulty;
        _cbGetStageConfigExFromWeb = cb; 
        // The file name comes from the requested difficulty's row for this id. If no such row
        // exists, cfg is null and reading dataFileName throws.
        StageConfig cfg = getWebStageConfig(stageId, difficulty);
        string fileName = string.Empty;
        if (difficulty == WZLZStageDifficulty.Normal)
        {
            fileName += "Stage/"+cfg.dataFileName + ".json";
        }
        else if (difficulty == WZLZStageDifficulty.Hard)
        {
            fileName += "StageHard/" + cfg.dataFileName + ".json";
        }
        else if (difficulty == WZLZStageDifficulty.SuperStar)
        {
            fileName += "StageSuperStar/" + cfg.dataFileName + ".json";
        }
        else if (difficulty == WZLZStageDifficulty.Branch)
        {
            fileName += "StageBranch/" + cfg.dataFileName + ".json";
        }
        else if (difficulty == WZLZStageDifficulty.TestCase)
        {
            fileName +=  "TestCase/" + cfg.dataFileName + ".json";
        }
        // Only the response text comes back. The stage id, difficulty and callback stored above
        // are what tie that text to this request.
        WZLZRestfulApiManager rm = WZLZRestfulApiManager.sharedRestfulApiManager();
        rm.GetStageJsonContent(fileName, getStageConfigExFromWebDone, cbErrorHandler);
    }

    /// <summary>
    /// Parses the downloaded JSON into the requested difficulty's row, so the web layout replaces the
    /// cached one for that stage id. The callback gets that same object.
    /// </summary>
    private void getStageConfigExFromWebDone(string data)
    {
        // The row is found again from the stored id and difficulty instead of being carried over
        // from the request. IsLoadTiledMapData is left unchanged here. If it is still false, a
        // later getStageConfigEx call for this stage reads the local file and parses it into the
        // same row.
        StageConfig cfg = getWebStageConfig (_webStageId,_webStageDifficulty);
		TTPTiledJsonReader jsonReader = new TTPTiledJsonReader (data);
		TTPTiledMapData mapData = jsonReader.getMapData ();
		Board.ParseTiledMapToStageData (mapData, ref cfg);
        // A null callback is accepted; the row is still updated.
        if(_cbGetStageConfigExFromWeb != null)
        {
            _cbGetStageConfigExFromWeb(cfg);
        }
    }

    /// <summary>
    /// Finds the row a web request targets. TestCase is searched here because getStageConfig has no
    /// TestCase branch. Every other difficulty is passed to getStageConfig, so any difficulty
    /// without a list there gives null.
    /// </summary>
    private StageConfig getWebStageConfig(int stageId, WZLZStageDifficulty difficulty)
    {
        if (difficulty == WZLZStageDifficulty.TestCase)
        {
            foreach (StageConfig item in lstStageConfigTestCase)
            {
                if (item.id == stageId)
                {
                    return item;
                }
            }
            return null;
        }
        return getStageConfig(stageId, difficulty);
    }

    /// <summary>
    /// Fetches a file through WWW by polling isDone until the request finishes, then returns its
    /// text and disposes the request. The calling thread stays in this loop for the whole download.
    /// </summary>
    private string readFileInAndroid(string filePath)
    {
        WWW www = new WWW (filePath);

        while(!www.isDone)
        {

        }
		string s = www.text;
		www.Dispose ();
		return s;
    }
	/// <summary>
	/// Set back to false by doReadFileInAndroid when its request finishes.
	/// </summary>
	private bool androidWWWReadingFlag = false;
    /// <summary>
    /// Coroutine form of the Android read. It yields until the WWW completes, then stores the text
    /// in androidFileData. It returns nothing itself, so the result is read from androidFileData
    /// after the coroutine ends.
    /// </summary>
    private IEnumerator doReadFileInAndroid(string filePath)
    {
        WWW www = new WWW(filePath);

        yield return www;
		androidFileData = www.text;
        androidWWWReadingFlag=false;
    }
		
	/// <summary>
	/// goods列表
	/// </summary>
	private List<WZLZGameItem> lstGameItemConfig;
	/// <summary>
	/// Game item columns, in order: id, three names, sprite, three descriptions, effect type,
	/// reward id and reward count strings, a random count, unlock id and limit count. The reward id
	/// and count strings are kept unparsed here.
	/// </summary>
	private void loadGameItemConfig()
	{
		int rowi = 0;
		int coli = 0;
		try
		{
			lstGameItemConfig = new List<WZLZGameItem>();
			TextAsset csvFile = Resources.Load ("WZLZConfig/GameItemConfig") as TextAsset;
			string[,] rowData = CSVReader.SplitCsvGrid (csvFile.text);
			for (rowi = 1; rowi < rowData.GetUpperBound (1); rowi++) 
			{
				WZLZGameItem item = new WZLZGameItem();
				coli = 0;
				
				item._id = int.Parse (rowData [coli++, rowi]);
				
				item._englishName = rowData [coli++, rowi];
				item._chineseName = rowData [coli++, rowi];
				item._traditionalChineseName = rowData [coli++, rowi];

				item._spriteName = rowData [coli++, rowi];
				item._englishDesc = rowData [coli++, rowi];
				item._chineseDesc = rowData [coli++, rowi];
				item._traditionalChineseDesc = rowData [coli++, rowi];
				
				item._effectType = int.Parse (rowData [coli++, rowi]);
				
				item._rewardID = rowData [coli++, rowi];
				item._rewardCount = rowData [coli++, rowi];
				item._rewardRandCount = int.Parse(rowData [coli++, rowi]);
				
				item._unlockID = int.Parse (rowData [coli++, rowi]);
				
				item._limitCount = int.Parse (rowData [coli++, rowi]);
				// The item type is the id itself cast to WZLZGameItemType. Item ids in the CSV
				// must therefore equal the enum values that GetGameItemConfig and
				// getShopItemConfig(type) are called with.
				item._type = (WZLZGameItemType)item._id;
				
				lstGameItemConfig.Add (item);
			}
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			Debug.Log(rowi + "-" + coli);
		}
	}
	/// <summary>
	/// Matches the id against the enum's integer value and returns null if no row has it.
	/// </summary>
	public WZLZGameItem GetGameItemConfig(WZLZGameItemType type)
	{
		foreach (WZLZGameItem config in lstGameItemConfig)
		{
			if (config._id == (int)type)
			{
				return config;
			}
		}
		return null;
	}
	
	
	/// <summary>
	/// 5.3.6 科研条目
	/// </summary>
	private List<ResearchLabItemConfig> lstResearchItemConfig;
	/// <summary>
	/// Research rows, in order: id, tool item id, a name note, four cost id and count pairs,
	/// research time and unlock condition.
	/// </summary>
	private void loadResearchLabItemConfig()
	{
		int rowi = 0;
		int coli = 0;
		try
		{
			lstResearchItemConfig = new List<ResearchLabItemConfig>();
			TextAsset csvFile = Resources.Load ("WZLZConfig/ResearchConfig") as TextAsset;
			string[,] rowData = CSVReader.SplitCsvGrid (csvFile.text);
			for (rowi = 1; rowi < rowData.GetUpperBound (1); rowi++) 
			{
				ResearchLabItemConfig item = new ResearchLabItemConfig();
				coli = 0;
				
				item._id = int.Parse (rowData [coli++, rowi]);

				item._itemToolsID = int.Parse (rowData [coli++, rowi]);
				item._nameNote = rowData [coli++, rowi];

				item._costID1 = int.Parse (rowData [coli++, rowi]);
				item._costCount1 = int.Parse (rowData [coli++, rowi]);
				item._costID2 = int.Parse (rowData [coli++, rowi]);
				item._costCount2 = int.Parse (rowData [coli++, rowi]);
				item._costID3 = int.Parse (rowData [coli++, rowi]);
				item._costCount3 = int.Parse (rowData [coli++, rowi]);
				item._costID4 = int.Parse (rowData [coli++, rowi]);
				item._costCount4 = int.Parse (rowData [coli++, rowi]);

				item._researchTime = int.Parse (rowData [coli++, rowi]);
				item._unlockCondition = int.Parse (rowData [coli++, rowi]);
				
				lstResearchItemConfig.Add (item);
			}
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			Debug.Log(rowi + "-" + coli);
		}
	}
	/// <summary>
	/// Returns the live list.
	/// </summary>
	public List<ResearchLabItemConfig> GetResearchItemList()
	{
		return lstResearchItemConfig;
	}
	/// <summary>
	/// First row with the id, or null. The table must be loaded first.
	/// </summary>
	public ResearchLabItemConfig GetResearchLabItemConfig(int id)
	{
		foreach (ResearchLabItemConfig config in lstResearchItemConfig)
		{
			if (config._id == id)
			{
				return config;
			}
		}
		return null;
	}

    /// <summary>
    /// 成就列表
    /// </summary>
    private List<AchievementItemConfig> lstAchievementItemConfig;
    /// <summary>
    /// Achievement rows, in order: title and description text ids, condition type, level and count,
    /// icon atlas, icon name and scale, then two reward pairs.
    /// </summary>
    private void loadAchievementItemConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstAchievementItemConfig = new List<AchievementItemConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/AchievementConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                AchievementItemConfig _config = new AchievementItemConfig();
                coli = 0;
                
                _config.id = int.Parse(rowData[coli++, rowi]);
                _config.titleID = int.Parse(rowData[coli++, rowi]);
                _config.describeID = int.Parse(rowData[coli++, rowi]);
				_config.conditionType = int.Parse(rowData[coli++, rowi]);
				_config.conditionLevel = int.Parse(rowData[coli++, rowi]);
                _config.conditionCount = int.Parse(rowData[coli++, rowi]);
                _config.atlasName = rowData[coli++, rowi];
                _config.conditionIcon = rowData[coli++, rowi];
                // iconScale is parsed with the current culture rather than InvariantCulture, so
                // the decimal separator the CSV needs depends on the device locale.
                _config.iconScale = float.Parse(rowData[coli++, rowi]);
				_config.rewardID1 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount1 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID2 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount2 = int.Parse(rowData[coli++, rowi]);
				
				lstAchievementItemConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    public List<AchievementItemConfig> GetAchievementItemList()
    {
        return lstAchievementItemConfig;
    }
    public AchievementItemConfig GetAchievementItemConfig(int id)
    {
        foreach (AchievementItemConfig config in lstAchievementItemConfig)
        {
            if (config.id == id)
            {
                return config;
            }
        }
        return null;
    }
    
    /// <summary>
    /// 分支
    /// </summary>
    private List<BranchConfig> lstBranchConfig;
    /// <summary>
    /// Branch rows, in order: id, chapter, level, stage id, three need counts and three reward
    /// pairs.
    /// </summary>
    private void loadBranchConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstBranchConfig = new List<BranchConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/BranchConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                BranchConfig _config = new BranchConfig();
                coli = 0;

                _config._id = int.Parse(rowData[coli++, rowi]);
                _config._chapter = int.Parse(rowData[coli++, rowi]);
                _config._level = int.Parse(rowData[coli++, rowi]);
                
                _config._stageID = int.Parse(rowData[coli++, rowi]);
                _config._starNeed = int.Parse(rowData[coli++, rowi]);
                _config._rainbowNeed = int.Parse(rowData[coli++, rowi]);
                _config._wingNeed = int.Parse(rowData[coli++, rowi]);

                _config._rewardType1 = int.Parse(rowData[coli++, rowi]);
                _config._rewardNum1 = int.Parse(rowData[coli++, rowi]);
                _config._rewardType2 = int.Parse(rowData[coli++, rowi]);
                _config._rewardNum2 = int.Parse(rowData[coli++, rowi]);
                _config._rewardType3 = int.Parse(rowData[coli++, rowi]);
                _config._rewardNum3 = int.Parse(rowData[coli++, rowi]);
                
                lstBranchConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    public List<BranchConfig> GetBranchConfigList()
    {
        return lstBranchConfig;
    }
    /// <summary>
    /// Collects every branch row of one chapter in file order. An unknown chapter gives an empty
    /// list.
    /// </summary>
    public List<BranchConfig> GetBranchConfigList(int chapter)
    {
        List<BranchConfig> ret = new List<BranchConfig>();
        foreach (BranchConfig c in lstBranchConfig)
        {
            if (c._chapter == chapter)
            {
                ret.Add(c);
            }
        }
        return ret;
    }
    /// <summary>
    /// Returns the stage id of the first row in the chapter whose stage id is above zero, or 0 when
    /// no row has one; rows with 0 or negative stage ids are skipped. If chapter 2 has rows with
    /// stage ids 0, 7 and 9, it returns 7.
    /// </summary>
    public int GetBranchStageID(int chapter)
    {
        List<BranchConfig> lstConfig = GetBranchConfigList();
        foreach (BranchConfig config in lstConfig)
        {
            if (config._chapter == chapter && config._stageID > 0)
            {
                return config._stageID;
            }
        }
        return 0;
    }

    /// <summary>
    /// 打开等级物品配置
    /// </summary>
    private List<WZLZLevelUpConfig> lstLevelUpConfig;
    /// <summary>
    /// Level rows, in order: level id, experience for that level, and reward id and reward count
    /// strings kept unparsed.
    /// </summary>
    private void loadLevelUpConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstLevelUpConfig = new List<WZLZLevelUpConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/LevelUpConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZLevelUpConfig config = new WZLZLevelUpConfig();
				coli = 0;
				
				config.id = int.Parse(rowData [coli++, rowi]);
				config.exp = int.Parse(rowData [coli++, rowi]);

				config.rewardID = rowData [coli++, rowi];
				config.rewardCount = rowData [coli++, rowi];

				lstLevelUpConfig.Add(config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    /// <summary>
    /// First row whose id equals the level, or null. lstLevelUpConfig must be loaded first.
    /// </summary>
    public WZLZLevelUpConfig GetLevelUpConfig(int level)
    {
		foreach (WZLZLevelUpConfig config in lstLevelUpConfig)
		{
			if (config.id == level)
			{
				return config;
			}
		}
        return null;
    }

	/// <summary>
	/// Takes the id of the last row, so the CSV must list levels in ascending order for this to be
	/// the highest level. For rows with ids 1 to 50 it returns 50, and an empty list gives 1.
	/// </summary>
	public int GetMaxLevel()
	{
        int ret = 1;
        if (lstLevelUpConfig.Count > 0)
        {
            ret = lstLevelUpConfig[lstLevelUpConfig.Count - 1].id;
        }
        return ret;
	}

	/// <summary>
	/// Uses the lookup result directly, so a level with no row throws NullReferenceException.
	/// </summary>
	public int GetFullExpOfLevel(int lv)
	{
		WZLZLevelUpConfig config = GetLevelUpConfig (lv);
		return config.exp;
	}

	/// <summary>
	/// 本地化语言
	/// </summary>
	private List<WZLZLocalizationTextConfig> lstLocalizationTextConfig;
	/// <summary>
	/// Reads the localization CSV from disk on the Windows player and from the bundled Resources
	/// asset on every other platform. Both sources then go through the same grid parse.
	/// </summary>
	private void loadLocalizationTextConfig()
	{
		int rowi = 0;
		int coli = 0;
		try
		{
			lstLocalizationTextConfig = new List<WZLZLocalizationTextConfig>();

            string csvContent = string.Empty;
            // On the Windows player a read failure throws inside the try, so it is logged and
            // leaves the list empty.
            if (Application.platform == RuntimePlatform.WindowsPlayer) {
                string fileFullName = StrLocalizationConfigPath+ "LocalizationText.csv";
                csvContent = readDataFromFile(fileFullName);
            }else{
                TextAsset csvFile = Resources.Load ("WZLZConfig/LocalizationText") as TextAsset;
                csvContent = csvFile.text;

            }
			string[,] rowData = CSVReader.SplitCsvGrid (csvContent);
			for (rowi = 1; rowi < rowData.GetUpperBound (1); rowi++) 
			{
				WZLZLocalizationTextConfig config = new WZLZLocalizationTextConfig();
				coli = 0;
				
				// Columns, in order: id, simplified Chinese text and font size, English text and
				// font size, traditional Chinese text. The traditional text has no size column.
				config.id = int.Parse (rowData [coli++, rowi]);
				config.chineseText = rowData [coli++, rowi];
				config.chineseSize = int.Parse (rowData [coli++, rowi]);
				config.englishText = rowData [coli++, rowi];
				config.englishSize = int.Parse (rowData [coli++, rowi]);
				config.traditionalChineseText = rowData [coli++, rowi];

				lstLocalizationTextConfig.Add(config);
			}
		}
		catch(Exception e)
		{
			Debug.LogException(e);
			Debug.Log(rowi + "-" + coli);
		}
	}
	
	/// <summary>
	/// Returns null without logging when the table is not loaded. When the table is loaded but has
	/// no row for the id, it logs an error and returns null.
	/// </summary>
	public WZLZLocalizationTextConfig GetLocalizationText(int id)
	{
		if(lstLocalizationTextConfig == null)
		{
			return null;
		}
		
		foreach (WZLZLocalizationTextConfig config in lstLocalizationTextConfig)
		{
			if (id == config.id)
			{
				return config;
			}
		}
		
		Debug.LogError ("Not Find ID");
		return null;
	}
	
	
    
    /// <summary>
    /// 无限模式
    /// </summary>
    private List<EndlessStageLevelConfig> _lstEndlessModeConfig;
    /// <summary>
    /// Resources folder shared by the CSV tables. getConfigFileContent prepends it, while the
    /// loaders write the same prefix into their own paths.
    /// </summary>
    private const string strConfigPath = "WZLZConfig/";

    /// <summary>
    /// Loads a text asset by name under WZLZConfig/ and returns its text. A missing asset makes
    /// .text throw NullReferenceException, and nothing here catches it.
    /// </summary>
    private string getConfigFileContent(string fileName)
    {
        string content = string.Empty;
        string fullConfigFileName = strConfigPath + fileName;
        TextAsset textFile = Resources.Load(fullConfigFileName) as TextAsset;
        content = textFile.text;
        return content;
    }
    /// <summary>
    /// Endless level rows, in order: level, score cap, color count, three ball probabilities, wall
    /// cap with three wall-level probabilities, ink bottle cap and probability, living-creature cap
    /// with two creature probabilities, bad-tile total, three box probabilities and a box cap. All
    /// floats use InvariantCulture.
    /// </summary>
    private void loadEndlessModeConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            _lstEndlessModeConfig = new List<EndlessStageLevelConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/EndlessModeConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                EndlessStageLevelConfig _config = new EndlessStageLevelConfig();
                coli = 0;
                
                _config.Level = int.Parse(rowData[coli++, rowi]);
				_config.LevelMaxScore = int.Parse(rowData[coli++, rowi]);
                _config.BallColorCount = int.Parse(rowData[coli++, rowi]);
                _config.SpecialBallProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
				_config.BombBallProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
				_config.RainbowProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);

				_config.MaxWallCount = int.Parse(rowData[coli++, rowi]);
				_config.WallLv1Prob = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
				_config.WallLv2Prob = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
				_config.WallLv3Prob = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);

				_config.MaxInkBottleCount = int.Parse(rowData[coli++, rowi]);
				_config.InkBottleProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);

				_config.MaxLivingCount = int.Parse(rowData[coli++, rowi]);
				_config.CaterpillarProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
				_config.FlyBugProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);

				_config.TotalBadTileCount = int.Parse(rowData[coli++, rowi]);
                
                _config.SilverBoxProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                _config.GoldBoxProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                _config.DiamonBoxProb = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                _config.MaxBoxCount = int.Parse(rowData[coli++, rowi]);
				
                _lstEndlessModeConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }

    private List<EndlessConfig> _lstEndlessConfig;
    /// <summary>
    /// Endless stage rows, in order: stage id, score and stars needed to unlock, stage and config
    /// file names, icon, name and description.
    /// </summary>
    private void loadEndlessStageConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            _lstEndlessConfig = new List<EndlessConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/EndlessStageConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                EndlessConfig _config = new EndlessConfig();
                coli = 0;

                _config.StageId = int.Parse(rowData[coli++, rowi]);
                _config.UnlockScore = int.Parse(rowData[coli++, rowi]);
                _config.UnLockStar = int.Parse(rowData[coli++, rowi]);
                _config.StageFile = rowData[coli++, rowi];
                _config.ConfigFile = rowData[coli++, rowi];
                _config.Icon = rowData[coli++, rowi];
                _config.Name = rowData[coli++, rowi];
                _config.Desc = rowData[coli++, rowi];

                _lstEndlessConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    /// <summary>
    /// Returns the live list, which is null if the table was never loaded.
    /// </summary>
    public List<EndlessConfig> GetEndlessConfig()
    {
        return _lstEndlessConfig;
    }
    /// <summary>
    /// First row whose StageId matches, or null. It also returns null when the table was not
    /// loaded.
    /// </summary>
    public EndlessConfig GetEndlessConfigByStageId(int id)
    {
        if (_lstEndlessConfig == null)
        {
            return null;
        }
        foreach (EndlessConfig config in _lstEndlessConfig)
        {
            if (config.StageId == id)
            {
                return config;
            }
        }
        return null;
    }


    /// <summary>
    /// 新手指引
    /// </summary>
    private List<WZLZGuideConfig> lstGuideConfig;
    private List<WZLZGuideStepConfig> lstGuideStepConfig;
    /// <summary>
    /// Guide rows map a trigger type and its parameter to a step group string. The group string is
    /// kept unparsed here.
    /// </summary>
    private void loadGuideConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstGuideConfig = new List<WZLZGuideConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/Guide/GuideConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZGuideConfig _config = new WZLZGuideConfig();
                coli = 0;
                
                _config.id = int.Parse(rowData[coli++, rowi]);
				_config.triggersType = int.Parse(rowData[coli++, rowi]);
				_config.triggersTypeParameter = int.Parse(rowData[coli++, rowi]);
                _config.guideStepGroup = rowData[coli++, rowi];
                
                lstGuideConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    /// <summary>
    /// Guide step rows, in order: id, talk text id, then position, button path, highlight path and
    /// arrow offset as raw strings, a delay, a mask flag as an integer and the arrow rotation
    /// string. delay is parsed with the current culture.
    /// </summary>
    private void loadGuideStepConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstGuideStepConfig = new List<WZLZGuideStepConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/Guide/GuideStepConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZGuideStepConfig _config = new WZLZGuideStepConfig();
                coli = 0;

                _config.id = int.Parse(rowData[coli++, rowi]);
                _config.talkStringID = int.Parse(rowData[coli++, rowi]);
                _config.talkPostion = rowData[coli++, rowi];
                _config.clickButtonPath = rowData[coli++, rowi];
                _config.otherHightLightPath = rowData[coli++, rowi];
                _config.arrowOffset = rowData[coli++, rowi];
                _config.delay = float.Parse(rowData[coli++, rowi]);
                _config.isShowMask = int.Parse(rowData[coli++, rowi]);
                _config.arrowRotation = rowData[coli++, rowi];

                lstGuideStepConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    /// <summary>
    /// First guide row with the id, or null. Like the other getters without a null check, it needs
    /// its table loaded first.
    /// </summary>
    public WZLZGuideConfig GetGuideConfig(int id)
    {
        foreach (WZLZGuideConfig config in lstGuideConfig)
        {
            if (config.id == id)
            {
                return config;
            }
        }
        return null;
    }
    public WZLZGuideStepConfig GetGuideStepConfig(int id)
    {
        foreach (WZLZGuideStepConfig config in lstGuideStepConfig)
        {
            if (config.id == id)
            {
                return config;
            }
        }
        return null;
    }

    /// <summary>
    /// 对局引导类型
    /// </summary>
    private List<WZLZGameGuideConfig> _lstGameGuideConfig;
    private List<WZLZGameGuideStepConfig> _lstGameGuideStepConfig;
    /// <summary>
    /// Per-stage guide rows, in order: id, stage id and step group string.
    /// </summary>
    private void loadGameGuideConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            _lstGameGuideConfig = new List<WZLZGameGuideConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/Guide/GuideGameConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZGameGuideConfig _config = new WZLZGameGuideConfig();
                coli = 0;

                _config.id = int.Parse(rowData[coli++, rowi]);
                _config.stageID = int.Parse(rowData[coli++, rowi]);
                _config.guideStepGroup = rowData[coli++, rowi];
    
                _lstGameGuideConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    /// <summary>
    /// In-game guide step rows. They carry a character name and a highlight path list that the
    /// plain guide steps lack, and delay is parsed with the current culture.
    /// </summary>
    private void loadGameGuideStepConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            _lstGameGuideStepConfig = new List<WZLZGameGuideStepConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/Guide/GuideGameStepConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZGameGuideStepConfig _config = new WZLZGameGuideStepConfig();
                coli = 0;

                _config.id = int.Parse(rowData[coli++, rowi]);
                _config.talkStringID = int.Parse(rowData[coli++, rowi]);
                _config.characterName = rowData[coli++, rowi];
                _config.talkPostion = rowData[coli++, rowi];
                _config.hightLightPathList = rowData[coli++, rowi];
                _config.clickButtonPath = rowData[coli++, rowi];
                _config.fingerOffset = rowData[coli++, rowi];
                _config.delay = float.Parse(rowData[coli++, rowi]);
                _config.isShowMask = int.Parse(rowData[coli++, rowi]);
                _config.arrowPath = rowData[coli++, rowi];
                _config.arrowOffset = rowData[coli++, rowi];

                _lstGameGuideStepConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    public WZLZGameGuideConfig GetGameGuideConfig(int id)
    {
        foreach (WZLZGameGuideConfig config in _lstGameGuideConfig)
        {
            if (config.id == id)
            {
                return config;
            }
        }
        return null;
    }
    public WZLZGameGuideStepConfig GetGameGuideStepConfig(int id)
    {
        foreach (WZLZGameGuideStepConfig config in _lstGameGuideStepConfig)
        {
            if (config.id == id)
            {
                return config;
            }
        }
        return null;
    }
    public List<WZLZGameGuideConfig> GetListGameGuideConfig()
    {
        return _lstGameGuideConfig;
    }

    /// <summary>
    /// 对局帮助页
    /// </summary>
    private List<WZLZGameHelpConfig> lstGameHelpConfig;
    private List<WZLZGameHelpStepConfig> lstGameHelpStepConfig;
    /// <summary>
    /// Help page rows, in order: id, trigger type and parameter, and the page group string.
    /// </summary>
    private void loadGameHelpConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstGameHelpConfig = new List<WZLZGameHelpConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/Guide/HelpConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);
            
            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZGameHelpConfig _config = new WZLZGameHelpConfig();
                coli = 0;
                
                _config.id = int.Parse(rowData[coli++, rowi]);
				_config.triggersType = int.Parse(rowData[coli++, rowi]);
				_config.triggersTypeParameter = int.Parse(rowData[coli++, rowi]);
                _config.helpPageGroup = rowData[coli++, rowi];
                
                lstGameHelpConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    /// <summary>
    /// Help step rows, in order: id, title and description text ids, picture name and a picture
    /// scale kept as a string.
    /// </summary>
    private void loadGameHelpStepConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstGameHelpStepConfig = new List<WZLZGameHelpStepConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/Guide/HelpStepConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZGameHelpStepConfig _config = new WZLZGameHelpStepConfig();
                coli = 0;

                _config.id = int.Parse(rowData[coli++, rowi]);
                _config.titleID = int.Parse(rowData[coli++, rowi]);
                _config.describeID = int.Parse(rowData[coli++, rowi]);
                _config.pictureName = rowData[coli++, rowi];
                _config.pictureScale = rowData[coli++, rowi];
                
                lstGameHelpStepConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    public WZLZGameHelpConfig GetGameHelpConfig(int id)
    {
        foreach (WZLZGameHelpConfig config in lstGameHelpConfig)
        {
            if (config.id == id)
            {
                return config;
            }
        }
        return null;
    }
    public WZLZGameHelpStepConfig GetGameHelpStepConfig(int id)
    {
        foreach (WZLZGameHelpStepConfig config in lstGameHelpStepConfig)
        {
            if (config.id == id)
            {
                return config;
            }
        }
        return null;
    }
    public List<WZLZGameHelpConfig> GetListGameHelpConfig()
    {
        return lstGameHelpConfig;
    }
    
    /// <summary>
    /// 加载页随机帮助板块
    /// </summary>
    private List<WZLZLoadingHelpConfig> lstLoadingHelpConfig;
    /// <summary>
    /// Loading-screen rows, in order: id, icon, a type integer that GetRandHelpConfig splits on,
    /// and a text id.
    /// </summary>
    private void loadLoadingHelpConfig()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            lstLoadingHelpConfig = new List<WZLZLoadingHelpConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/LoadingHelpConfig") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                WZLZLoadingHelpConfig _config = new WZLZLoadingHelpConfig();
                coli = 0;
                
                _config.id = int.Parse(rowData[coli++, rowi]);
                _config.icon = rowData[coli++, rowi];
                _config.type = int.Parse(rowData[coli++, rowi]);
                _config.textID = int.Parse(rowData[coli++, rowi]);
                
                lstLoadingHelpConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    public WZLZLoadingHelpConfig GetLoadingHelpConfig(int id)
    {
        foreach (WZLZLoadingHelpConfig config in lstLoadingHelpConfig)
        {
            if (config.id == id)
            {
                return config;
            }
        }
        return null;
    }
    public List<WZLZLoadingHelpConfig> GetListLoadingHelpConfig()
    {
        return lstLoadingHelpConfig;
    }
    /// <summary>
    /// Splits the loading rows into type 1 and every other type. It then picks one row at random
    /// from the group the argument selects: 1 picks from the type-1 rows and any other value picks
    /// from the rest. Random.Range with ints excludes the upper bound, so with 4 rows the index
    /// runs from 0 to 3.
    /// </summary>
    public WZLZLoadingHelpConfig GetRandHelpConfig(int type)
    {
        List<WZLZLoadingHelpConfig> _lstHelp = new List<WZLZLoadingHelpConfig>();
        List<WZLZLoadingHelpConfig> _lstTips = new List<WZLZLoadingHelpConfig>();
        // The list comes through sharedConfigManager(), so it is the shared instance's table even
        // if this method is called on another instance.
        List<WZLZLoadingHelpConfig> _lst = sharedConfigManager().GetListLoadingHelpConfig();
        foreach(WZLZLoadingHelpConfig config in _lst)
        {
            if (config.type == 1)
            {
                _lstHelp.Add(config);
            }
            else
            {
                _lstTips.Add(config);
            }
        }
        // If the chosen group is empty, Range(0, 0) returns 0 and the indexer throws
        // ArgumentOutOfRangeException.
        if (type == 1)
        {
            int rand = UnityEngine.Random.Range(0, _lstHelp.Count);
            return _lstHelp[rand];
        }
        else
        {
            int rand = UnityEngine.Random.Range(0, _lstTips.Count);
            return _lstTips[rand];
        }
    }

	/// <summary>
	/// 道具解析
	/// </summary>
	private List<WZLZToolsExplainConfig> lstToolsExplainConfig;
	/// <summary>
	/// Tool explanation rows, in order: id, icon and text id.
	/// </summary>
	private void loadToolsExplainConfig()
	{
		int rowi = 0;
		int coli = 0;
		try
		{
			lstToolsExplainConfig = new List<WZLZToolsExplainConfig>();
			TextAsset csvFile = Resources.Load("WZLZConfig/ToolsExplainConfig") as TextAsset;
			string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);
			
			for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
			{
				WZLZToolsExplainConfig _config = new WZLZToolsExplainConfig();
				coli = 0;
				
				_config.id = int.Parse(rowData[coli++, rowi]);
				_config.icon = rowData[coli++, rowi];
				_config.textID = int.Parse(rowData[coli++, rowi]);
				
				lstToolsExplainConfig.Add(_config);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			Debug.Log(rowi + "-" + coli);
		}
	}
	public WZLZToolsExplainConfig GetToolsExplainConfig(int id)
	{
		foreach (WZLZToolsExplainConfig config in lstToolsExplainConfig)
		{
			if (config.id == id)
			{
				return config;
			}
		}
		return null;
	}


	/// <summary>
	/// 签到
	/// </summary>
	private List<CheckInItemConfig> _lstFirstCheckInConfig;
	private List<CheckInItemConfig> _lstCheckInConfig;
	/// <summary>
	/// First check-in rows and usual check-in rows share CheckInItemConfig and one column layout:
	/// id, unlocked and locked icon names, and six reward id and count pairs.
	/// </summary>
	private void loadFirstCheckInConfig()
	{
		int rowi = 0;
		int coli = 0;
		try
		{
			_lstFirstCheckInConfig = new List<CheckInItemConfig>();
			TextAsset csvFile = Resources.Load("WZLZConfig/CheckInFirstConfig") as TextAsset;
			string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);
			
			for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
			{
				CheckInItemConfig _config = new CheckInItemConfig();
				coli = 0;
				
				_config.id = int.Parse(rowData[coli++, rowi]);
				_config.iconUnlockName = rowData[coli++, rowi];
				_config.iconLockName = rowData[coli++, rowi];
				_config.rewardID1 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount1 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID2 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount2 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID3 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount3 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID4 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount4 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID5 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount5 = int.Parse(rowData[coli++, rowi]);
                _config.rewardID6 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount6 = int.Parse(rowData[coli++, rowi]);
				
				_lstFirstCheckInConfig.Add(_config);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			Debug.Log(rowi + "-" + coli);
		}
	}
	/// <summary>
	/// Same layout as loadFirstCheckInConfig, read from the usual check-in asset.
	/// </summary>
	private void loadCheckInConfig()
	{
		int rowi = 0;
		int coli = 0;
		try
		{
			_lstCheckInConfig = new List<CheckInItemConfig>();
			TextAsset csvFile = Resources.Load("WZLZConfig/CheckInUsualConfig") as TextAsset;
			string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);
			
			for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
			{
				CheckInItemConfig _config = new CheckInItemConfig();
				coli = 0;
				
				_config.id = int.Parse(rowData[coli++, rowi]);
				_config.iconUnlockName = rowData[coli++, rowi];
				_config.iconLockName = rowData[coli++, rowi];
				_config.rewardID1 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount1 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID2 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount2 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID3 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount3 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID4 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount4 = int.Parse(rowData[coli++, rowi]);
				_config.rewardID5 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount5 = int.Parse(rowData[coli++, rowi]);
                _config.rewardID6 = int.Parse(rowData[coli++, rowi]);
				_config.rewardCount6 = int.Parse(rowData[coli++, rowi]);
				
				_lstCheckInConfig.Add(_config);
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
			Debug.Log(rowi + "-" + coli);
		}
	}
	/// <summary>
	/// First row with the id, or null. _lstFirstCheckInConfig is filled by InitBaseConfig, not
	/// Init.
	/// </summary>
	public CheckInItemConfig GetFirstCheckInConfig(int id)
	{
		foreach (CheckInItemConfig config in _lstFirstCheckInConfig)
		{
			if (config.id == id)
			{
				return config;
			}
		}
		return null;
	}
	public CheckInItemConfig GetCheckInConfig(int id)
	{
		foreach (CheckInItemConfig config in _lstCheckInConfig)
		{
			if (config.id == id)
			{
				return config;
			}
		}
		return null;
	}
	public List<CheckInItemConfig> GetListFirstCheckInConfig()
	{
		return _lstFirstCheckInConfig;
	}
	public List<CheckInItemConfig> GetListCheckInConfig()
	{
		return _lstCheckInConfig;
	}
    /// <summary>
    /// Registers each animation with the shared DragonBones UnityFactory: first its skeleton data,
    /// then its texture atlas, both from paths relative to Resources. Armatures for these
    /// animations can then be built from that factory.
    /// </summary>
    private void initDragonBone()
    {
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Angry/Angry_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Angry/Angry_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Coward/Coward_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Coward/Coward_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Determined/Determined_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Determined/Determined_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Hate/Hate_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Hate/Hate_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Love/Love_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Love/Love_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Sad/Sad_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Sad/Sad_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Smile/Smile_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Smile/Smile_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Living/Snail/snail_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Living/Snail/snail_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Living/Flybug/flybug_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Living/Flybug/flybug_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Prince/Prince_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Prince/Prince_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Finger/Finger_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Finger/Finger_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Small_Finger/Small_Finger_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Small_Finger/Small_Finger_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Portal/Portal_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Portal/Portal_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/C5Wave/wave_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/C5Wave/wave_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/GameLose/fail_animation_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/GameLose/fail_animation_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/JumpingGirlNew/JumpingGirlNew_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/JumpingGirlNew/JumpingGirlNew_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Arena/Arena_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Arena/Arena_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/BigHammer/BigHammer_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/BigHammer/BigHammer_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SkillReady/SkillReady_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SkillReady/SkillReady_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Cloud/cloud_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Cloud/cloud_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/disppear_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/disppear_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Icebroken/icebroken_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Icebroken/icebroken_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/ElementSprite/SpaceBoom/spaceboom_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/ElementSprite/SpaceBoom/spaceboom_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/ElementSprite/SpaceBoom/spaceboom2_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/ElementSprite/SpaceBoom/spaceboom2_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/ElementSprite/SpaceBoom/Electric_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/ElementSprite/SpaceBoom/Electric_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/BranchBall/BranchBall_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/BranchBall/BranchBall_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Bomb/bomb_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Bomb/bomb_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Conveyor/Conveyor_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Conveyor/Conveyor_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/RockEffect/zhuankuai_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/RockEffect/zhuankuai_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/BigGuy/bigguy_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/BigGuy/bigguy_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Logo/logo_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Logo/logo_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/baoxiang/baoxiang_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/baoxiang/baoxiang_tex", null, 0);
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/EndlessSuccess/EndlessSucess_ske", null);
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/EndlessSuccess/EndlessSucess_tex", null, 0);
    }

    private List<BoxProbConfig> _lstBoxProbConfig;
    /// <summary>
    /// Box reward rows, in order: box type string, item id, probability and count. The type string
    /// must be exactly SilverBox, GoldenBox or DiamondBox, case included. Any other value is
    /// logged, and the row is still added with BoxType left at its default.
    /// </summary>
    private void loadBoxProb()
    {
        int rowi = 0;
        int coli = 0;
        try
        {
            _lstBoxProbConfig = new List<BoxProbConfig>();
            TextAsset csvFile = Resources.Load("WZLZConfig/BoxProb") as TextAsset;
            string[,] rowData = CSVReader.SplitCsvGrid(csvFile.text);

            for (rowi = 1; rowi < rowData.GetUpperBound(1); rowi++)
            {
                BoxProbConfig _config = new BoxProbConfig();
                coli = 0;

                var boxTypeStr = rowData[coli++, rowi];
                if (boxTypeStr == "SilverBox")
                {
                    _config.BoxType = (int)WZLZEndlessBoxMode.SilverBox;
                }
                else if (boxTypeStr == "GoldenBox")
                {
                    _config.BoxType = (int)WZLZEndlessBoxMode.GoldenBox;
                }
                else if (boxTypeStr == "DiamondBox")
                {
                    _config.BoxType = (int)WZLZEndlessBoxMode.DiamondBox;
                }
                else
                {
                    Debug.LogError("Error Box Type String:" + boxTypeStr);
                }
                _config.ItemId = int.Parse(rowData[coli++, rowi]);
                // The probability uses InvariantCulture, like the endless tables.
                _config.Prob = float.Parse(rowData[coli++, rowi], CultureInfo.InvariantCulture);
                _config.Num = int.Parse(rowData[coli++, rowi]);

                _lstBoxProbConfig.Add(_config);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            Debug.Log(rowi + "-" + coli);
        }
    }
    /// <summary>
    /// Returns the live list. Rows for all three box types are mixed together, so callers filter by
    /// BoxType.
    /// </summary>
    public List<BoxProbConfig> GetBoxProbConfig()
    {
        return _lstBoxProbConfig;
    }
}
}
