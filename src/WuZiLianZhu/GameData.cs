/*
 * Keeps the player's saved progress in memory and copies most changes into Unity PlayerPrefs. This
 * covers currencies and stamina, game items, stage records, endless scores, research items,
 * tutorial progress, achievements, branch chapters, skins and a failure counter.
 * InitFromPlayerPrefs is the load path: it wipes all stored keys when the saved data version
 * differs, then each init method reads its key into a field. List sections are parsed from JSON
 * built with Hashtable and ArrayList. SetData overwrites the same state from supplied values and
 * saves it back. Achievement and branch changes stay in memory until SaveAchievementsData or
 * SaveBranchItemData runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WuZiLianZhu;

namespace WuZiLianZhu
{
    public class GameData
    {
        /// <summary>
        /// 基础资源，金币，钻石，体力, 最大体力,
        /// </summary>
        uint _gold;
        uint _gem;
        uint _stamina;
        uint _maxStamina;
        /// <summary>
        /// Last stamina timestamp, held as the decimal text of DateTime ticks; GetLastStaminaTime
        /// turns it back into a long and initBasicResource fills it when absent.
        /// </summary>
        string _lastStaminaTime;

        /// <summary>
        /// 游戏道具列表
        /// </summary>
        List<WZLZItemData> _lstNewGameItems;

        /// <summary>
        /// 关卡纪录
        /// </summary>
        int _lastStageId = 1;
        /// <summary>
        /// Per-stage records matched by their id field with a linear scan; SetStageRecord merges
        /// into an existing id instead of adding a second entry for it.
        /// </summary>
        List<WZLZStageRecord> _lstStageRecord;

        /// <summary>
        /// 无尽模式纪录
        /// </summary>
        List<int> _lstEndlessBestScore;

        /// <summary>
        /// 研究室道具列表
        /// </summary>
        List<ResearchLabItemStruct> _lstResearchItems;

        /// <summary>
        /// 对新手引导的记录
        /// </summary>
        private int _currentGuideId;
        /// <summary>
        /// Ids of finished tutorial steps joined by ';' (for example "3;5"), built by CompleteGuide
        /// and stored verbatim under KeyDoneGuide.
        /// </summary>
        private string _guideListStr;

        /// <summary>
        /// 成就记录
        /// </summary>
        List<AchievementItemStruct> _lstAchievementItems;

        /// <summary>
        /// 支线记录
        /// </summary>
        List<BranchStruct> _lstBranchItems;

        /// <summary>
        /// 皮肤
        /// </summary>
        int _crtSkin;
        
        /// <summary>
        /// 新皮肤纪录
        /// </summary>
        List<int> _lstNewSkinId;

        /// <summary>
        /// 选择关卡失败次数，用于胜利界面
        /// </summary>
        int _failTimes;

        /// <summary>
        /// Every list field starts null, so InitFromPlayerPrefs has to run before any list-based
        /// method is used.
        /// </summary>
        public GameData()
        {

        }

        /// <summary>
        /// Returning this lets a caller write new GameData().InitFromPlayerPrefs() in one
        /// expression.
        /// </summary>
        public GameData InitFromPlayerPrefs()
        {
            // A missing version key reads as 0, so a first launch counts as a mismatch unless
            // CurrentDataVersion is itself 0.
            int _cDataVersion = PlayerPrefs.GetInt(WZLZDefine.KeyLocalDataVersion, 0);
            if (_cDataVersion != WZLZDefine.CurrentDataVersion)
            {
                // On a mismatch every PlayerPrefs key of the application is deleted, not only the
                // ones this class uses, and the init calls below then fall back to their defaults.
                // The new version is written and flushed at once so the wipe happens only once per
                // version change.
                Reset();
                PlayerPrefs.SetInt(WZLZDefine.KeyLocalDataVersion, WZLZDefine.CurrentDataVersion);
                PlayerPrefs.Save();
            }

            // Each init reads its own key. initBranchItems and initAchievementItem also add
            // entries from the config manager's lists, and they add nothing when those lists are
            // null.
            initBasicResource();
            initStageData();
            initBranchItems();
            initGameItem();
            initSkin();
            initNewSkinRecord();
            initFailTimes();
            initResearchLabItem();
            initAchievementItem();
            initEndlessRecord();
            initGuide();

            return this;
        }

        /// <summary>
        /// Replaces local state with supplied values. Each JSON section is parsed and then written
        /// back through this class's own serialiser, so the stored text always has the shape the
        /// loaders expect.
        /// </summary>
        public void SetData(uint gold, uint gem, uint stamina, uint maxStamina, 
            string lastCollectTime,
            string strJsonGameItems,
            string strJsonGameTools,
            int lastStageId,
            string strJsonStageRecord,
            string strResearchLabItem,
            string strAchievementItem,
            int guildId,
            string inGuildData,
            List<int> lstEndlessBestScore = null)
        {
            SetGold(gold);
            SetGem(gem);
            SetStamina(stamina);
            SetMaxStamina(maxStamina);

            // If the items string is malformed, the items parsed before the error are kept and
            // saved.
            initGameItemFromJson(strJsonGameItems);
            saveGameItem();

            // This value survives only when strJsonStageRecord is empty, because jsonToStageData
            // replaces _lastStageId with the lastStageId stored inside the JSON.
            _lastStageId = lastStageId;
            initStageDataFromJson(strJsonStageRecord);
            saveStageData();

            // Branch data is reloaded from PlayerPrefs and topped up from config rather than taken
            // from the arguments.
            initBranchItems();
            
            initResearchItemFromJson(strResearchLabItem);
            saveResearchItem();

            initAchievementItemFromJson(strAchievementItem);
            // Achievements that are configured but absent from the supplied JSON are added as
            // fresh entries before the save.
            checkAchievementList();
            SaveAchievementsData();

            SetCurrentGuideId(guildId);
            SetGuideListStr(inGuildData);

            // A null list, the default, keeps the current endless scores and writes nothing.
            initEndlessBestScore(lstEndlessBestScore);
        }

        /// <summary>
        /// Deletes every stored key and flushes to disk. The in-memory fields keep their values
        /// until the init methods run again.
        /// </summary>
        public void Reset()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        #region PlayerData

        /// <summary>
        /// Unsigned amounts go through the int API. The casts wrap in C#'s default unchecked
        /// context, so a value above int.MaxValue is stored negative and comes back as the same
        /// uint on load.
        /// </summary>
        void initBasicResource()
        {
            _gold = (uint)PlayerPrefs.GetInt(WZLZDefine.KeyGold, WZLZDefine.DefaultValueGold);
            _gem = (uint)PlayerPrefs.GetInt(WZLZDefine.KeyGem, WZLZDefine.DefaultValueGem);
            _maxStamina = (uint)PlayerPrefs.GetInt(WZLZDefine.KeyMaxStamina, WZLZDefine.DefaultValueMaxStamina);
            // Current stamina defaults to the max-stamina default, so a fresh profile starts full.
            _stamina = (uint)PlayerPrefs.GetInt(WZLZDefine.KeyCurrentStamina, WZLZDefine.DefaultValueMaxStamina);
            _lastStaminaTime = PlayerPrefs.GetString(WZLZDefine.KeyLastStaminaTime);

            // With no stored timestamp, the current time in ticks is saved, so stamina timing
            // starts from the first load instead of from 0.
            if (_lastStaminaTime == string.Empty ||
                _lastStaminaTime == string.Empty)
            {
                SetLastStaminaTime(long.Parse(System.DateTime.Now.Ticks.ToString()));
            }
        }

        /// <summary>
        /// Like most setters here, this updates PlayerPrefs without calling Save; Unity writes it
        /// to disk on a later Save or when the application quits.
        /// </summary>
        public void SetGold(uint gold)
        {
            _gold = gold;
            PlayerPrefs.SetInt(WZLZDefine.KeyGold, (int)_gold);
        }

        /// <summary>
        /// 获取自己金币
        /// </summary>
        /// <returns>The gold.</returns>
        public uint GetGold()
        {
            return _gold;
        }


        /// <summary>
        /// 设置自己钻石
        /// </summary>
        public void SetGem(uint gem)
        {
            // Unlike the other resource setters, the gem setter flushes to disk immediately.
            _gem = gem;
            PlayerPrefs.SetInt(WZLZDefine.KeyGem, (int)_gem);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 获取自己钻石
        /// </summary>
        /// <returns>The gem.</returns>
        public uint GetGem()
        {
            return _gem;
        }

        public void SetStamina(uint stamina)
        {
            _stamina = stamina;
            PlayerPrefs.SetInt(WZLZDefine.KeyCurrentStamina, (int)_stamina);
        }

        public uint GetStamina()
        {
            return _stamina;
        }

        public void SetMaxStamina(uint max)
        {
            _maxStamina = max;
            PlayerPrefs.SetInt(WZLZDefine.KeyMaxStamina, (int)_maxStamina);
        }

        public uint GetMaxStamina()
        {
            return _maxStamina;
        }

        /// <summary>
        /// Stored as a string because PlayerPrefs has no 64-bit integer setter, and tick counts do
        /// not fit in an int.
        /// </summary>
        public void SetLastStaminaTime(long time)
        {
            _lastStaminaTime = time.ToString();
            PlayerPrefs.SetString(WZLZDefine.KeyLastStaminaTime, _lastStaminaTime);
        }

        /// <summary>
        /// Returns 0 when no timestamp is set or the text fails to parse; a parse error is logged,
        /// never thrown.
        /// </summary>
        public long GetLastStaminaTime()
        {
            long _time = 0;
            if (string.IsNullOrEmpty(_lastStaminaTime))
            {
                return _time;
            }
            try
            {
                _time = long.Parse(_lastStaminaTime);
            }
            catch (System.Exception e)
            {
                TTPLogger.LogError("parse time error: " + e.ToString());
            }
            return _time;
        }
        #endregion

        #region GameItem

        /// <summary>
        /// 添加游戏道具
        /// </summary>
        public void AddGameItem(WZLZGameItemType id, int count = 1)
        {
            // An existing entry of the same type just gains count and is saved. The skin check
            // below runs only when a type is added for the first time.
            foreach(var toolItem in _lstNewGameItems)
            {
                if (toolItem._type == id)
                {
                    toolItem._count += count;
                    saveGameItem();
                    return;
                }
            }

            // A new type starts with the given count, e.g. AddGameItem(type, 2) with no prior
            // entry stores count 2.
            WZLZItemData _itemData = new WZLZItemData();
            _itemData._type = id;
            _itemData._count = count;
            _lstNewGameItems.Add( _itemData);
            saveGameItem();

            // The item's config decides the skin case: when its effect type equals 6, the item
            // type id, cast to int, is recorded through SetNewSkinID.
            WZLZGameItem _itemAction = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(_itemData._type);

            bool _isSkinItem = _itemAction._effectType == 6 ?
                            true : false;

            if (_isSkinItem)
            {
                SetNewSkinID((int)_itemData._type);
            }
        }
        
        /// <summary>
        /// 减少游戏道具
        /// </summary>
        public void MinusGameItem(WZLZGameItemType id, int count = 1)
        {
            // Acts on the first entry of that type. An unknown type changes nothing and saves
            // nothing.
            foreach (var toolItem in _lstNewGameItems)
            {
                if (toolItem._type == id)
                {
                    // The clamp keeps the result between 0 and the old count. For example, 5 minus
                    // 2 gives 3 and 5 minus 7 gives 0, and a negative count cannot raise the
                    // total.
                    toolItem._count = Mathf.Clamp(toolItem._count - count, 0, toolItem._count);
                    
                    if(toolItem._count <= 0)
                    {
                        // An entry that reaches 0 is removed. The return right after the save
                        // means the loop never continues over the changed list.
                        _lstNewGameItems.Remove(toolItem);
                    }
                    saveGameItem();
                    return;
                }
            }
        }

        void saveGameItem()
        {
            string _str = GameItemToJsonString();
            PlayerPrefs.SetString(WZLZDefine.KeyGameItem, _str);
        }

        /// <summary>
        /// Produces {"GameItem":[{"type":n,"count":n},...]} with the enum written as its int value,
        /// which is the shape jsonToGameItem reads.
        /// </summary>
        public string GameItemToJsonString()
        {
            Hashtable _hashItems = new Hashtable();
            ArrayList _items = new ArrayList();
            foreach (WZLZItemData item in _lstNewGameItems)
            {
                Hashtable _hashItem = new Hashtable();
                _hashItem["type"] = (int)item._type;
                _hashItem["count"] = item._count;
                _items.Add(_hashItem);
            }
            _hashItems["GameItem"] = _items;
            string _strReturn = _hashItems.toJson();
            return _strReturn;
        }

        void initGameItemFromJson(string strJson)
        {
            _lstNewGameItems = jsonToGameItem(strJson);
            if (_lstNewGameItems == null)
            {
                _lstNewGameItems = new List<WZLZItemData>();
            }
        }

        /// <summary>
        /// Never returns null. Any failure, such as a missing GameItem key or an entry that is not
        /// an object, is logged and the items parsed up to that point are returned.
        /// </summary>
        List<WZLZItemData> jsonToGameItem(string strJson)
        {
            List<WZLZItemData> lst = new List<WZLZItemData>();
            try
            {
                if (string.IsNullOrEmpty(strJson))
                {
                    return lst;
                }
                Hashtable _hashItems = strJson.hashtableFromJson();
                ArrayList _Items = (ArrayList)_hashItems["GameItem"];
                foreach (object obj in _Items)
                {
                    WZLZItemData item = new WZLZItemData();

                    Hashtable _hashItem = (Hashtable)obj;
                    item._type = (WZLZGameItemType)System.Convert.ToInt32(_hashItem["type"]);
                    item._count = System.Convert.ToInt32(_hashItem["count"]);

                    lst.Add(item);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return lst;
            }
            return lst;
        }

        void initGameItem()
        {
            // Falls back to DefaultValueGameItem when no items have been stored yet.
            string jsonGameItem = PlayerPrefs.GetString(WZLZDefine.KeyGameItem, WZLZDefine.DefaultValueGameItem);
            initGameItemFromJson(jsonGameItem);
        }

        /// <summary>
        /// 游戏道具
        /// </summary>
        public List<WZLZItemData> GetGameItemList()
        {
            return _lstNewGameItems;
        }

        #endregion

        #region StageData


        void initStageData()
        {
            string jsonStageData = PlayerPrefs.GetString(WZLZDefine.KeyStageData, WZLZDefine.DefaultStageData);
            initStageDataFromJson(jsonStageData);
        }

        /// <summary>
        /// Empty input gives an empty record list and leaves _lastStageId as it was, which is 1 on
        /// a new instance.
        /// </summary>
        void initStageDataFromJson(string strData)
        {
            if (string.IsNullOrEmpty(strData) )
            {
                _lstStageRecord = new List<WZLZStageRecord>();
                return;
            }
            _lstStageRecord = jsonToStageData(strData);
        }

        /// <summary>
        /// 获取当前纪录
        /// </summary>
        /// <returns>The stage record.</returns>
        /// <param name="id">Identifier.</param>
        public WZLZStageRecord GetStageRecord(int id)
        {
            // Returns the first record with that id, or null when the stage has no record yet.
            foreach (WZLZStageRecord item in _lstStageRecord)
            {
                if (item.id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 设置新纪录
        /// </summary>
        /// <param name="rec">Rec.</param>
        public void SetStageRecord(WZLZStageRecord rec)
        {
            // Before the list exists, the call does nothing and saves nothing.
            if (_lstStageRecord == null)
            {
                return;
            }

            // Merge rules for an existing id: bestScore only rises, any positive star replaces the
            // stored value, and hard or superStar can be set but never cleared here. Example:
            // stored {score 800, star 3} plus incoming {score 500, star 1} gives {score 800, star
            // 1}.
            foreach (WZLZStageRecord item in _lstStageRecord)
            {
                if (item.id == rec.id)
                {
                    if (rec.bestScore > item.bestScore)
                    {
                        item.bestScore = rec.bestScore;
                    }

                    if (rec.star > 0)
                    {
                        item.star = rec.star;
                    }

                    if (rec.hard)
                    {
                        item.hard = rec.hard;
                    }

                    if (rec.superStar)
                    {
                        item.superStar = rec.superStar;
                    }

                    saveStageData();
                    return;
                }
            }

            // 没有找到相同的Id，则添加一个新纪录
            _lstStageRecord.Add(rec);
            // For a new id, the caller's object itself is stored, so changes made to it afterwards
            // appear in the list and in later saves.
            saveStageData();
        }

        /// <summary>
        /// 获取最高已通关的关卡Id
        /// </summary>
        /// <returns>The last stage identifier.</returns>
        public int GetLastStageId()
        {
            return _lastStageId;
        }

        /// <summary>
        /// 设置当前已通关关卡Id
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void SetLastStageId(int id)
        {
            // 游戏关卡数目
            var maxLevel = WZLZConfigManager.sharedConfigManager().getStageConfigCount();
            // Only the upper bound is enforced. With 50 configured stages, 60 becomes 50, while
            // smaller values, including 0, pass unchanged.
            if (id >= maxLevel)
            {
                id = maxLevel;
            }
            _lastStageId = id;
            saveStageData();
        }

        public void SetLastStageIdPlusOne()
        {
            // 游戏关卡数目
            var maxLevel = WZLZConfigManager.sharedConfigManager().getStageConfigCount();
            // Stops at the configured stage count, so calls at the last stage neither change the
            // value nor save.
            if (_lastStageId >= maxLevel)
            {
                return;
            }
            _lastStageId++;
            saveStageData();
        }

        
        /// <summary>
        /// 点赞，星星数目
        /// </summary>
        /// <returns>The star count.</returns>
        public int GetStarCount()
        {
            // Derived from the stage pointer rather than from the records: _lastStageId 1 gives 0
            // and 12 gives 11.
            return _lastStageId - 1;
        }

        /// <summary>
        /// 彩虹锤，困难模式星星数目
        /// </summary>
        /// <returns>The rainbow count.</returns>
        public int GetRainbowCount()
        {
            // Counts records with hard set, skipping null entries.
            int _count = 0;
            foreach (WZLZStageRecord item in _lstStageRecord)
            {
                if (item == null)
                {
                    continue;
                }
                if (item.hard)
                    _count++;
            }
            return _count;
        }

        /// <summary>
        /// 翅膀，轻松模式星星数目
        /// </summary>
        /// <returns>The wing count.</returns>
        public int GetWingCount()
        {
            // Counts records with superStar set, skipping null entries.
            int _count = 0;
            foreach (WZLZStageRecord item in _lstStageRecord)
            {
                if (item == null)
                {
                    continue;
                }
                if (item.superStar)
                {
                    _count++;
                }
            }
            return _count;
        }

        /// <summary>
        /// Writes the stage JSON, which already embeds lastStageId, plus a separate int copy under
        /// KeyLastStageId. Loading in this class reads only the JSON.
        /// </summary>
        void saveStageData()
        {
            string str = StageDataToJson(_lastStageId, _lstStageRecord);
            PlayerPrefs.SetString(WZLZDefine.KeyStageData, str);
            PlayerPrefs.SetInt(WZLZDefine.KeyLastStageId, _lastStageId);
        }

        public string StageDataToJson()
        {
            return StageDataToJson(_lastStageId, _lstStageRecord);
        }

        

        /// <summary>
        /// A static form that serialises any stage list to
        /// {"lastStageId":n,"stageRecord":[{"id","star","bestScore","hard","superStar"},...]}, the
        /// shape jsonToStageData reads.
        /// </summary>
        public static string StageDataToJson(int lastStageId, List<WZLZStageRecord> lstStageData)
        {
            Hashtable _hashRoot = new Hashtable();
            _hashRoot["lastStageId"] = lastStageId;
            ArrayList _Items = new ArrayList();
            foreach (WZLZStageRecord item in lstStageData)
            {
                Hashtable _hashItem = new Hashtable();
                _hashItem["id"] = item.id;
                _hashItem["star"] = item.star;
                _hashItem["bestScore"] = item.bestScore;
                _hashItem["hard"] = item.hard;
                _hashItem["superStar"] = item.superStar;
                _Items.Add(_hashItem);
            }
            _hashRoot["stageRecord"] = _Items;
            string _jsonStr = _hashRoot.toJson();
            return _jsonStr;
        }

        /// <summary>
        /// Also sets _lastStageId from the JSON as a side effect. Unlike the item, research,
        /// achievement and branch parsers, it has no try/catch, so malformed text throws to the
        /// caller.
        /// </summary>
        List<WZLZStageRecord> jsonToStageData(string strJson)
        {
            Hashtable _hashRoot = strJson.hashtableFromJson();
            // A missing lastStageId value converts from null to 0.
            _lastStageId = System.Convert.ToInt32(_hashRoot["lastStageId"]);
            List<WZLZStageRecord> _lstData = new List<WZLZStageRecord>();
            ArrayList _Items = (ArrayList)_hashRoot["stageRecord"];
            foreach (object obj in _Items)
            {
                Hashtable _hashItem = (Hashtable)obj;
                WZLZStageRecord item = new WZLZStageRecord();
                item.id = System.Convert.ToInt32(_hashItem["id"]);
                item.star = System.Convert.ToInt32(_hashItem["star"]);
                item.bestScore = System.Convert.ToInt32(_hashItem["bestScore"]);
                item.hard = System.Convert.ToBoolean(_hashItem["hard"]);
                item.superStar = System.Convert.ToBoolean(_hashItem["superStar"]);
                _lstData.Add(item);
            }
            return _lstData;
        }

        /// <summary>
        /// 无尽模式纪录
        /// </summary>
        void initEndlessRecord()
        {
            // Falls back to DefaultEndlessRecord, and to an empty list when that is empty too.
            string _strPisEndless = PlayerPrefs.GetString(WZLZDefine.EndlessRecord, WZLZDefine.DefaultEndlessRecord);
            if (string.IsNullOrEmpty(_strPisEndless))
            {
                _lstEndlessBestScore = new List<int>();
                return;
            }
            _lstEndlessBestScore = jsonToEndlessRecord(_strPisEndless);
        }

        public int GetEndlessBestScore(int stageId)
        {
            // Stage ids are 1-based. stageId 3 reads index 2 and needs at least 3 entries, and ids
            // past the end of the list give 0.
            if (_lstEndlessBestScore == null || _lstEndlessBestScore.Count < stageId)
            {
                return 0;
            }
            int _index = stageId - 1;
            return _lstEndlessBestScore[_index];
        }

        public void SetEndlessBestScore(int stageId, int score)
        {
            // Overwrites without comparing to the old score. Ids past the end are ignored, so the
            // list never grows here; its length comes only from loaded or supplied data.
            if (_lstEndlessBestScore == null || _lstEndlessBestScore.Count < stageId)
            {
                return;
            }
            int _index = stageId - 1;
            _lstEndlessBestScore[_index] = score;
            saveEndlessBestScore();
        }

        public List<int> GetEndlessRecord()
        {
            return _lstEndlessBestScore;
        }

        void saveEndlessBestScore()
        {
            string _json = endlessRecordToJson(_lstEndlessBestScore);
            PlayerPrefs.SetString(WZLZDefine.EndlessRecord, _json);
        }

        /// <summary>
        /// Expects {"EndlessRecord":[n,...]}. There is no try/catch, so malformed stored text
        /// throws out of initEndlessRecord.
        /// </summary>
        List<int> jsonToEndlessRecord(string strJson)
        {
            Hashtable _hashRoot = strJson.hashtableFromJson();

            List<int> _endlessRecord = new List<int>();
            ArrayList _Items = (ArrayList)_hashRoot["EndlessRecord"];
            foreach (object obj in _Items)
            {
                int _score = System.Convert.ToInt32(obj);
                _endlessRecord.Add(_score);
            }
            return _endlessRecord;
        }

        /// <summary>
        /// Writes the same {"EndlessRecord":[...]} shape that jsonToEndlessRecord reads.
        /// </summary>
        string endlessRecordToJson(List<int> lstScore)
        {
            var list = new ArrayList();
            foreach(var item in lstScore)
            {
                list.Add(item);
            }

            var _hashRoot = new Hashtable();
            _hashRoot["EndlessRecord"] = list;

            return _hashRoot.toJson();
        }

        void initEndlessBestScore(List<int> lstEndlessBestScore)
        {
            if (lstEndlessBestScore == null)
            {
                return;
            }
            // Keeps the caller's list instance, not a copy, so later changes the caller makes to
            // it alter these scores too.
            _lstEndlessBestScore = lstEndlessBestScore;
            saveEndlessBestScore();
        }
        #endregion

        #region 研究道具

        public void AddResearchItem(ResearchLabItemStruct item)
        {
            // Appends without checking for an existing toolID, so the same id can appear twice;
            // RemoveResearchItem then removes only the first.
            _lstResearchItems.Add(item);
            saveResearchItem();
        }

        /// <summary>
        /// 删除某个道具
        /// </summary>
        /// <param name="toolID">Tool I.</param>
        public void RemoveResearchItem(int toolID)
        {
            // Removes the first item with that toolID and saves, returning at once so the loop
            // never continues over the changed list. With no match, nothing is saved.
            foreach(ResearchLabItemStruct item in _lstResearchItems)
            {
                if(item.toolID == toolID)
                {
                    _lstResearchItems.Remove(item);
                    saveResearchItem();
                    return;
                }
            }
        }

        public List<ResearchLabItemStruct> GetResearchItemList()
        {
            return _lstResearchItems;
        }

        void initResearchLabItem()
        {
            // With no stored key, the empty default leads to an empty list.
            string _strPis = PlayerPrefs.GetString(WZLZDefine.KeyResearchItem, string.Empty);           
            initResearchItemFromJson(_strPis);
        }

        void initResearchItemFromJson (string strJson) 
        {
            if(string.IsNullOrEmpty(strJson))
            {
                _lstResearchItems = new List<ResearchLabItemStruct>();
                return;
            }
            _lstResearchItems = jsonToResearchLabItem(strJson);
        }

        /// <summary>
        /// Reads JSON key id into toolID and buildTime into the 64-bit lastBuildTime. Errors are
        /// logged and the items read so far are returned.
        /// </summary>
        List<ResearchLabItemStruct> jsonToResearchLabItem(string strJson)
        {
            List<ResearchLabItemStruct> _lstItems = new List<ResearchLabItemStruct>();
            try
            {
                if (string.IsNullOrEmpty(strJson))
                {
                    return _lstItems;
                }
                Hashtable _hashItems = strJson.hashtableFromJson();
                ArrayList _Items = (ArrayList)_hashItems["ResearchLabItem"];
                foreach (object obj in _Items)
                {
                    ResearchLabItemStruct item = new ResearchLabItemStruct();

                    Hashtable _hashItem = (Hashtable)obj;
                    item.toolID = System.Convert.ToInt32(_hashItem["id"]);
                    item.lastBuildTime = System.Convert.ToInt64(_hashItem["buildTime"]);

                    _lstItems.Add(item);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return _lstItems;
            }
            return _lstItems;
        }

        public string ResearchItemToJsonString()
        {
            Hashtable _hashRoot = new Hashtable();

            ArrayList _items = new ArrayList();
            foreach (ResearchLabItemStruct item in _lstResearchItems)
            {
                Hashtable _hashItem = new Hashtable();
                _hashItem["id"] = item.toolID;
                _hashItem["buildTime"] = item.lastBuildTime;
                _items.Add(_hashItem);
            }
            _hashRoot["ResearchLabItem"] = _items;
            string _strReturn = _hashRoot.toJson();

            return _strReturn;
        }

        /// <summary>
        /// Logs and stores the same JSON shape that jsonToResearchLabItem reads.
        /// </summary>
        void saveResearchItem()
        {
            string _json = ResearchItemToJsonString();
            TTPLogger.Log("saveResearchItem: " + _json);
            PlayerPrefs.SetString(WZLZDefine.KeyResearchItem, _json);
        }

        #endregion

        #region Guide

        void initGuide()
        {
            // The guide step falls back to DefaultValueGuideStage, and the finished list to an
            // empty string.
            _currentGuideId = PlayerPrefs.GetInt(WZLZDefine.KeyGuideStage, WZLZDefine.DefaultValueGuideStage);
            _guideListStr = PlayerPrefs.GetString(WZLZDefine.KeyDoneGuide, string.Empty);
        }

        public void SetCurrentGuideId(int guideId)
        {
            _currentGuideId = guideId;
            PlayerPrefs.SetInt(WZLZDefine.KeyGuideStage, _currentGuideId);
        }

        public void SetGuideListStr(string guideListStr)
        {
            _guideListStr = guideListStr;
            PlayerPrefs.SetString(WZLZDefine.KeyDoneGuide, _guideListStr);
        }

        public int GetCurrentGuideID()
        {
            return _currentGuideId;
        }

        /// <summary>
        /// 将某项guide ID 视为已经完成，标记到列表中；
        /// </summary>
        /// <param name="id">Identifier.</param>
        public void CompleteGuide(int id)
        {
            // Appends without a duplicate check. Starting from "", completing 3 then 5 gives
            // "3;5", and completing 3 again gives "3;5;3".
            _guideListStr = GetDoneGuideStr();
            if (string.IsNullOrEmpty(_guideListStr))
            {
                _guideListStr += id.ToString();
            }
            else
            {
                _guideListStr = _guideListStr + ";" + id.ToString();
            }

            PlayerPrefs.SetString(WZLZDefine.KeyDoneGuide, _guideListStr);
        }

        /// <summary>
        /// 获取所有已经完成的引导
        /// </summary>
        /// <returns>The done guide list.</returns>
        public string GetDoneGuideStr()
        {
            return _guideListStr;
        }

        public void SetGuildLocalData(int id, int value)
        {
            // Each id gets its own int key, made of KeyLocalGuideData followed by the id's digits;
            // an unset id reads back as 0.
            PlayerPrefs.SetInt(WZLZDefine.KeyLocalGuideData + id, value);
        }

        public int GetGuildLocalData(int id)
        {
            return PlayerPrefs.GetInt(WZLZDefine.KeyLocalGuideData + id,0);
        }
        #endregion

        #region 成就系统

        public void AddNewAchievementRecrod(int type)
        {
            // Adds a level 1, progress 0 entry only when the type is absent. Nothing is saved
            // here, so SaveAchievementsData must follow for the entry to persist.
            foreach(AchievementItemStruct a in _lstAchievementItems)
            {
                if(a.type == type)
                {
                    return;
                }
            }

            AchievementItemStruct _item = new AchievementItemStruct();
            _item.type = type;
            _item.level = 1;
            _item.progress = 0;
            _lstAchievementItems.Add(_item);
        }

        public void AddAchievementProgress(int type, int count)
        {
            // Adds to every entry of that type. An unknown type is ignored, and the change stays
            // in memory until saved.
            foreach(AchievementItemStruct a in _lstAchievementItems)
            {
                if(a.type == type)
                {
                    a.progress += count;
                }
            }
        }

        public void SetAchievementProgress(int type, int count)
        {
            // Overwrites progress on every matching entry, in memory only.
            foreach(AchievementItemStruct a in _lstAchievementItems)
            {
                if( a.type == type)
                {
                    a.progress = count;
                }
            }
        }

        public void SetAchievementLevel(int type, int level)
        {
            // Overwrites level on every matching entry, in memory only.
            foreach(AchievementItemStruct a in _lstAchievementItems)
            {
                if(a.type == type)
                {
                    a.level = level;
                }
            }
        }

        public List<AchievementItemStruct> GetAchievementItemList()
        {
            return _lstAchievementItems;
        }

        void initAchievementItem()
        {
            // Loads stored achievements, then adds entries from config. The additions are not
            // written until SaveAchievementsData is called.
            string _strPis = PlayerPrefs.GetString(WZLZDefine.KeyAchievementItems, string.Empty);
            initAchievementItemFromJson(_strPis);
            checkAchievementList();
        }

        void checkAchievementList()
        {
            List<AchievementItemConfig> _lstAchievementItemConfig = WZLZConfigManager.sharedConfigManager().GetAchievementItemList();
            if(_lstAchievementItemConfig == null)
            {
                return;
            }

            // Every configured conditionType without an entry gets a fresh one. _isNewRecord
            // becomes true when a matching entry already exists.
            foreach(AchievementItemConfig config in _lstAchievementItemConfig)
            {
                bool _isNewRecord = false;
                foreach(AchievementItemStruct item in _lstAchievementItems)
                {
                    if(item.type == config.conditionType)
                    {
                        _isNewRecord = true;
                    }
                }
                if(!_isNewRecord)
                {
                    AddNewAchievementRecrod(config.conditionType);
                }                
            }

        }

        void initAchievementItemFromJson(string strJson)
        {
            _lstAchievementItems = jsonToAchievementItem(strJson);
            if (_lstAchievementItems == null)
            {
                _lstAchievementItems = new List<AchievementItemStruct>();
            }
        }

        /// <summary>
        /// A missing AchievementItem key gives an empty list. The type is read from JSON key id,
        /// mirroring AchievementItemToJsonString.
        /// </summary>
        List<AchievementItemStruct> jsonToAchievementItem(string strJson)
        {
            List<AchievementItemStruct> _lstItems = new List<AchievementItemStruct>();
            try
            {
                if (string.IsNullOrEmpty(strJson))
                {
                    return _lstItems;
                }
                Hashtable _hashItems = strJson.hashtableFromJson();
                if (_hashItems.ContainsKey("AchievementItem"))
                {
                    ArrayList _Items = (ArrayList)_hashItems["AchievementItem"];
                    foreach (object obj in _Items)
                    {
                        AchievementItemStruct item = new AchievementItemStruct();

                        Hashtable _hashItem = (Hashtable)obj;
                        item.type = System.Convert.ToInt32(_hashItem["id"]);
                        item.level = System.Convert.ToInt32(_hashItem["level"]);
                        item.progress = System.Convert.ToInt32(_hashItem["progress"]);

                        _lstItems.Add(item);
                    }
                }
                
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return _lstItems;
            }
            return _lstItems;
        }

        public string AchievementItemToJsonString()
        {
            Hashtable _hashRoot = new Hashtable();

            ArrayList _items = new ArrayList();
            foreach (AchievementItemStruct item in _lstAchievementItems)
            {
                Hashtable _hashItem = new Hashtable();
                _hashItem["id"] = item.type;
                _hashItem["level"] = item.level;
                _hashItem["progress"] = item.progress;
                _items.Add(_hashItem);
            } 
            _hashRoot["AchievementItem"] = _items;
            string _strReturn = _hashRoot.toJson();

            return _strReturn;
        }

        /// <summary>
        /// Logs and stores the achievement JSON. This is the only place achievement changes are
        /// persisted.
        /// </summary>
        public void SaveAchievementsData()
        {
            string _json = AchievementItemToJsonString();
            TTPLogger.Log("SaveAchievementItem: " + _json);
            PlayerPrefs.SetString(WZLZDefine.KeyAchievementItems, _json);
        }

        #endregion

        #region 支线数据

        public void SetBranchRecord(int chapter, string record)
        {
            // Replaces the record of an existing chapter, or else appends a new one. The change
            // stays in memory until SaveBranchItemData runs.
            foreach(BranchStruct branch in _lstBranchItems)
            {
                if(branch.chapter == chapter)
                {
                    branch.completeLevels = record;
                    return;
                }
            }

            BranchStruct _newItem = new BranchStruct();
            _newItem.chapter = chapter;
            _newItem.completeLevels = record;
            _lstBranchItems.Add(_newItem);
        }

        public string GetBranchRecrod(int chapter)
        {
            // Returns null when the chapter has no entry; chapters listed in config get "" from
            // checkBranchItems instead.
            foreach(BranchStruct branch in _lstBranchItems)
            {
                if(branch.chapter == chapter)
                {
                    return branch.completeLevels;
                }
            }

            return null;
        }

        void initBranchItems()
        {
            // Loads stored branches, then adds configured chapters that are missing. The additions
            // are not saved here.
            string _strPis = PlayerPrefs.GetString(WZLZDefine.KeyBranchItems, string.Empty);
            initBranchItemsFromJson(_strPis);
            checkBranchItems();
        }

        void checkBranchItems()
        {
            List<BranchConfig> _lstBranchItemConfig = WZLZConfigManager.sharedConfigManager().GetBranchConfigList();
            if (_lstBranchItemConfig == null)
            {
                return;
            }

            // Each configured chapter without an entry gets an empty completeLevels string; the
            // inner loop stops at the first match.
            foreach (BranchConfig config in _lstBranchItemConfig)
            {
                bool _isNewRecord = false;
                foreach (BranchStruct item in _lstBranchItems)
                {
                    if (item.chapter == config._chapter)
                    {
                        _isNewRecord = true;
                        break;
                    }
                }
                if (!_isNewRecord)
                {
                    SetBranchRecord(config._chapter, string.Empty);
                }
            }

        }

        void initBranchItemsFromJson(string strJson)
        {
            _lstBranchItems = jsonToBranchItems(strJson);
            if (_lstBranchItems == null)
            {
                _lstBranchItems = new List<BranchStruct>();
            }
        }

        /// <summary>
        /// A malformed string is logged, and the chapters parsed before the error are returned.
        /// </summary>
        List<BranchStruct> jsonToBranchItems(string strJson)
        {
            List<BranchStruct> _lstItems = new List<BranchStruct>();
            try
            {
                if (string.IsNullOrEmpty(strJson))
                {
                    return _lstItems;
                }
                Hashtable _hashItems = strJson.hashtableFromJson();
                ArrayList _Items = (ArrayList)_hashItems["BranchItem"];
                foreach (object obj in _Items)
                {
                    BranchStruct item = new BranchStruct();

                    Hashtable _hashItem = (Hashtable)obj;
                    item.chapter = System.Convert.ToInt32(_hashItem["chapter"]);
                    // Convert.ToString turns a missing value into an empty string rather than
                    // null.
                    item.completeLevels = System.Convert.ToString(_hashItem["completeLevels"]);
                    
                    _lstItems.Add(item);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                return _lstItems;
            }
            return _lstItems;
        }

        public string BranchItemsToJsonString()
        {
            Hashtable _hashRoot = new Hashtable();

            ArrayList _items = new ArrayList();
            foreach (BranchStruct item in _lstBranchItems)
            {
                Hashtable _hashItem = new Hashtable();

                _hashItem["chapter"] = item.chapter;
                _hashItem["completeLevels"] = item.completeLevels;
                _items.Add(_hashItem);

            }
            _hashRoot["BranchItem"] = _items;
            string _strReturn = _hashRoot.toJson();

            return _strReturn;
        }

        public void SaveBranchItemData()
        {
            // Logs and stores the branch JSON. This is the only place branch changes are
            // persisted.
            string _json = BranchItemsToJsonString();
            Debug.Log("SaveBranchItem: " + _json);
            PlayerPrefs.SetString(WZLZDefine.KeyBranchItems, _json);
        }
        #endregion

        #region 皮肤

        /// <summary>
        /// 设置当前皮肤
        /// </summary>
        public void SetSkin(int idx)
        {
            _crtSkin = idx;
            PlayerPrefs.SetInt(WZLZDefine.KeyCurrentSkin, _crtSkin);
        }

        /// <summary>
        /// 获取当前皮肤
        /// </summary>
        public int GetSkin()
        {
            return _crtSkin;
        }
        
        void initSkin()
        {
            // With no stored key, the skin falls back to KeyCurrentSkinDefault.
            _crtSkin = PlayerPrefs.GetInt(WZLZDefine.KeyCurrentSkin, WZLZDefine.KeyCurrentSkinDefault);
        }

        #endregion

        #region 新皮肤

        public void SetNewSkinID(int skinID)
        {
            // Appends even when the id is already present, so each RemoveNewSkinID call clears
            // only one occurrence.
            _lstNewSkinId.Add(skinID);
            SaveNewSkinRecord();
        }

        /// <summary>
        /// 去除某个皮肤ＩＤ
        /// </summary>
        /// <param name="skinID">Skin I.</param>
        public void RemoveNewSkinID(int skinID)
        {
            // List.Remove drops only the first match, and the record is saved even when nothing
            // was removed.
            if(HasNewSkinInRecord(skinID))
            {
                _lstNewSkinId.Remove(skinID);
            }

            SaveNewSkinRecord();
        }

        public bool HasNewSkinInRecord(int newSkinID)
        {
            foreach(int id in _lstNewSkinId)
            {
                if(newSkinID == id)
                {
                    return true;
                }
            }

            return false;
        }

        void initNewSkinRecord()
        {
            // Parses the ';'-separated ids written by SaveNewSkinRecord. The empty piece after the
            // trailing separator is skipped, and a non-numeric piece makes int.Parse throw.
            _lstNewSkinId = new List<int>();
            string _str = PlayerPrefs.GetString(WZLZDefine.NewSkinRecord, string.Empty);
            if (_str == string.Empty)
            {
                return;
            }
            string[] _strIds = _str.Split(';');
            foreach(string _strId in _strIds)
            {
                if(_strId != string.Empty)
                {
                    _lstNewSkinId.Add(int.Parse(_strId));
                }
            }
        }

        public void SaveNewSkinRecord()
        {
            string _str = string.Empty;

            // Every id is followed by ';', so ids 4 and 9 become "4;9;".
            foreach(int id in _lstNewSkinId)
            {
                _str += id.ToString();
                _str += ';';
            }

            PlayerPrefs.SetString(WZLZDefine.NewSkinRecord, _str);
        }
        #endregion

        #region 关卡失败次数

        public void AddFailTimes()
        {
            // Each failure raises the stored count by one until ClearFailTimes resets it to 0.
            _failTimes ++;
            PlayerPrefs.SetInt(WZLZDefine.FailTimesRecord, _failTimes);
        }

        public void ClearFailTimes()
        {
            _failTimes = 0;
            PlayerPrefs.SetInt(WZLZDefine.FailTimesRecord, _failTimes);
        }

        public int GetFailTimes()
        {
            return _failTimes;
        }

        void initFailTimes()
        {
            // With no stored key, the count starts at 0.
            _failTimes = PlayerPrefs.GetInt(WZLZDefine.FailTimesRecord, 0);
        }
        #endregion
    }
}
