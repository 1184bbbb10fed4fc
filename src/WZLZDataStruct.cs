using UnityEngine;
using WuZiLianZhu.WZLZTools;
using WuZiLianZhu;

#region ItemData
/// <summary>
/// One reward granted by using an item: its type and the amount added.
/// </summary>
public class WZLZRewardItemData
{
    /// <summary>
    /// 物品类型
    /// </summary>
    public WZLZGameItemType _type;
    /// <summary>
    /// 个数
    /// </summary>
    public int _count;

    public WZLZRewardItemData()
    {
    }
}

/// <summary>
/// One entry of the player's owned items: its type and the amount held.
/// </summary>
public class WZLZItemData
{
    /// <summary>
    /// 物品类型
    /// </summary>
    public WZLZGameItemType _type;
    /// <summary>
    /// 个数
    /// </summary>
    public int _count;

    public WZLZItemData()
    {
    }
}

//CSV使用的Item数据类

public class WZLZGameItem
{
    /// <summary>
    /// 物品Id，各物品自定义Id，分类使用，确保每个物品的Id都不一样
    /// </summary>
    public int _id;

    /// <summary>
    /// 物品类型，每件物品的类型都不一样,类型的值与图片名相关
    /// </summary>
    public WZLZGameItemType _type;
    /// <summary>
    /// 物品的英文名
    /// </summary>
    public string _englishName;

    /// <summary>
    /// 物品的中文名
    /// </summary>
    public string _chineseName;

    /// <summary>
    /// 物品的繁体名
    /// </summary>
    public string _traditionalChineseName;

    /// <summary>
    /// 物品的精灵名称，根据此名称拿到图片
    /// </summary>
    public string _spriteName;

    /// <summary>
    /// 物品的英文介绍
    /// </summary>
    public string _englishDesc;

    /// <summary>
    /// 物品的中文介绍
    /// </summary>
    public string _chineseDesc;

    /// <summary>
    /// 物品的繁体介绍
    /// </summary>
    public string _traditionalChineseDesc;

    /// <summary>
    /// 物品作用类型类型。固定几种类型，有增加物品、解锁物品，增加属性等。作用类型决定了type属性的值。
    /// </summary>
    public int _effectType;

    /// <summary>
    /// 获得的具体物品的Id.如果是开启礼物盒子获得多个物品，则中间用分号隔开
    /// </summary>
    public string _rewardID;

    /// <summary>
    /// 获得的具体物品的个数.如果是开启礼物盒子获得多个物品，则中间用分号隔开
    /// </summary>
    public string _rewardCount;

    /// <summary>
    /// 随机获得物品的个数。例如，一个宝箱可以从n个物品中获得m个物品。这时候_rewardRandCount就是m。为0时表示获得全部n个物品。
    /// </summary>
    public int _rewardRandCount;

    /// <summary>
    /// 解锁的物品的Id,为0时表示不能解锁
    /// </summary>
    public int _unlockID;

    /// <summary>
    /// 表示本次消除可获得的数量上限。0表示没有设置上限
    /// </summary>
    public int _limitCount;

    public WZLZGameItem()
    {
    }
}
#endregion
