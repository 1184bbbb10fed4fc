/*
 * Drives the endless-mode HUD: a score label with an optional goal, a progress bar, counters for
 * three box types, and a celebration animation. UpdateScore picks the goal. While the next stage
 * is still locked it shows score against the unlock score, otherwise while the score has not
 * beaten the stored best it shows score against the best. Once the score leaves a goal range, the
 * flag set earlier plays that goal's completion animation. Counters refresh from GameLogic after a
 * collected box finishes flying to its icon. The celebration armature is built lazily, and invoked
 * timers schedule its rotation, crown reveal and disposal.
 */
using UnityEngine;
using WuZiLianZhu;
using System.Collections.Generic;

public class UIEndlessMode : MonoBehaviour
{
    public UIEndlessGoal uiEndlessGoal;
    public UILabel lblStageName;
    public UILabel lblSilverBoxCount;
    public UILabel lblGoldenBoxCount;
    public UILabel lblDiamondBoxCount;

    public AnimNumLabel lblCrtScore;    //当前分数
    public UILabel lblGoalScore;
    public UIStageProgress uiProgress;
    public GameObject nodeEffect;
    public GameObject goIconCrown;

    public GameObject btnTest;
    
    private GameLogic _gameLogic;
    private StageConfig _stageConfig;
    private int _crtScore;
    /// <summary>
    /// Set while the score sits inside the unlock or best-score goal, and cleared when the matching
    /// completion animation starts.
    /// </summary>
    private bool _playCompleteNextStage;
    private bool _playCompleteBestScore;
    /// <summary>
    /// Set once the next-stage animation has played, and blocks the best-score animation from
    /// playing as well.
    /// </summary>
    private bool _isUnlockNextStageGoal;

    /// <summary>
    /// Built on the first celebration, disposed three seconds after it starts or when this
    /// component is disabled.
    /// </summary>
    DragonBones.UnityArmatureComponent _armature;

    /// <summary>
    /// Must run before UpdateScore, which reads _stageConfig; the UpdateScore(0) call also picks
    /// the initial goal display.
    /// </summary>
    public void Init(StageConfig cfg, GameLogic gameLogic)
    {
        _stageConfig = cfg;
        _gameLogic = gameLogic;

        goIconCrown.SetActive(false);
        _playCompleteNextStage = false;
        _playCompleteBestScore = false;
        _isUnlockNextStageGoal = false;

        uiProgress.SetProgressPercent(0);
        lblCrtScore.setAnimNum(0, 0.3f);

        UpdateScore(0);
        UpdateSilverBoxCount(0);
        UpdateGoldenBoxCount(0);
        UpdateDiamondBoxCount(0);
        btnTest.SetActive(WZLZDefine.isDebugMode);       
    }

    /// <summary>
    /// Swaps the GameLogic source and zeroes the counters, leaving score state and flags as they
    /// are.
    /// </summary>
    public void initWithGameLogic(GameLogic gameLogic) {
        this._gameLogic = gameLogic;

        UpdateSilverBoxCount(0);
        UpdateGoldenBoxCount(0);
        UpdateDiamondBoxCount(0);
    }

    public void InitWithLv(StageConfig cfg, int lv) {
        uiEndlessGoal.InitWithLv(cfg, lv);
    }

    public void UpdateSilverBoxCount(int count)
    {
        if (lblSilverBoxCount != null)
        {
            lblSilverBoxCount.text = "X " + count;
        }
    }

    public void UpdateGoldenBoxCount(int count)
    {
        if (lblGoldenBoxCount != null)
        {
            lblGoldenBoxCount.text = "X " + count;
        }
    }

    public void UpdateDiamondBoxCount(int count)
    {
        if (lblDiamondBoxCount != null)
        {
            lblDiamondBoxCount.text = "X " + count;
        }
    }

    public void PlayGetBox(SpriteBox spriteBox)
    {
        // The tile must be a SpecialTile or the cast throws; only the three box types fly, each to
        // its own counter's world position over 0.8 s, and other types do nothing.
        SpecialTile specialTile = (SpecialTile)spriteBox.GetTile();

 
        if (specialTile.GetSpecialType() == SpecialTileType.SilverBox)
        {
            Vector3 destSilverBoxWorldPos = new Vector3(-266, 514, 0);
            spriteBox.FallTo(spriteBox.gameObject.transform.position, destSilverBoxWorldPos, 0.8f, flyToDone);
        }
        else if (specialTile.GetSpecialType() == SpecialTileType.GoldenBox)
        {
            Vector3 destSilverBoxWorldPos = new Vector3(-266, 483, 0);
            spriteBox.FallTo(spriteBox.gameObject.transform.position, destSilverBoxWorldPos, 0.8f, flyToDone);
        }
        else if (specialTile.GetSpecialType() == SpecialTileType.DiamondBox)
        {
            Vector3 destSilverBoxWorldPos = new Vector3(-266, 455, 0);
            spriteBox.FallTo(spriteBox.gameObject.transform.position, destSilverBoxWorldPos, 0.8f, flyToDone);
        }
    }

    /// <summary>
    /// Counters are read from GameLogic only after the flight ends, so the displayed count changes
    /// when the box reaches its icon.
    /// </summary>
    private void flyToDone(GameObject go)
    {
        if (go != null) {
            ObjectPoolManager.DestroyPooled(go);
        }
        updateBoxCount();
    }

    private void updateBoxCount() {
        if (_gameLogic == null) return;

        UpdateSilverBoxCount(_gameLogic.GetSilverBoxCount());
        UpdateGoldenBoxCount(_gameLogic.GetGoldenBoxCount());
        UpdateDiamondBoxCount(_gameLogic.GetDiamondBoxCount());
    }

    /// <summary>
    /// Example with unlock score 500 and best 300: score 200 shows "200 / 500" at 0.4; score 520
    /// passes both goals, so the bar fills, the next-stage animation plays, and the label drops the
    /// goal.
    /// </summary>
    public void UpdateScore(int score) {
        if (hasUnlockNextStageGoal(score)) {
            int goalScore = getUnlockNextStageScore();
            updateScoreLabel(score, goalScore);

            float percent = (float)score / (float)goalScore;
            updateProgress(percent);

            _playCompleteNextStage = true;
            return;
        }

        if (hasBestScoreGoal(score)) {
            int maxScore = WZLZDataManager.Instance().GameData.GetEndlessBestScore(_stageConfig.id);
            updateScoreLabel(score, maxScore);

            float percent = (float)score / (float)maxScore;
            updateProgress(percent);

            _playCompleteBestScore = true;
            return;
        }

        // The score != 0 check keeps a reset to zero from firing a pending completion animation.
        if (_playCompleteNextStage && score != 0) {
            updateProgress(1);
            _playCompleteNextStage = false;

            _isUnlockNextStageGoal = true;
            PlayNextStageCompleteAnim(_stageConfig.id);

        } else if (_playCompleteBestScore && score != 0 && !_isUnlockNextStageGoal) {
            updateProgress(1);
    
            _playCompleteBestScore = false;
            // Invoked by name after 0.3 s.
            Invoke("PlayGoalsCompleteAnim", 0.3f);
        }

        updateScoreLabel(score);

        this._crtScore = score;
    }

    //判断是否解锁下一关
    private bool hasUnlockNextStageGoal(int crtScore) {
        List<EndlessConfig> lstEndlessConfig = WZLZConfigManager.sharedConfigManager().GetEndlessConfig();

        if (_stageConfig.id == lstEndlessConfig.Count) {
            return false;
        }
       
        EndlessConfig nextEndlessConfig = null;

        // If several configs share the next stage id, the last one in the list wins.
        foreach (EndlessConfig cfg in lstEndlessConfig) {

            if (cfg.StageId == _stageConfig.id + 1) {
                nextEndlessConfig = cfg;
            }
        }

        if (nextEndlessConfig == null) {
            return false;
        }

        //历史最好成绩
        int crtHistoryBestScore = WZLZDataManager.Instance().GameData.GetEndlessBestScore(_stageConfig.id);
        if (crtHistoryBestScore > nextEndlessConfig.UnlockScore) {
            //已经解锁了
            return false;
        }

        if (crtScore > nextEndlessConfig.UnlockScore) {
            return false;
        }

        return true;

        
    }

    //获取解锁下一关的目标
    private int getUnlockNextStageScore() {
        List<EndlessConfig> lstEndlessConfig = WZLZConfigManager.sharedConfigManager().GetEndlessConfig();

        EndlessConfig nextEndlessConfig = null;

        foreach (EndlessConfig cfg in lstEndlessConfig)
        {

            if (cfg.StageId == _stageConfig.id + 1)
            {
                nextEndlessConfig = cfg;
            }
        }

        if (nextEndlessConfig == null)
        {
            return 0;
        }

        return nextEndlessConfig.UnlockScore;
    }

    //判断是否达到最高分数
    private bool hasBestScoreGoal(int score) {
        int maxScore = WZLZDataManager.Instance().GameData.GetEndlessBestScore(_stageConfig.id);
        if (score > maxScore) {            
            return false;
        }
        return true;
    }

    //进度
    private void updateProgress(float percent) {
        if (uiProgress != null) {
            uiProgress.SetProgressPercentAnim(percent);
        }
    }

    //分数
    private void updateScoreLabel(int score, int goalScore = 0) {

        Debug.Log("updateScoreLabel: " + score + "/" + goalScore);
        lblCrtScore.setAnimNum(score, 0.3f);

        if (goalScore == 0) {
            lblGoalScore.gameObject.SetActive(false);
            lblCrtScore.lblNum.pivot = UIWidget.Pivot.Center;
            Vector3 localPos = new Vector3(15, 0, 0);
            lblCrtScore.gameObject.transform.localPosition = localPos;

        } else {
            lblGoalScore.gameObject.SetActive(true);
            lblGoalScore.text = "/ " + goalScore;

            lblCrtScore.lblNum.pivot = UIWidget.Pivot.Right;
            Vector3 localPos = new Vector3(-20, 0, 0);            
            lblCrtScore.gameObject.transform.localPosition = localPos;
        }
    }

    /// <summary>
    /// Stage 1 plays "movie2" and other stages "movie3", once each; the timers then spin the bar at
    /// 0.7 s, reveal the crown at 2 s and dispose the armature at 3 s.
    /// </summary>
    public void PlayNextStageCompleteAnim(int stageID) {
        if (_armature == null) {
            createGoalAnim();
        }

        if (stageID == 1) {
            _armature.animation.Play("movie2", 1);           
        } else {
            _armature.animation.Play("movie3", 1);
        }
        
        float delayTime = 0.7f;
        Invoke("playGoalsRotationAnim", delayTime);

        Invoke("showBestScore", 2.0f);
        Invoke("destoryGoalAnim", 3.0f);
    }

    /// <summary>
    /// Uses the same timeline as PlayNextStageCompleteAnim, but with the "movie" clip.
    /// </summary>
    public void PlayGoalsCompleteAnim() {
        if (_armature == null) {
            createGoalAnim();
        }

        _armature.animation.Play("movie", 1);
        float delayTime = 0.7f;
        Invoke("playGoalsRotationAnim", delayTime);

        Invoke("showBestScore", 2.0f);
        Invoke("destoryGoalAnim", 3.0f);
    }

    private void playGoalsRotationAnim() {
        float animTime = 0.5f;
        // Resets the rotation, then adds 450 degrees about Y over 0.5 s, one and a quarter turns,
        // which leaves the bar edge-on until showBestScore turns it back.
        uiProgress.transform.localEulerAngles = new Vector3(0, 0, 0);
        iTween.RotateAdd(uiProgress.gameObject, new Vector3(0, 450, 0), animTime);

        Invoke("rotationOver", animTime);
    }

    private void rotationOver() {
    }

    /// <summary>
    /// Clears the bar, rotates it back to face front over 0.3 s and scales the crown up from zero.
    /// </summary>
    private void showBestScore() {
        uiProgress.SetProgressPercent(0);        
        iTween.RotateTo(uiProgress.gameObject, Vector3.zero, 0.3f);

        goIconCrown.SetActive(true);
        goIconCrown.transform.localScale = Vector3.zero;
        iTween.ScaleTo(goIconCrown.gameObject, Vector3.one, 0.3f);
    }

    private void createGoalAnim() {
        //创建progressbar 动画
        int itemScale = 100;
        // Looks the armature up by name in the DragonBones factory; if it is missing, a warning is
        // logged and _armature stays null.
        _armature = DragonBones.UnityFactory.factory.BuildArmatureComponent("EndlessSucess");


        if (_armature == null) {
            Debug.LogWarning("Can NOT Find DragonBone EndlessSucess ");
            return;
        }

        GameObject armatureObject = _armature.gameObject;
        // Parented under nodeEffect at z -100 and scaled 100 in x and y, keeping its own z scale,
        // and drawn on the top sorting layer.
        armatureObject.transform.parent = nodeEffect.transform;
        armatureObject.transform.localPosition = new Vector3(0, 0, -100);
        armatureObject.transform.localEulerAngles = new Vector3(0, 0, 0);
        Vector3 originScale = armatureObject.transform.localScale;
        armatureObject.transform.localScale = new Vector3(itemScale, itemScale, originScale.z);
        _armature.sortingLayerName = WZLZDefine.TopLayer;


    }

    private void destoryGoalAnim() {
        if (_armature != null) {
            _armature.Dispose(true);
        }
    }

    /// <summary>
    /// Disposes the armature so it does not outlive the HUD while the HUD is disabled.
    /// </summary>
    void OnDisable()
    {
        if (_armature != null)
        {
            _armature.Dispose(true);
        }
    }
}
