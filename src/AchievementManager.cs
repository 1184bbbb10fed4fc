/*
 * Tracks achievement progress and raises a notification when a target is crossed. Progress and
 * level for each achievement type live in WZLZDataManager's list, while the targets and rewards
 * for each type and level come from WZLZConfigManager as AchievementItemConfig rows. Gameplay
 * hooks for clear results, stage completion and resource spending feed into AddAchievementProgress
 * or SetAchievementProgress. These compare the stored value with the new one before writing it,
 * show an inform dialog on a crossing, and then re-evaluate the claimable flag through the
 * callback set by SetSignChangeCb. The manager is a lazily created singleton, and its first use
 * needs the UI root panel present in the scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NorvaLin;
using NorvaLinExample;
using WuZiLianZhu;

/// <summary>
/// One row of the achievement table: the target for one achievement type at one level, plus up to
/// two rewards. A reward with id 0 or a count of 0 or less is dropped when the row's rewards are
/// built.
/// </summary>
public class AchievementItemConfig
{
    public int id;                          // 数据库ID
    public int titleID;                     // 标题,本地化
    public int describeID;                  // 描述,本地化
    public int conditionType;               // 成就类型,对应AchievementID
    public int conditionLevel;              // 成就等级
    public int conditionCount;              // 需求数量
    public string atlasName;                // 图标图集格式
    public string conditionIcon;            // 成就完成条件图标
    public float iconScale;                 //成就完成条件图标缩放
    public int rewardID1;                   // 奖励1ID
    public int rewardCount1;                // 奖励1数量
    public int rewardID2;                   // 奖励2ID
    public int rewardCount2;                // 奖励2数量
}

/// <summary>
/// Player state for one achievement type, with its current level and accumulated progress, as held
/// by the data manager.
/// </summary>
public class AchievementItemStruct
{
    public int type;
    public int level;
    public int progress;
}

public class AchievementManager
{
    /// <summary>
    /// Set by Instance on first use.
    /// </summary>
    public static AchievementManager mInst = null;

    private WZLZDataManager _gdMng = null;
    private WZLZConfigManager _cMng = null;

    private DialogGameHelp _dialogGameHelpCom = null;
    private GameObject _dialogParent = null;

    private NorvaLin.NORDETIATools.commonCallbackBool _onSignChange = null;

    public static AchievementManager Instance()
    {
        // Creates and initializes the manager on the first call; later calls return the same
        // object.
        if(mInst == null)
        {
            mInst = new AchievementManager();
            mInst.Init();
        }
        return mInst;
    }

    public void Init()
    {
        _gdMng = WZLZDataManager.Instance();
        // Finds the panel that inform dialogs are parented to. GameObject.Find returns null when
        // the path is missing, so the scene must already contain it when the manager is first
        // created.
        _dialogParent = GameObject.Find("UI Root (2D)/Camera/Anchor/Panel").gameObject;
    }

    public void AddAchievementProgress(int type, int addCount)
    {
        // Types without an entry in the player's list are ignored, and so are types with no stored
        // level.
        if( !CheckTypeInConfig(type)) {
            return;
        }

        int level = GetAchievementLevel(type);
        if(level == -1) {
            return;
        }

        // Levels beyond AchievementMax mark a finished chain, so no notification is raised, but
        // progress still accumulates below.
        if(level <= WZLZDefine.AchievementMax) {
            int progress = GetAchievementProgress(type);
            int newProgress = progress + addCount;
            // The check runs before the data manager stores the sum, because it compares the old
            // stored progress with the new value. E.g. with target 100 and stored 95, adding 10
            // crosses and notifies; the next add starts from 105 and does not notify.
            if(checkAchievementComplete(type, level, newProgress))
            {
                showAchievementInform(type, level);
            }
        }

        _gdMng.AddAchievementProgress(type, addCount);

        // Refreshes the claimable flag after every change.
        CheckSignChange();
    }

    public void SetAchievementProgress(int type, int count)
    {
        if( !CheckTypeInConfig(type)) {
            return;
        }

        int level = GetAchievementLevel(type);
        if(level == -1) {
            return;
        }

        if(level <= WZLZDefine.AchievementMax) {
            // Same crossing test as the additive path, but with the absolute count: with target 20
            // and stored 18, setting 20 notifies once.
            if(checkAchievementComplete(type, level, count)) {
                showAchievementInform(type, level);
            }
        }
        // The data manager stores the count as an absolute value rather than adding it, which
        // suits totals recomputed elsewhere.
        _gdMng.SetAchievementProgress(type, count);

        CheckSignChange();
    }

    public int GetAchievementProgress(int type)
    {
        List<AchievementItemStruct> lst = _gdMng.GetAchievementItemList();

        foreach(var item in lst) {
            if(item.type == type) {
                return item.progress;
            }
        }

        // -1 means the type has no entry in the player's list.
        return -1;
    }

    public void SetAchievementLevel(int type, int stage)
    {
        _gdMng.SetAchievementLevel(type, stage);
        // The new level is written and then persisted through SaveAchievementsData.
        _gdMng.SaveAchievementsData();
    }

    public int GetAchievementLevel(int type)
    {
        List<AchievementItemStruct> lst = _gdMng.GetAchievementItemList();

        foreach(var item in lst) {
            if(item.type == type) {
                return item.level;
            }
        }

        return -1;
    }

    public AchievementItemConfig GetAchievementItemConfig(int type, int level)
    {
        List<AchievementItemConfig> lst = WZLZConfigManager.sharedConfigManager().GetAchievementItemList();
        foreach(AchievementItemConfig item in lst)
        {
            // The first row matching both type and level wins; null means no row exists, e.g. for
            // a level past the last configured one.
            if(item.conditionType == type && item.conditionLevel == level) {
                return item;
            }
        }

        return null;
    }

    public List<AchievementItemStruct> GerAchievementList()
    {
        List<AchievementItemStruct> lst = _gdMng.GetAchievementItemList();
        return _gdMng.GetAchievementItemList();
    }

    private bool checkAchievementComplete(int type, int level, int newProgress)
    {
        AchievementItemConfig config = GetAchievementItemConfig(type, level);
        if(config == null) {
            TTPLogger.LogWarning("Can not find Acievement Cofing: type = " + type + " | lervel = " + level);
            return false;
        } 

        int count = config.conditionCount;
        int progress = GetAchievementProgress(type);
        // True only on the step from below the target to at or above it, so calls made after
        // stored progress has reached the target return false.
        if(progress < count && newProgress >= count) {
            return true;
        }

        return false;
    }

    public void CheckElementInClearResult(ClearResult cr, bool isSkillClear)
    {
        ClearResult crFirst = cr;
        // 炸弹清除算 下一轮，由于 累计 炸弹 在成就中算一次
        int roundBallCount = 0;
        // Follows the chain of bomb-triggered clear results; each link adds its own counts and
        // adds its balls to the round total.
        while(crFirst != null) {
            addProgressInClearResult(crFirst);
            roundBallCount += crFirst.lstBall.Count;
            if(crFirst.bombClearResult != null)
            {
                crFirst = crFirst.bombClearResult;
            }
            else
            {
                break;
            }
        }
        // 单轮清除数量的成就，当前技能清除不统计计入
        if( !isSkillClear) {
            // The ball count summed across all chained links is what the single-round record is
            // compared against.
            checkMaxClearBallInRound(roundBallCount);
        }
    }

    private void addProgressInClearResult(ClearResult cr)
    {
        // Each category adds the number of cleared items of its kind. Categories that filter a
        // shared list may add zero: ink bottles and boxes from special tiles, moss and cloud from
        // covered tiles, caterpillars and fly bugs from dead living tiles.
        if(cr != null)
        {
            // Ball
            if(cr.lstBall.Count > 0)
            {
                AddAchievementProgress((int)AchievementID.Ball, cr.lstBall.Count);
            }

            // Jelly
            if(cr.lstJelly.Count > 0)
            {
                AddAchievementProgress((int)AchievementID.Jelly, cr.lstJelly.Count);
            }

            // Wall
            if(cr.lstWallTile.Count > 0)
            {
                AddAchievementProgress((int)AchievementID.Wall, cr.lstWallTile.Count);
            }

            // Inkbottle
            if(cr.lstSpecialTile.Count > 0)
            {
                int inkbottleCount = 0;
                foreach(SpecialTile st in cr.lstSpecialTile)
                {
                    if(st.IsInkBottle()) {
                        inkbottleCount++;
                    }
                }
                AddAchievementProgress((int)AchievementID.Inkbottle, inkbottleCount);
            }

            // Moss 苔藓
            if(cr.lstCoveredTile.Count > 0)
            {
                int mossCount = 0;
                foreach( var ct in cr.lstCoveredTile) {
                    if(ct.GetTileType() == CoveredTileType.Moss) {
                        mossCount++;
                    }
                }

                AddAchievementProgress((int)AchievementID.Moss, mossCount);
            }

            // SnowGlobe 雪球
            if(cr.lstCoveredTile.Count > 0)
            {
                int snowCount = 0;
                foreach(CoveredTile ct in cr.lstCoveredTile) {
                    if(ct.GetTileType() == CoveredTileType.Cloud) {
                        snowCount++;
                    }
                }
                AddAchievementProgress((int)AchievementID.SnowGlobe, snowCount);
            }

            // Box
            if(cr.lstSpecialTile.Count > 0)
            {
                int boxCount = 0;
                foreach( SpecialTile st in cr.lstSpecialTile)
                {
                    if( st.IsBox()) {
                        boxCount++;
                    }
                }
                AddAchievementProgress((int)AchievementID.Box, boxCount);
            }

            // BOMB
            if (cr.bombClearResult != null)
            {
                // A link that triggered a further bomb clear counts as one bomb, however much it
                // cleared.
                AddAchievementProgress((int)AchievementID.Bomb, 1);
            }

            // Caterpillar 青虫
            if(cr.lstDeadLivingTile.Count > 0)
            {
                int bubbleCount = 0;
                foreach(LivingTile lt in cr.lstDeadLivingTile)
                {
                    if(lt.IsCaterpillar()) {
                        bubbleCount++;
                    }
                }
                AddAchievementProgress((int)AchievementID.Caterpillar, bubbleCount);
            }            

            // FlyBug
            if(cr.lstDeadLivingTile.Count > 0) {
                int flyBugCount = 0;
                foreach(LivingTile lt in cr.lstDeadLivingTile)
                {
                    if(lt.IsFlyBug()) {
                        flyBugCount++;
                    }
                }
                AddAchievementProgress((int)AchievementID.FlyBug, flyBugCount);
            }
        }
    }

    public void CheckComboRecord(int combo)
    {
    }

    /// <summary>
    /// 检查单轮清除宝石数量成就 
    /// </summary>
    /// <param name="count">Count.</param>
    private void checkMaxClearBallInRound(int count)
    {
        // The stored progress for this type holds the best single-round count, so only the
        // difference is added. E.g. a best of 12 and a round of 15 adds 3 and leaves 15; a round
        // of 10 changes nothing.
        int currentProgress = GetAchievementProgress((int)AchievementID.MaxClearInRound);
        if(count > currentProgress) {
            AddAchievementProgress((int)AchievementID.MaxClearInRound, count - currentProgress);
        }
    }

    public void CheckStageProgress(WZLZStageDifficulty difficulty, bool isFirstThough)
    {
        // Only first completions update these records. Each difficulty sets its achievement to the
        // player's current total for that difficulty rather than adding to it.
        if( !isFirstThough) {
            return;
        }

        if(difficulty == WZLZStageDifficulty.Normal)
        {
            int starCount = WZLZDataManager.Instance().GetStarCount();
            SetAchievementProgress((int)AchievementID.Star, starCount);
        }

        if(difficulty == WZLZStageDifficulty.Hard)
        {
            int rbCount = WZLZDataManager.Instance().GetRainbowCount();
            SetAchievementProgress((int)AchievementID.Rainbow, rbCount);
        }

        if(difficulty == WZLZStageDifficulty.SuperStar)
        {
            int swCount = WZLZDataManager.Instance().GetWingCount();
            SetAchievementProgress((int)AchievementID.PlanForWin, swCount);
        }
    }

    // 应放在Gold功能统一的地方
    public void AddGoldProgress(int newGold)
    {
        // These three spending hooks check the type first and save achievement data after adding.
        if(AchievementManager.Instance().CheckTypeInConfig((int)AchievementID.Gold)) {
            AddAchievementProgress((int)AchievementID.Gold, newGold );
            WZLZDataManager.Instance().SaveAchievementsData();
        }
    }
    
    public void AddCostGemProgress(int count)
    {
        if(AchievementManager.Instance().CheckTypeInConfig((int)AchievementID.CostGem)) {
            AddAchievementProgress((int)AchievementID.CostGem, count);
            WZLZDataManager.Instance().SaveAchievementsData();
        }
    }
    
    public void AddCostStaminaProgress(int count)
    {
        if(AchievementManager.Instance().CheckTypeInConfig((int)AchievementID.CostStamina)) {
            AddAchievementProgress((int)AchievementID.CostStamina, count);
            WZLZDataManager.Instance().SaveAchievementsData();
        }
    }
    
    public void AddBuildToolsProgress(int count = 1)
    {
        // The build, tool-cost and skill hooks rely on the type check inside
        // AddAchievementProgress.
        AddAchievementProgress((int)AchievementID.BuildTools, count);
    }

    public void AddCostToolsProgress(int count)
    {
        AddAchievementProgress((int)AchievementID.CostTools, count);
    }

    // 应放在UseSkill功能统一的地方
    public void AddCostSkillProgress(int count = 1)
    {
        AddAchievementProgress((int)AchievementID.Skill, count);
    }



    private void showAchievementInform (int type, int level)
    {
        AchievementItemConfig config = GetAchievementItemConfig(type, level);
        if(config == null) {
            return;
        }

        // The inform dialog is created under the panel found in Init and is shown with the config
        // of the level just reached.
        GameObject informObj = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAchievemenInform(_dialogParent);
        DialogAchievemenInform informCom = informObj.GetComponent<DialogAchievemenInform>();

        string tipStr = LocalTextManager.SharedTextManager().GetText(config.describeID, config.conditionCount.ToString());        
        informCom.Show(config, null, null, false);
    }

    public void SetSignChangeCb(NorvaLin.NORDETIATools.commonCallbackBool cb)
    {
        _onSignChange = cb;
    }

    public void CheckSignChange()
    {
        // Reports true at the first achievement whose current-level target is met, and false if
        // none is; finished chains are skipped.
        List<AchievementItemStruct> lst = GerAchievementList();

        foreach(AchievementItemStruct aie in lst)
        {
            bool isAllComplete = (aie.level > WZLZDefine.AchievementMax);
            if( isAllComplete) {
                continue;
            }

            //这里需要做范围限制, 因为成就等级可以随意在代码里修改，
            int level = Mathf.Clamp(aie.level, 0, WZLZDefine.AchievementMax);

            AchievementItemConfig config = GetAchievementItemConfig(aie.type, level);
            if( config == null)
            {
                continue;
            }

            int conditionCount = config.conditionCount;
            int progress = GetAchievementProgress(aie.type);
            if(progress >=  conditionCount) {
                if(_onSignChange != null) {
                    _onSignChange(true);
                }
                return;
            }
        }

        if(_onSignChange != null) {
            _onSignChange(false);
        }
    }

    // 由配置决定，上下限随意修改
    public bool CheckTypeInConfig(int type)
    {
        // Returns true when the player's achievement list has an entry for the type; the config
        // table is not read here.
        List<AchievementItemStruct> lst = GerAchievementList();

        foreach(AchievementItemStruct item in lst) {
            
            if(type == item.type) {
                return true;
            }
        }

        return false;
    }
}
