/*
 * Turns inventory items into effects and rewards. UseItem looks up the selected item's config and
 * dispatches on its effect type: skin items switch the board skin, and the other handled types
 * grant the item's configured rewards through addAllRewards and then remove the used item from the
 * player's stock. AddReward sends gold, gem and stamina to their own WZLZDataManager counters and
 * every other id into the item list. addAllRewards reads the config's ';'-separated id and count
 * strings; when a random count is set, it picks that many distinct positions with GetRandNumList.
 * The skin queries combine item configs with BoardSkinManager state.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaLin;
using WuZiLianZhu;
using NorvaLin.CalreRex;

public class GameItemManager
{
    #region singleton
    /// <summary>
    /// Backing field for SharedGameItemManager; it is created on the first call and reused after
    /// that.
    /// </summary>
    public static GameItemManager mInst = null;
    public static GameItemManager SharedGameItemManager()
    {
        if (mInst == null)
        {
            mInst = new GameItemManager();
        }
        return mInst;
    }
    #endregion
    
    /// <summary>
    /// Credits an item config's rewards at once through AddReward and also returns the same entries
    /// as a list for display. The list describes rewards that have already been credited, so
    /// passing it to AddReward(List) again would credit them twice.
    /// </summary>
    private List<WZLZRewardItemData> addAllRewards(WZLZGameItem itemCfg)
    {
        List<WZLZRewardItemData> lstRewards = new List<WZLZRewardItemData>();

        // Ids and counts pair up by position. With ids "3;5;7" and counts "10;20" the pairs are
        // (3,10) and (5,20), and id 7 is dropped because the loop stops when the counts run out. A
        // piece that is not a number makes int.Parse throw.
        string[] rewardIds = itemCfg._rewardID.Split(';');
        string[] rewardCounts = itemCfg._rewardCount.Split(';');

        // A random count of zero means every pair is granted, in order.
        if (itemCfg._rewardRandCount == 0)
        {
            for (int i = 0; i < rewardIds.Length; ++i)
            {
                if (rewardCounts.Length <= i)
                {
                    break;
                }
                int type = int.Parse(rewardIds[i]);
                int count = int.Parse(rewardCounts[i]);

                AddReward(type, count);

                WZLZRewardItemData data = new WZLZRewardItemData();
                data._type = (WZLZGameItemType)type;
                data._count = count;
                lstRewards.Add(data);
            }
        }
        else //从n个物品中随机选几个。部分宝箱物品的效果可能是从n个物品中随机抽取m个
        {
            // Caps m at the number of counts so the draw asks for no more positions than have
            // counts; the error log marks the config row as out of range.
            int randCount = itemCfg._rewardRandCount;
            if (rewardCounts.Length < randCount)
            {
                randCount = rewardCounts.Length;
                Debug.LogError("Item CSV: RandCount out of range");
            }
            //从n个里面生成隔乱序后的m个
            List<int> randList = GetRandNumList(rewardIds.Length - 1, randCount);

            // randList holds distinct positions in 0..rewardIds.Length-1; for example, ids "3;5;7"
            // with m = 2 could give [2, 0]. Positions past the end of the counts array are
            // skipped, so fewer than m rewards can be granted.
            for (int j = 0; j < rewardIds.Length && j < randList.Count; ++j)
            {
                int idx = randList[j];
                if (rewardCounts.Length <= idx)
                {
                    continue;
                }
                int type = int.Parse(rewardIds[idx]);
                int count = int.Parse(rewardCounts[idx]);

                AddReward(type, count);

                WZLZRewardItemData data = new WZLZRewardItemData();
                data._type = (WZLZGameItemType)type;
                data._count = count;
                lstRewards.Add(data);
            }
        }
        return lstRewards;
    }

    /// <summary>
    /// Totals reward units without granting anything. With no random count it sums all the paired
    /// counts. With a random count m it sorts the count strings by string comparison, reverses them
    /// into descending order and sums the first m. For example, counts "2;5;1" with m = 2 give
    /// "5","2","1" and a total of 7.
    /// </summary>
    private int getRewardCapacityCount(WZLZGameItem itemCfg)
    {
        string[] rewardIds = itemCfg._rewardID.Split(';');
        string[] rewardCounts = itemCfg._rewardCount.Split(';');
        int randCount = itemCfg._rewardRandCount;
        int totalCount = 0;

        if (randCount > 0)
        {
            List<string> lstTemp = new List<string>(rewardCounts);
            lstTemp.Sort();
            lstTemp.Reverse();

            for (int j = 0; j < lstTemp.Count && j < randCount; ++j)
            {
                int count = int.Parse(lstTemp[j]);

                totalCount += count;
            }

        }
        else
        {
            for (int i = 0; i < rewardIds.Length; ++i)
            {
                if (rewardCounts.Length <= i)
                {
                    break;
                }
                int count = int.Parse(rewardCounts[i]);

                totalCount += count;
            }
        }

        return totalCount;
    }

    /// <summary>
    /// Every branch returns true. Gold, gem and stamina counts are cast to uint before they reach
    /// their counters, and any other id is passed on as an item type.
    /// </summary>
    public bool AddReward(int rewardItemID, int rewardCount)
    {
        bool bResult = false;
        if (rewardItemID == (int)WZLZGameItemType.Gold)
        {
            WZLZDataManager.Instance().AddGold((uint)rewardCount);
            bResult = true;
        }
        else if (rewardItemID == (int)WZLZGameItemType.Gem)
        {
            WZLZDataManager.Instance().AddGem((uint)rewardCount);
            bResult = true;
        }
        else if (rewardItemID == (int)WZLZGameItemType.Stamina)
        {
            WZLZDataManager.Instance().AddStamina((uint)rewardCount);
            bResult = true;
        }
        else
        {
            WZLZDataManager.Instance().AddGameItem((WZLZGameItemType)rewardItemID, rewardCount);
            bResult = true;
        }

        return bResult;
    }

    /// <summary>
    /// Entries whose count is zero or negative are skipped.
    /// </summary>
    public void AddReward(List<WZLZRewardItemData> lstReward)
    {
        foreach (var item in lstReward)
        {
            if (item._count > 0)
            {
                AddReward((int)item._type, item._count);
            }
        }
    }

    /// <summary>
    /// Applies the selected item according to its config's effect type. Skin items are not
    /// consumed; they only switch the current skin. An effect type outside the four handled here
    /// leaves the result as constructed, with an empty reward list.
    /// </summary>
    public GetRewardLogicResult UseItem(ItemInWareHouse selectedItem)
    {
        GetRewardLogicResult result = new GetRewardLogicResult();
        WZLZGameItem itemCfg = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(selectedItem.GetGameItem());
        //换肤道具
        if (itemCfg._effectType == (int)WZLZGameItemEffectType.ChangeSkin)
        {
            // The skin is looked up by the config's _id, while the message text names the item by
            // its _type.
            int skinId = BoardSkinManager.Instance().GetSkinIdByItemId(itemCfg._id);
            WZLZDataManager.Instance().SetCrtSkin(skinId);
            
            result.isSuccess = true;
            result.messageTitle = LocalTextManager.SharedTextManager().GetText(19, LocalTextManager.SharedTextManager().GetItemName(itemCfg._type));
            result.messageText = LocalTextManager.SharedTextManager().GetText(19, LocalTextManager.SharedTextManager().GetItemName(itemCfg._type));
        }
        //得到碎片，集齐碎片后组合产生新物品的道具
        else if (itemCfg._effectType == (int)WZLZGameItemEffectType.AddFragment)
        {
            // Rewards are granted before one unit of the used item is removed.
            result.lstRewards = addAllRewards(itemCfg);
            WZLZDataManager.Instance().MinusGameItem(selectedItem.GetGameItem());
        }
        else if (itemCfg._effectType == (int)WZLZGameItemEffectType.AddItemUnlockFragment
            || itemCfg._effectType == (int)WZLZGameItemEffectType.AddNewItem)
        {
            // The inventory list is read once and used only for the ownership check below.
            List<WZLZItemData> lst = WZLZDataManager.Instance().GetGameItemList();
            //解锁皮肤
            if (itemCfg._effectType == (int)WZLZGameItemEffectType.AddItemUnlockFragment)
            {
                WZLZGameItemType unlockItemType = (WZLZGameItemType)itemCfg._unlockID;

                // An unlock-fragment item is refused while the player already holds the item type
                // it unlocks. The result reports failure with texts 101 and 102, and nothing is
                // granted or consumed.
                foreach (var item in lst)
                {
                    if (item._type == unlockItemType)
                    {
                        WZLZGameItem unlockItemCfg = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(unlockItemType);
                        result.isSuccess = false;
                        result.messageTitle = LocalTextManager.SharedTextManager().GetText(101, LocalTextManager.SharedTextManager().GetItemName(itemCfg._type));
                        result.messageText = LocalTextManager.SharedTextManager().GetText(102, LocalTextManager.SharedTextManager().GetItemName(itemCfg._type));
                        return result;
                    }
                }
                
            }
            result.lstRewards = addAllRewards(itemCfg);
            WZLZDataManager.Instance().MinusGameItem(selectedItem.GetGameItem());
            // After granting, an unlock-fragment item also removes one unit of the item type named
            // by its _unlockID.
            if (itemCfg._effectType == (int)WZLZGameItemEffectType.AddItemUnlockFragment)
            {
                WZLZGameItemType unlockItemType = (WZLZGameItemType)itemCfg._unlockID;

                WZLZDataManager.Instance().MinusGameItem(unlockItemType);
            }
        }
        return result;
    }
    
    /// <summary>
    /// Finds the skin config whose ItemID equals the item's type value and loads that skin's
    /// preview stage at TestCase difficulty. Non-skin items and skins with no match return null.
    /// </summary>
    public StageConfig GetPreviewStageConfig(ItemInWareHouse selectedItem)
    {
        WZLZGameItem itemCfg = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(selectedItem.GetGameItem());
        if (itemCfg._effectType == (int)WZLZGameItemEffectType.ChangeSkin)
        {
            List<BoardSkinConfig> lstSkinCfg = BoardSkinManager.Instance().GetAllSkinCfg();
            foreach (var skinItems in lstSkinCfg)
            {
                if ((int)itemCfg._type == skinItems.ItemID)
                {
                    StageConfig stageCfg = WZLZConfigManager.sharedConfigManager().getStageConfigEx(skinItems.PreviewStageID, WZLZStageDifficulty.TestCase);
                    return stageCfg;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Checks presence only: it is true if any inventory entry has this type, whatever that entry's
    /// count is.
    /// </summary>
    public bool HasItem(WZLZGameItemType itemID)
    {
        List<WZLZItemData> lst = WZLZDataManager.Instance().GetGameItemList();
        foreach (var item in lst)
        {
            if (item._type == itemID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false for any item whose effect type is not ChangeSkin, even if the player owns it.
    /// </summary>
    public bool HasOwnSkin(WZLZGameItemType itemType)
    {
        WZLZGameItem itemCfg = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(itemType);
        if (itemCfg._effectType == (int)WZLZGameItemEffectType.ChangeSkin)
        {
            return HasItem(itemType);
        }
        return false;
    }

    public void DiscardItem(WZLZGameItemType itemID)
    {
        WZLZDataManager.Instance().MinusGameItem(itemID);
    }

    public void ShowRewardPanel()
    {
        
    }

    #region 随机获取num
    /// <summary>
    /// 随机get几个整形，包含头尾
    /// </summary>
    /// <param name="maxNum">使用带头的几个整数。例如从0到5，则maxNum=5</param>
    /// <param name="count">随机获得的个数</param>
    public List<int> GetRandNumList(int maxNum, int count)
    {
        // Draws count distinct values from 0..maxNum without replacement. Each draw takes a random
        // slot, moves the last slot into it and drops the last slot, so no value repeats. Example
        // with maxNum = 3 and count = 2: from [0,1,2,3], idx 1 gives 1 and leaves [0,3,2]; idx 2
        // then gives 2, for a result of [1,2]. count must not exceed maxNum + 1, or a draw indexes
        // an empty list.
        List<int> lst = new List<int>();
        List<int> lstSrc = new List<int>();
        List<int> lstTarget = new List<int>();

        for (int i = 0; i <= maxNum; ++i)
        {
            lstSrc.Add(i);
            lstTarget.Add(i);
        }

        for (int i = 0; i < count; ++i)
        {
            //随机获得一个数
            int idx = Random.Range(0, lstTarget.Count);
            int num = lstTarget[idx];
            //将获得后的数组对调，更新，保证随机后的数在数组最后一个
            lstTarget[idx] = lstTarget[lstTarget.Count - 1];
            lstTarget.Remove(lstTarget[lstTarget.Count - 1]);

            // lstSrc holds 0..maxNum in order, so lstSrc[num] is num itself.
            lst.Add(lstSrc[num]);
        }
        return lst;
    }
    #endregion

    public bool isEquipItem(WZLZGameItemType type)
    {
        WZLZGameItem itemCfg = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(type);
        //换肤道具
        if (itemCfg._effectType == (int)WZLZGameItemEffectType.ChangeSkin)
        {
            // The equipped skin's item type is GameItemSkin offset by the current skin index;
            // index 2, for example, maps to GameItemSkin + 2. Only ChangeSkin items can match.
            WZLZGameItemType equipItem = (WZLZGameItemType)(WZLZGameItemType.GameItemSkin + (int)BoardSkinManager.Instance().GetCurrentSkinIndex());
            if (equipItem == type)
            {
                return true;
            }
        } 
        return false;
    }

}

public class GetRewardLogicResult : DataLogicResult
{
    /// <summary>
    /// Starts as an empty list, so branches that grant nothing still return a non-null list.
    /// </summary>
    public List<WZLZRewardItemData> lstRewards = new List<WZLZRewardItemData>();
}
