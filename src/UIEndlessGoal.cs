/*
 * Draws a horizontal score track for endless mode, where three marks show the current level's
 * lower bound, midpoint and upper bound, and an avatar slides along the track in proportion to the
 * score. InitWithLv must run first: it sets the bounds from the stage config, puts the avatar at
 * the start and rebuilds the marks. Each UpdateScore call refreshes both labels, then either
 * tweens the avatar forward or, once the score reaches the upper bound, advances the level and
 * scrolls the marks left. In that scroll the old end mark becomes the new start mark, and new mid
 * and end marks slide in from the right. Every motion uses the speed from getSpeed, so each
 * duration is proportional to its distance.
 */
using UnityEngine;
using WuZiLianZhu;


public class UIEndlessGoal : MonoBehaviour {
    public GameObject prefabScoreLineMark;
    public AnimNumLabel lblAnimScore;
    public UILabel lblAvatarScore;

    public GameObject goCurrentPlayerAvatar;

    private GameObject _goStartScoreMark;
    private GameObject _goMidScoreMark;
    private GameObject _goEndScoreMark;

    /// <summary>
    /// One-based level index into the stage's endless level configs; it can exceed the config count
    /// once play passes the last configured level.
    /// </summary>
    private int _crtLevel;

    private int _crtscore;
    /// <summary>
    /// The current level covers scores from _lvMinScore up to, but not including, _lvMaxScore;
    /// reaching the upper value triggers a level-up in UpdateScore.
    /// </summary>
    private int _lvMinScore;
    private int _lvMaxScore;

    private StageConfig _stageCofig;

    /// <summary>
    /// Local positions: the two limits are off-track points where marks leave on the left and enter
    /// on the right, and the line start and end bound the avatar's travel, 439 units apart.
    /// </summary>
    private Vector3 _posLeftLimitPos = new Vector3(-173, -6, 0);
    private Vector3 _posRightLimitPos = new Vector3(353, -6, 0);
    private Vector3 _posLineStartPos = new Vector3(-147, -6, 0);
    private Vector3 _posLineEndPos = new Vector3(292, -6, 0);

    private float durationFromStartToEnd = 1f;

    public void InitWithLv(StageConfig stageCfg, int lv) {
        _stageCofig = stageCfg;


        // Level 1 starts at zero, and later levels start at the previous level's maximum, e.g.
        // level 1 max 100 and level 2 max 250 give level 2 the range 100 to 250.
        if (lv == 1)
        {
            var preEendlessCfg = EndlessModeHelper.GetEndlessStageLevelConfig(stageCfg, lv);
            _lvMinScore = 0;
            _lvMaxScore = preEendlessCfg.LevelMaxScore;

            _crtLevel = 1;
        }
        else
        {

            var preEendlessCfg = EndlessModeHelper.GetEndlessStageLevelConfig(stageCfg, lv - 1);
            var currentEendlessCfg = EndlessModeHelper.GetEndlessStageLevelConfig(stageCfg, lv);
            _lvMinScore = preEendlessCfg.LevelMaxScore;
            _lvMaxScore = currentEendlessCfg.LevelMaxScore;

            _crtLevel = currentEendlessCfg.Level;
        }            

        goCurrentPlayerAvatar.transform.localPosition = _posLineStartPos;
        initScoreMark();

        // For lv above 1 the lower bound is above zero, so this call yields a negative percent in
        // upadteAvatarProgress, which falls back to the start position.
        _crtscore = 0;
        UpdateScore(_crtscore);
    }


    /// <summary>
    /// Each mark is destroyed before it is recreated, so repeated InitWithLv calls do not stack
    /// marks; the mid score uses integer division, e.g. 100 and 250 give 175.
    /// </summary>
    private void initScoreMark() {
        if (_goStartScoreMark != null) {
            UnityEngine.Object.Destroy(_goStartScoreMark);
            _goStartScoreMark = null;
        }
        _goStartScoreMark = NGUITools.AddChild(this.gameObject, prefabScoreLineMark);
        _goStartScoreMark.transform.localPosition = _posLineStartPos;
        _goStartScoreMark.GetComponent<UIScoreLineMark>().SetScore(_lvMinScore);

        if (_goMidScoreMark != null) {
            UnityEngine.Object.Destroy(_goMidScoreMark);
            _goMidScoreMark = null;
        }
        _goMidScoreMark = NGUITools.AddChild(this.gameObject, prefabScoreLineMark);
        _goMidScoreMark.transform.localPosition = (_posLineEndPos + _posLineStartPos) / 2;
        _goMidScoreMark.GetComponent<UIScoreLineMark>().SetScore((_lvMaxScore + _lvMinScore) / 2);


        if (_goEndScoreMark != null) {
            UnityEngine.Object.Destroy(_goEndScoreMark);
            _goEndScoreMark = null;            
        }
        _goEndScoreMark = NGUITools.AddChild(this.gameObject, prefabScoreLineMark);
        _goEndScoreMark.transform.localPosition = _posLineEndPos;
        _goEndScoreMark.GetComponent<UIScoreLineMark>().SetScore(_lvMaxScore);
    }

    public void UpdateScore(int score) {
        _crtscore = score;

        updateScoreLable(score);

        // At most one level is advanced per call, so a score that jumps past several bounds moves
        // up one level per later call.
        if (score < _lvMaxScore) {
            upadteAvatarProgress();

        } else {
            //换一级
            _crtLevel++;

            _lvMinScore = _lvMaxScore;
            // Past the last configured level, each new level spans a fixed 10000 points above the
            // previous maximum.
            int levelCount = _stageCofig.lstEndlessStageLevelConfig.Count;
            if (_crtLevel <= levelCount) {
                var levelcfg = EndlessModeHelper.GetEndlessStageLevelConfig(_stageCofig, _crtLevel);
                _lvMaxScore = levelcfg.LevelMaxScore;
            } else {
                _lvMaxScore = _lvMaxScore + 10000;
            }            

            // The avatar is not tweened here; moveAvatarToStart's completion callback later places
            // it for the new range.
            playLevelUpAnim(_crtLevel);

        }
    }

    private void updateScoreLable(int score) {
        // Zero is written directly instead of animated, so a reset shows at once.
        if (score == 0) {
            lblAnimScore.lblNum.text = "0";
        } else {
            lblAnimScore.setAnimNum(score, 0.3f);
        }

        lblAvatarScore.text = string.Empty + score;        
    }

    private void upadteAvatarProgress() {

        float percent = 0;
        // Example: min 100, max 250, score 175 gives 0.5, so x = -147 + 439 * 0.5 = 72.5.
        if (_crtscore != _lvMinScore) {
            percent = (float)(_crtscore - _lvMinScore) / (_lvMaxScore - _lvMinScore);
        }

        Vector3 destPos = _posLineStartPos;
        if (percent > 0) {
            destPos = _posLineStartPos + (_posLineEndPos - _posLineStartPos) * percent;
        }

        // Stopping first cancels any tween still running, so rapid updates do not stack moves on
        // the avatar.
        iTween.Stop(goCurrentPlayerAvatar);
        iTween.MoveTo(goCurrentPlayerAvatar, iTween.Hash("position", destPos, "islocal", true, "duration", 0.2f, "easetype", iTween.EaseType.linear));
    }

    private void playLevelUpAnim(int newLv) {
        //移动头像
        moveAvatarToStart();


        //向左侧弹出 起始点 的标记线条
        float time1 = Mathf.Abs(_posLineStartPos.x - _posLeftLimitPos.x) / getSpeed();
        // Durations at 439 units per second: the start mark exits over 26 units (about 0.06 s),
        // the mid mark's time uses its distance to the left limit, and the end mark travels 465
        // units (about 1.06 s) to the line start.
        if (_goStartScoreMark != null) {
            _goStartScoreMark.GetComponent<UIScoreLineMark>().MoveToAndDestroy(_posLeftLimitPos, time1);
        }


        //向左侧弹出 mid 线条
        float time2 = Mathf.Abs(_goMidScoreMark.transform.localPosition.x - _posLeftLimitPos.x) / getSpeed();
        if (_goMidScoreMark != null) {
            _goMidScoreMark.GetComponent<UIScoreLineMark>().MoveToAndDestroy(_posLineStartPos, time2);
        }

        //end 线条移动到起点
        float time3 = Mathf.Abs(_posLineEndPos.x - _posLeftLimitPos.x) / getSpeed();
        if (_goEndScoreMark != null) {
            // When the end mark arrives, moveEndScoreMarkDone adopts it as the new start mark.
            _goEndScoreMark.GetComponent<UIScoreLineMark>().MoveTo(_posLineStartPos, time3, moveEndScoreMarkDone);
        }

        // Delay before spawning the new mid mark: 219.5 - 61 = 158.5 units, about 0.36 s.
        float distance4 = (_posLineEndPos.x - _posLineStartPos.x) / 2 - (_posRightLimitPos.x - _posLineEndPos.x);
        float time4 = Mathf.Abs(distance4) / getSpeed();
        Invoke("createMidSocreMarkAndMoveIn", time4);


        // Delay before spawning the new end mark: 439 - 61 = 378 units, about 0.86 s.
        float distance5 = (_posLineEndPos.x - _posLineStartPos.x) - (_posRightLimitPos.x - _posLineEndPos.x);
        float time5 = Mathf.Abs(distance5) / getSpeed();
        Invoke("createEndSocreMarkAndMoveIn", time5);

    }

    /// <summary>
    /// Runs through Invoke after UpdateScore has already moved the bounds, so the label shows the
    /// new level's midpoint; it travels 280.5 units (about 0.64 s) and arrives about 1 s after the
    /// level-up began.
    /// </summary>
    private void createMidSocreMarkAndMoveIn() {

        _goMidScoreMark = NGUITools.AddChild(this.gameObject, prefabScoreLineMark);
        _goMidScoreMark.transform.localPosition = _posRightLimitPos;

        Vector3 destPos = (_posLineEndPos + _posLineStartPos) / 2;
        float distance = _posRightLimitPos.x - destPos.x;
        float time = distance / getSpeed();

        _goMidScoreMark.GetComponent<UIScoreLineMark>().SetScore((_lvMaxScore + _lvMinScore) / 2);
        _goMidScoreMark.GetComponent<UIScoreLineMark>().MoveTo(destPos, time, null);
    }

    /// <summary>
    /// Travels 61 units (about 0.14 s) from the right limit, so it also arrives about 1 s after the
    /// level-up.
    /// </summary>
    private void createEndSocreMarkAndMoveIn() {

        _goEndScoreMark = NGUITools.AddChild(this.gameObject, prefabScoreLineMark);
        _goEndScoreMark.transform.localPosition = _posRightLimitPos;

        Vector3 destPos = _posLineEndPos;
        float distance = _posRightLimitPos.x - destPos.x;
        float time = distance / getSpeed();

        _goEndScoreMark.GetComponent<UIScoreLineMark>().SetScore(_lvMaxScore);
        _goEndScoreMark.GetComponent<UIScoreLineMark>().MoveTo(destPos, time, null);
    }

    private void moveEndScoreMarkDone(GameObject go) {
        _goStartScoreMark = go;
        
    }

    /// <summary>
    /// On completion, the tween calls upadteAvatarProgress by name on this object, so the avatar
    /// then advances to the current score within the new range.
    /// </summary>
    private void moveAvatarToStart() {
        float crtx = goCurrentPlayerAvatar.transform.localPosition.x;
        float destX = _posLineStartPos.x;

        float time = Mathf.Abs(crtx - destX) / getSpeed();
 
        iTween.Stop(goCurrentPlayerAvatar);
        iTween.MoveTo(goCurrentPlayerAvatar,
            iTween.Hash("position", _posLineStartPos, "islocal", true, "duration",
                time, "easetype", iTween.EaseType.linear,
                "oncomplete", "upadteAvatarProgress", "oncompletetarget", this.gameObject));
    }


    //根据线段的长度 和 耗费时间计算速度
    private float getSpeed() {
        // (292 - -147) / 1 s gives 439 units per second.
        float posX = _posLineEndPos.x;
        float startX = _posLineStartPos.x;
        float speed = Mathf.Abs(posX - startX) / durationFromStartToEnd;

        return speed;
    }
}
