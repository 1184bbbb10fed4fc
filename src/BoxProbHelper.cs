/*
 * Picks a reward item for an opened box. GetBoxReward keeps only the configs for the given box
 * type and writes a running sum of their Prob values into RealProb. doGetBoxReward then rolls once
 * against those cumulative thresholds.
 */
using System.Collections.Generic;

public class BoxProbConfig
{
    public int BoxType;
    public int ItemId;
    public float Prob;
    public int Num;

    public float RealProb;
}


public class BoxProbHelper
{
    public static WZLZRewardItemData GetBoxReward(WuZiLianZhu.SpecialTileType type)
    {
        List<BoxProbConfig> lstCfg = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetBoxProbConfig();
        List<BoxProbConfig> lstPositiveCfg = new List<BoxProbConfig>();
        float sum=0f;
        foreach (BoxProbConfig c in lstCfg)
        {
            if (c.BoxType == (int)type)
            {
                sum += c.Prob;
                // Example: Prob 0.5 then 0.3 gives RealProb 0.5 and 0.8, written onto the objects
                // the manager returned.
                c.RealProb = sum;
                lstPositiveCfg.Add(c);
            }
        }

        return doGetBoxReward(lstPositiveCfg);
    }

    private static WZLZRewardItemData doGetBoxReward(List<BoxProbConfig> lstCfg)
    {
        float randomValue = UnityEngine.Random.value;
        for (int i = 0; i < lstCfg.Count; i++)
        {
            BoxProbConfig cfg = lstCfg[i];
            // With thresholds 0.5 and 0.8, a roll of 0.6 skips the first entry (0.6 ≥ 0.5) and
            // picks the second.
            if (randomValue < cfg.RealProb)
            {
                return new WZLZRewardItemData()
                {
                    _type = (WZLZGameItemType)cfg.ItemId,
                    _count = cfg.Num,
                };
            }
        }
        // Reached when the roll lands at or above the last running sum (a roll of 0.9 against
        // 0.8), or when no config matched the type.
        return null;
    }
}
