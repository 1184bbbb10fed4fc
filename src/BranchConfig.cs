/*
 * Holds one branch entry: chapter, level, stage, requirement counts and up to three reward type
 * and amount pairs.
 */
using UnityEngine;

public class BranchConfig {

    public int _id;

    public int _chapter;

    public int _level;

    public int _stageID;

    public int _starNeed;

    public int _rainbowNeed;

    public int _wingNeed;

    public int _rewardType1;
    public int _rewardNum1;

    public int _rewardType2;
    public int _rewardNum2;

    public int _rewardType3;
    public int _rewardNum3;

}
