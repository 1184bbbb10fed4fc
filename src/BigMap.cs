/*
 * Drives a horizontally scrolled world map made of chapter panels: it builds one panel per chapter
 * prefab, keeps the UI of only the centred chapter and its neighbours, and turns the scroll
 * position into an earth rotation, cloud placement and chapter selection every frame. Stage and
 * branch icons lead to condition or start dialogs. After a stage is won, ResumeBigMap runs the
 * chain: reward flights, icon change, unlock hints, then doAfterStagePlay, which may open the next
 * stage. A global pop-game option and the data manager's selected stage, difficulty and
 * first-complete flag are shared state read at several steps of that chain. An idle timer shows a
 * finger hint over the latest stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WuZiLianZhu;
using NorvaLin;

public class BigMap : MonoBehaviour {

    public StagePlayerAvatarManager stagePlayerAvatarManager = null;
    public GameObject goChapterNode = null;
    //chapter prefab
    public List<GameObject> _lstPrefabChapter = null;
    //dialog bg
    public UITexture textureFirstBG;
    //earth bg
    public List<Texture2D> _lstBgEarth = null;

    public GameObject prefabLevelTemp = null;

    public UIScrollView scrollView = null;

    //earth object
    public BigMapEarth _earthComp = null;
    //earth rotate
    private int _rotateAngle = 90;
    //center
    public UICenterOnChild _uiCenter = null;
    //chapter size
    private int _chapterSize = 1600;
    //earth select timer
    private float _ShowEarthInterval = 0.5f;

    public GameObject nodeFinger = null;
    
    //cloud
    public GameObject _goFrontCloud = null;
    public GameObject _goCurrentCloud = null;
    public GameObject _goNextCloud = null;

    public UITexture _textureEarth1 = null;
    public UITexture _textureEarth2 = null;
    public UITexture _textureEarth3 = null;
    public UITexture _textureEarth4 = null;

    //local
    private PlayerMapSceneControllerNew _playerMapController;
    //current show chapter
    private int _currentDragChapter = 1;
    private int _currentShowChapter = 1;
    //earth cd
    private float _dragInterval = 0;
    //chapter in center
    private bool _chapterStay = false;
    private bool _chapterAnimOpening = false;

    /// <summary>
    /// Starts at -1 so the first refreshCloud call always places the clouds.
    /// </summary>
    private int _lastCloudChapter = -1;
    private int _lastSelectChapter = 1;

    private int _lastStageId = 1;

    private List<SceneMapChapter> _lstChapterComp = null;

    private DragonBones.UnityArmatureComponent _armatureFinger = null;

    private float _totalWaitTime = 0;

    /// <summary>
    /// Per-frame map sync: turns the scroll offset into a fractional chapter position, then rotates
    /// the earth, moves clouds, swaps loaded chapters once the drag passes a centre, and ticks the
    /// foreground and idle timers.
    /// </summary>
    void LateUpdate()
    {
        float moveFactor = 0f;
        // With chapter 1 centred the scroll x is -260, so |-260 - 540| / 1600 = 0.5; chapter 2
        // centred gives x = -1860 and 2400 / 1600 = 1.5, so a centred chapter sits at a half-way
        // fraction.
        moveFactor = Mathf.Abs(scrollView.transform.localPosition.x - 540) / _chapterSize;
        if (scrollView.transform.localPosition.x > 540)
        {
            moveFactor = -moveFactor;
        }

        // Floor plus one gives the 1-based chapter under the view (0.5 -> 1, 1.5 -> 2), clamped to
        // the built chapters.
        _currentShowChapter = Mathf.Clamp(Mathf.FloorToInt(moveFactor) + 1, 1, _lstChapterComp.Count);
        float chapterViewRatio = moveFactor;

        // Centred chapter 1 gives (0.5 - 0.5) * 90 = 0 degrees and chapter 2 gives 90, so the
        // earth turns a quarter per chapter.
        float angle = (chapterViewRatio - 0.5f) * _rotateAngle;
        _earthComp.UpdateEarthAngle(angle);

        refreshCloud(_currentShowChapter);

        // Loaded chapters are swapped only once the drag has reached the new chapter's centre, not
        // as soon as its edge enters.
        if (isStayCenter(chapterViewRatio, _currentShowChapter)) {
            udateChapter(_currentShowChapter);
        }
        updateDragInterval();

        updateMapWaitting();
    }

    /// <summary>
    /// Checks the two hundredths digits of the fractional position against the drag direction;
    /// moving forward, 1.50 gives 150 % 100 = 50 &gt; 49, so reaching chapter 2's centre counts,
    /// while 1.20 gives 20 and does not.
    /// </summary>
    private bool isStayCenter(float chapterViewRatio,int showchapter) {
        float ratio_100 = chapterViewRatio * 100;
        int current_mode_100 = Mathf.RoundToInt(ratio_100) % 100;
        if (showchapter > _currentDragChapter && current_mode_100 > 49) {
            return true;
        }
        // Moving back the test flips: the fraction must be at or below the centre of the lower
        // chapter.
        if (showchapter < _currentDragChapter && current_mode_100 < 51) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// public method
    /// </summary>
    public void Init(PlayerMapSceneControllerNew playerMapController)
    {
        // Returns at once on a second call, so chapters are built and the centre and drag
        // callbacks are registered only once.
        if (_playerMapController != null)
        {
            return;
        }
        _playerMapController = playerMapController;

        _lstChapterComp = new List<SceneMapChapter>();

        // The map opens on the latest unlocked stage.
        _lastStageId = WZLZDataManager.Instance().GetLastStageId();

        ShowMapToStage(_lastStageId);

        // Callbacks are hooked after the first positioning, so the initial placement runs no
        // centre sound or drag handling.
        _uiCenter.onCenter = new UICenterOnChild.OnCenterCallback(chapterCenter);
        scrollView.onDragStarted += new UIScrollView.OnDragNotification(onDragStarted);
    }
    
    /// <summary>
    /// Builds chapter panels on first use, loads UI around the stage's chapter, scrolls it into
    /// view and opens its foreground at once; setting the show chapter before selectArea makes the
    /// foreground open on the target chapter.
    /// </summary>
    public void ShowMapToStage(int stage)
    {
        if (_lstChapterComp.Count < 1)
        {
            initChapter();
        }

        _currentDragChapter = getChapter(stage);
        refreshChapter();
        setScrollView(stage);
        _currentShowChapter = _currentDragChapter;
        selectArea();
    }

    /// <summary>
    /// Handles a normal stage tap: a locked stage shows its unlock conditions next to the icon; an
    /// open stage up to the latest one shows the start dialog, which calls playStageEnter back with
    /// the entry cost.
    /// </summary>
    void stageIconClick(int stageId) {

        TTPLogger.Log("StageIconClick: " + stageId);
        stagePlayerAvatarManager.CanelAvatarDetail();
        if (!stageIsOpen(stageId, WZLZStageDifficulty.Normal)) {
            StageIcon2D iconComp = GetStageComp(stageId);
            GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabDialogStageCondition;
            GameObject dialogObj = NORDETIATools.createDialogObject(transform.parent.gameObject, prefab, PlayerMapDefine.DIALOG_ZPOS, 0.1f);
            DialogStageCondition dialogComp = dialogObj.GetComponent<DialogStageCondition>();
            dialogComp.Show(stageId, iconComp.transform.localPosition, WZLZStageDifficulty.Normal);
        }
        else {
            // Open stages past the latest reached stage get no dialog.
            if (stageId > _lastStageId) {
                return;
            }

            StageConfig stageConfig = WZLZConfigManager.sharedConfigManager().getStageConfig(stageId, WZLZStageDifficulty.Normal);
            WZLZStageRecord stageData = WZLZDataManager.Instance().GetStageRecord(stageId);
            GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabDialogStageStart;
            GameObject dialogObj = NORDETIATools.createDialogObjectInPool(transform.parent.gameObject, prefab, PlayerMapDefine.DIALOG_ZPOS, 0.1f);
            DialogStageStart dialogComp = dialogObj.GetComponent<DialogStageStart>();
            dialogComp.Show(stageConfig, stageData, new NORDETIATools.commonCallbackInt(playStageEnter), null, WZLZStageDifficulty.Normal);
        }
      
    }

    /// <summary>
    /// Shows the pop-up for the entry cost at a fixed HUD spot, takes the absolute value of num
    /// from stamina, and refreshes the avatars' social data.
    /// </summary>
    void playStageEnter(int num) {
        Vector3 resLocalPos = new Vector3(70, -370, 0);
        PlayPopResource(resLocalPos, 3, num);

        WZLZDataManager.Instance().ConsumeStamina((uint)Mathf.Abs(num));
        _playerMapController.GetStageAvatarManager().ReflashSocialData();
    }

    /// <summary>
    /// Blocks input while the branch icon of the shown chapter plays its change; closeScreenBlock
    /// lifts the block when the animation calls back.
    /// </summary>
    void reflashBranchStage() {
        StageIcon2D iconComp = GetChapter(_currentShowChapter).GetBranchComp();
        _playerMapController.SetScreenBlock(true);
        iconComp.PlayBranchChange(new NORDETIATools.commonCallback(closeScreenBlock)); 
    }

    void closeScreenBlock() {
        _playerMapController.SetScreenBlock(false);
    }
    /// <summary>
    /// Handles a branch entry tap: when locked it shows an alert with the needed progress taken
    /// from starNeed; when open it shows the branch start dialog for the shown chapter, with stage
    /// entry and branch refresh callbacks.
    /// </summary>
    void branchEnterClick(int stageId) {
       
        stagePlayerAvatarManager.CanelAvatarDetail();
        if (!stageIsOpen(stageId, WZLZStageDifficulty.Branch)) {
            StageConfig stageConfig = WZLZConfigManager.sharedConfigManager().getStageConfigEx(stageId, WZLZStageDifficulty.Branch);
            string title = LocalTextManager.SharedTextManager().GetText(LocalTextIndex.BigMapBranchUnlockStatic);
            string content = LocalTextManager.SharedTextManager().GetText(LocalTextIndex.BigMapBranchUnlock, stageConfig.starNeed.ToString());
            GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.gameObject);
            DialogAlert dialogComp = go.GetComponent<DialogAlert>();
            dialogComp.Show(title, content, null, null, false, 1.3f);

        }
        else {
            StageConfig stageConfig = WZLZConfigManager.sharedConfigManager().getStageConfig(stageId, WZLZStageDifficulty.Branch);
            WZLZStageRecord stageData = WZLZDataManager.Instance().GetStageRecord(stageId);
            GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabDialogNewBranchStart;
            GameObject dialogObj = NORDETIATools.createDialogObject(transform.parent.gameObject, prefab, PlayerMapDefine.DIALOG_ZPOS, 0.1f);
            DialogNewBranchStart dialogComp = dialogObj.GetComponent<DialogNewBranchStart>();
            dialogComp.Show(_currentShowChapter, new NORDETIATools.commonCallbackInt(playStageEnter), new NORDETIATools.commonCallback(reflashBranchStage));
            // The branch dialog's scale is reset to one after it is created.
            dialogObj.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Unlock test: progress is the latest stage id minus one, the number of stages passed; e.g.
    /// latest 11 gives 10, so a starNeed of 12 stays locked. Branch stages check only this; other
    /// stages also need enough rainbows and wings.
    /// </summary>
    bool stageIsOpen(int stageId, WZLZStageDifficulty difficulty) {
        int lastStageId = WZLZDataManager.Instance().GetLastStageId() - 1;
        int rainbowCount = WZLZDataManager.Instance().GetRainbowCount();
        int wingCount = WZLZDataManager.Instance().GetWingCount();

        StageConfig config = WZLZConfigManager.sharedConfigManager().getStageConfigEx(stageId, difficulty);
        if (difficulty == (WZLZStageDifficulty.Branch)) {
            if (lastStageId < config.starNeed) {
                return false;
            }
        }
        else {
            if (lastStageId < config.starNeed) {
                return false;
            }
            if (rainbowCount < config.rainbowNeed) {
                return false;
            }
            if (wingCount < config.wingNeed) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when whole chapters passed, floor(totalStar / ChapterLevelCount), reach currentChapter.
    /// </summary>
    bool isPassChapter(int currentChapter, int totalStar) {
        int passChapter = Mathf.FloorToInt((float)totalStar / WZLZDefine.ChapterLevelCount);
        if (passChapter >= currentChapter) {
            return true;
        }
        return false;
    }

 

    /// <summary>
    /// Runs its work only when the shown chapter changes, placing the front cloud over the previous
    /// chapter and the current cloud over the shown one.
    /// </summary>
    void refreshCloud(int showchapter)
    {

        if (_lastCloudChapter != showchapter)
        {
            _lastCloudChapter = showchapter;
            if (_lastCloudChapter - 1 >= 1)
            {
                showClound(_lastCloudChapter - 1, TileRelation.Left);
            }
            showClound(_lastCloudChapter, TileRelation.Center);
        }
    }

    /// <summary>
    /// Loads UI for the drag chapter and whichever neighbours exist, so up to three chapters hold
    /// UI, and keeps the first background only for chapters 1 and 2.
    /// </summary>
    void refreshChapter()
    {
        if (_currentDragChapter - 1 >= 1)
        {
            showChapterUI(_currentDragChapter - 1, TileRelation.Left);
        }
        showChapterUI(_currentDragChapter, TileRelation.Center);
        if (_currentDragChapter + 1 <= _lstPrefabChapter.Count)
        {
            showChapterUI(_currentDragChapter + 1, TileRelation.Right);
        }
        showFirstBG(_currentDragChapter <= 2);
    }

#region init
    /// <summary>
    /// Instantiates every chapter prefab in list order; panel k sits at (k - 1) * 1600 + 260, and
    /// each chapter is given its own number and its first global stage number.
    /// </summary>
    void initChapter()
    {
        int startpos = 1;
        // Running first stage id: chapter 1 starts at 1, and each next chapter starts after the
        // previous chapter's level count.
        int starpos_v = 1;
        // (1600 - 1080) / 2 is integer math and gives 260, the same offset setScrollView uses, so
        // the two stay aligned.
        float m_screen_offset = (_chapterSize - 1080) / 2;
        foreach (GameObject chapter in _lstPrefabChapter)
        {
            GameObject mapChapter = NGUITools.AddChild(goChapterNode, chapter);

            SceneMapChapter chapterComp = mapChapter.transform.GetComponent<SceneMapChapter>();
            chapterComp.Init(startpos, starpos_v, prefabLevelTemp, new SceneMapChapter.StageClickDelegate(stageIconClick),new SceneMapChapter.StageClickDelegate(branchEnterClick));
            _lstChapterComp.Add(chapterComp);
            mapChapter.transform.localPosition = new Vector3((startpos - 1) * _chapterSize + m_screen_offset, 0, 0);
            ++startpos;
            starpos_v += chapterComp.lstLevelPos.Count;
        }
    }

    /// <summary>
    /// Maps a global stage to its 1-based chapter by subtracting each chapter's level count; with
    /// 15 levels per chapter, stage 20 leaves 5 after chapter 1 and -10 after chapter 2, giving 2.
    /// Stages past the last chapter give count + 1, and stages at or below zero give 1.
    /// </summary>
    int getChapter(int stage)
    {
        int currentChapter = 1;
        int currentStar = stage;
        foreach (SceneMapChapter chapter in _lstChapterComp)
        {
            currentStar -= chapter.lstLevelPos.Count;
            if (currentStar <= 0)
            {
                return currentChapter;
            }
            ++currentChapter;
        }
        return currentChapter;
    }

    Vector3 getStagePosInMap(int stage)
    {
        Vector3 pos = Vector3.zero;
        return pos;
    }


#endregion

    /// <summary>
    /// Missing chapter numbers are ignored; otherwise the chapter rebuilds its stage UI with both
    /// click handlers and its earth texture is set.
    /// </summary>
    void showChapterUI(int chapter, TileRelation relation)
    {
        SceneMapChapter chapterComp = GetChapter(chapter);

        if (chapterComp == null)
            return;

        chapterComp.ShowChapterUI(prefabLevelTemp, new SceneMapChapter.StageClickDelegate(stageIconClick), new SceneMapChapter.StageClickDelegate(branchEnterClick));
        showEarth(chapter);
    }

    /// <summary>
    /// A cloud sits half a background width to the right of its chapter's origin; a missing chapter
    /// leaves the default spot far above the map.
    /// </summary>
    void showClound(int chapter, TileRelation cloudRelation)
    {
        Vector3 pos = new Vector3(-568, 3000, 0);
        SceneMapChapter chapterComp = GetChapter(chapter);
        if (chapterComp != null) {
            pos = chapterComp.gameObject.transform.localPosition + new Vector3(chapterComp.textureBG.width / 2, 0, 0);
        }

        if (cloudRelation == TileRelation.Center)
        {
            _goCurrentCloud.transform.localPosition = pos;
            // Chapter 1 has no left neighbour, so the front cloud is parked at a fixed spot
            // instead.
            if (chapter == 1) {
                _goFrontCloud.transform.localPosition = new Vector3(-568, 0, 0);
            }
        }
        else if (cloudRelation == TileRelation.Left)
        {
            _goFrontCloud.transform.localPosition = pos;
        }
    }
    //show earth
    void showEarth(int chapter) {

        Texture2D texture = _lstBgEarth[chapter - 1];
        if (chapter % 4 == 1) {
            _textureEarth1.mainTexture = texture;
        } else if (chapter % 4 == 2) {
            _textureEarth2.mainTexture = texture;
        } else if (chapter % 4 == 3) {
            _textureEarth3.mainTexture = texture;
        } else if (chapter % 4 == 0) {
            _textureEarth4.mainTexture = texture;
        }
    }
    //show sky bg
    void showFirstBG(bool isActive)
    {

        if (isActive)
        {
            if (textureFirstBG.mainTexture == null)
            {
                StreamingAssetsHelper.sharedHelperr().SetImage("ChapterFirst", textureFirstBG);
            }
        }
        else {

            Destroy(textureFirstBG.mainTexture);
            textureFirstBG.mainTexture = null;
        }

    }

    /// <summary>
    /// Scrolls so the stage's chapter is centred: chapter 3 aims at 260 + 2 * 1600 = 3460, clamped
    /// to 0..(1600 * count - 1080).
    /// </summary>
    void setScrollView(int stage)
    {
        float scrollviewMinPositionX = 0;
        float scrollviewMaxPositionX = _chapterSize * _lstChapterComp.Count - 1080;

        int chapter = getChapter(stage);
        GameObject goStagePos = GetLevelPosObj(stage);
        float m_screen_offset = (_chapterSize - 1080) / 2;
        float aimPositionX = m_screen_offset + (chapter - 1) * _chapterSize;
        aimPositionX = Mathf.Clamp(aimPositionX, scrollviewMinPositionX, scrollviewMaxPositionX);

        // The panel moves left by the aim while the clip offset moves right by the same amount, so
        // the clipped view follows the content.
        scrollView.transform.localPosition = new Vector3(-aimPositionX, 0, 0);
        scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(aimPositionX, 0);

    }

    /// <summary>
    /// selectArea acts only while no foreground is open, so calling it each frame after the wait
    /// opens the foreground once per centring.
    /// </summary>
    void updateDragInterval() {
        _dragInterval += Time.deltaTime;
        if (_dragInterval > _ShowEarthInterval) {
            selectArea();
        }
    }

    /// <summary>
    /// On a chapter change, clears the UI of the chapter two steps behind the direction of travel,
    /// then reloads around the new one; moving 2 -&gt; 3 clears chapter 1 and loads 2, 3 and 4.
    /// </summary>
    void udateChapter(int showchapter) {
        if (showchapter != _currentDragChapter) {
            int unloadChapter = 0;
            if (showchapter > _currentDragChapter) {
                unloadChapter = showchapter - 2;
            }
            else {
                unloadChapter = showchapter + 2;
            }

            if (unloadChapter >= 1 && unloadChapter <= _lstChapterComp.Count) {
                SceneMapChapter chapter = GetChapter(unloadChapter);
                chapter.ClearChapterUI();              
            }

            _currentDragChapter = showchapter;
            refreshChapter();
        }
    }

    /// <summary>
    /// Centre callback: any chapter beyond MaxChapter + 1 is redirected to MaxChapter + 1 when that
    /// chapter exists; otherwise it plays the page sound on a chapter change and restarts the
    /// foreground timer.
    /// </summary>
    void chapterCenter(GameObject go) {


        SceneMapChapter chapter = go.GetComponent<SceneMapChapter>();
        int newChapter = WZLZDefine.MaxChapter + 1;

        if (chapter.ChapterNum > newChapter) {
            //wait for open new chapter
            if (newChapter < _lstChapterComp.Count) {
                SceneMapChapter validChapter = GetChapter(newChapter);
                go = validChapter.gameObject;
                _uiCenter.CenterOn(go.transform);
                return;
            }          
        }

        if (chapter.ChapterNum != _currentShowChapter) {
            SoundEffectManager.sharedSoundManager().PlaySoundEffect("PageTurn", 0.6f);
        }
       
        // Zero replaces the drag's -999, so the foreground opens half a second after centring.
        _dragInterval = 0;
    }

    /// <summary>
    /// Jumps to the latest stage's chapter, then schedules that chapter's branch point and branch
    /// opening; JumpCurrentChapter has already updated _currentShowChapter, so they act on the new
    /// chapter.
    /// </summary>
    void jumpNewChapter() {
        JumpCurrentChapter();
        SceneMapChapter chapterComp = GetChapter(_currentShowChapter);
        chapterComp.PlayBranchPointDelay(0.7f);
        chapterComp.NewBranchOpenDelay(1f);
    }

    /// <summary>
    /// Centres the latest stage's chapter through delayturnChapter unless it is already shown, and
    /// closes the old foreground; _dragInterval = -1 gives 1.5 seconds before the new foreground
    /// opens.
    /// </summary>
    public void JumpCurrentChapter() {
        int newChapter = getChapter(_lastStageId);
        if (newChapter == _currentShowChapter) {
            return;
        }

        StartCoroutine(delayturnChapter(0f, newChapter));
        SceneMapChapter lastSelectChapoterComp = GetChapter(_lastSelectChapter);

        _dragInterval = -1f;
        _currentShowChapter = newChapter;
        _chapterStay = false;
        // False is passed while the opening animation started by selectArea is still in its half
        // second.
        if (_chapterAnimOpening) {
            lastSelectChapoterComp.CloseForeGround(false); 
        }
        else {
            lastSelectChapoterComp.CloseForeGround(true); 
        }

    }

    /// <summary>
    /// Opens the shown chapter's foreground around the earth and remembers that chapter so later
    /// closes target it; _chapterAnimOpening stays true for half a second.
    /// </summary>
    void selectArea()
    {
        if (!_chapterStay)
        {
            _chapterStay = true;
            _chapterAnimOpening = true;
            _lastSelectChapter = _currentShowChapter;
            SceneMapChapter lastSelectChapoterComp = GetChapter(_lastSelectChapter);
            lastSelectChapoterComp.OpenForeGround(_earthComp.gameObject.transform);
            Invoke("chapterAnimOver", 0.5f);
        }
    }

    void chapterAnimOver() {
        _chapterAnimOpening = false;
    }

    /// <summary>
    /// A drag hides the avatar detail, holds the foreground timer far below zero until the next
    /// centring, and closes any open foreground.
    /// </summary>
    void onDragStarted()
    {
        stagePlayerAvatarManager.CanelAvatarDetail();
        _dragInterval = -999;
        SceneMapChapter lastSelectChapoterComp = GetChapter(_lastSelectChapter);

        if (_chapterStay)
        {
            _chapterStay = false;
            if (_chapterAnimOpening) {
                lastSelectChapoterComp.CloseForeGround(false);
            }
            else {
                lastSelectChapoterComp.CloseForeGround(true);
            }
        }


    }

    /// <summary>
    /// Destroys the chapter panels; GetChapter then returns null for the destroyed entries, since
    /// it tests each one as a Unity object.
    /// </summary>
    public void ClearBigMap()
    {
        NORDETIATools.clearNode(goChapterNode);
    }

    /// <summary>
    /// helper method
    /// </summary>
    public GameObject GetLevelPosObj(int level)
    {
        int currentChapter = 1;
        int currentStar = level;
        GameObject levelObj = null;
        foreach (SceneMapChapter chapter in _lstChapterComp)
        {
            if (currentStar <= (chapter.lstLevelPos.Count))
            {
                if (chapter.lstLevelPos[currentStar - 1] != null)
                {
                    levelObj = chapter.lstLevelPos[currentStar - 1].gameObject;
                    return levelObj;
                }
            }
            else
            {
                currentStar -= chapter.lstLevelPos.Count;
                ++currentChapter;
            }
        }
        return levelObj;
    }

    /// <summary>
    /// Levels at or above BranchStar resolve to the branch icon of the drag chapter; others are
    /// found in the chapter that holds them, which is queried by the global id.
    /// </summary>
    public StageIcon2D GetStageComp(int level) {
        if (level >= WZLZDefine.BranchStar) {
            StageIcon2D iconComp = GetChapter(_currentDragChapter).GetBranchComp();
            return iconComp;
        }

        int currentChapter = 1;
        int currentStar = level;
        foreach (SceneMapChapter chapter in _lstChapterComp)
        {
            if (currentStar <= (chapter.lstLevelPos.Count))
            {
                if (chapter.lstLevelPos[currentStar - 1] != null)
                {
                    StageIcon2D stageComp = chapter.GetStageComp(level);
                    if (stageComp != null)
                    {
                        return stageComp;
                    }
                }
            }
            else
            {
                currentStar -= chapter.lstLevelPos.Count;
                ++currentChapter;
            }
        }
        return null;
    }

    /// <summary>
    /// 1-based lookup; out-of-range numbers and destroyed components both return null.
    /// </summary>
    public SceneMapChapter GetChapter(int chapter)
    {
        if (chapter < 1 || chapter > _lstChapterComp.Count)
        {
            return null;

        }

        if(_lstChapterComp[chapter - 1]){
            return _lstChapterComp[chapter - 1];
        }
        else {
            return null;
        }
        
    }

#region resume function

    /// <summary>
    /// Entry after returning from a game: reads the selected stage, difficulty and first-complete
    /// flag, blocks input, records achievements and starts the completion chain, which later lifts
    /// the block.
    /// </summary>
    public void ResumeBigMap() {

        int stageId = WZLZDataManager.Instance().SelectedStage;
        WZLZStageDifficulty difficult = WZLZDataManager.Instance().SelectedStageDifficult;
        bool isFirst = WZLZDataManager.Instance().FirstComplete;

        _playerMapController.SetScreenBlock(true);


        SceneMapChapter chapterComp = GetChapter(_currentDragChapter);
        if (chapterComp == null)
        {
            return;
        }
    

        AchievementManager.Instance().CheckStageProgress(difficult, isFirst);
        WZLZDataManager.Instance().SaveAchievementsData();
        playStageComplete(stageId, difficult, isFirst);
        if (difficult == WZLZStageDifficulty.Endless && WZLZDataManager.Instance().BestScoreInEndless) {
            _playerMapController.UpdateEndlessDialogScore(stageId);
        }

        // Resets the idle timer so the finger hint waits its full delay after returning.
        SetWaitTime(0);
    }



    /// <summary>
    /// Sets the close option unless a restart is pending. A first clear plays rewards and the icon
    /// change, then continues: normal stages go to goOnPlayStageComplete after friends or a delay,
    /// other modes to doAfterStagePlay. A repeat clear goes to doAfterStagePlay at once.
    /// </summary>
    void playStageComplete(int stageID, WZLZStageDifficulty difficult, bool isFirst) {
       
        if (WZLZSceneManager.PopGameSceneOption != PopGameOption.RestartGameAfterClose) {
            setPopGameOption(difficult, isFirst);
        }
       
        if (isFirst)
        {
            if (difficult != WZLZStageDifficulty.Branch) {
                refreshUnLock();
            }
            

            
            StageIcon2D currentStageComp = GetStageComp(stageID);


            // Branch icons are positioned through their parent, so the parent's position is used
            // as the reward start.
            Vector3 localPos = (difficult == WZLZStageDifficulty.Branch ? currentStageComp.transform.parent.localPosition : currentStageComp.transform.localPosition);
            
            // The returned reward time delays the icon change so it starts after the flights.
            float getAnimTime = playGetStageRewardAnim(difficult, localPos);

            if (difficult == WZLZStageDifficulty.Normal) {
                currentStageComp.PlayStageChange(getAnimTime, difficult, null, false);
                currentStageComp.ShowSkinReward(stageID);
                List<UserInfo> friendlist = stagePlayerAvatarManager.GetFriendsInfoInStage(stageID);
                if (friendlist == null) {
                    // With no friends to show, the chain continues half a second after the reward
                    // time.
                    Invoke("goOnPlayStageComplete", getAnimTime + 0.5f);
                }
                else {
                    stagePlayerAvatarManager.ShowPassFriend(stageID, friendlist, new NORDETIATools.commonCallback(goOnPlayStageComplete), getAnimTime + 0.7f);
                }
            }
            else if (difficult == WZLZStageDifficulty.Branch) {
                currentStageComp.PlayStageChange(getAnimTime, difficult, new NORDETIATools.commonCallback(doAfterStagePlay), false);
            }
            else {
                // Modes other than normal and branch get 0.3 seconds more before the change.
                currentStageComp.PlayStageChange(getAnimTime + 0.3f, difficult, new NORDETIATools.commonCallback(doAfterStagePlay), false);
            }
        }
        else {
            doAfterStagePlay();
        }
       
    }

    /// <summary>
    /// Continues a first normal clear from fresh data: updates the latest stage, queues hints
    /// (chapter pass, skin, endless, tools), moves the avatar, may open the chapter's branch, and
    /// animates the next stage icon, whose callback ends the chain.
    /// </summary>
    void goOnPlayStageComplete() {

        int currentStage = WZLZDataManager.Instance().SelectedStage;
        WZLZStageDifficulty difficult = WZLZDataManager.Instance().SelectedStageDifficult;
        bool isFirst = WZLZDataManager.Instance().FirstComplete;
        StageIcon2D currentStageComp = GetStageComp(currentStage);

        float extraDelayTime = 0f;
        
        _lastStageId = WZLZDataManager.Instance().GetLastStageId();
        int newChapterNum = getChapter(_lastStageId);
        float midTime = 0f;
        //游戏通关
        if (_lastStageId >= WZLZDefine.MaxStage && currentStage >= WZLZDefine.MaxStage)
        {
            Invoke("doAfterStagePlay", extraDelayTime);
            return;
        }
        //chapter unlock
        NORDETIATools.commonCallback callBack = new NORDETIATools.commonCallback(doAfterStagePlay);
        // When the latest stage has moved to another chapter the chapter-pass dialog takes over,
        // and the null callback stops the next-stage icon from also calling doAfterStagePlay;
        // delayturnChapter invokes it instead.
        if (newChapterNum != _currentShowChapter && isFirst)
        {
            Invoke("showDialogChapterPass", extraDelayTime + 0.5f);
            callBack = null;
        }


        int openLab = 5;
        if (_lastStageId == openLab) {
            Invoke("showFirstSkinHint", extraDelayTime);
        }
        if (_lastStageId == (WZLZDefine.OpenEndless + 1)) {
            Invoke("showUnlockEndless", extraDelayTime);
        }
        //tools unlock
        if (isShowToolsUnlock()) {
            Invoke("showToolsUnlock", extraDelayTime);
        }


        stagePlayerAvatarManager.PlayScrewAnimDelay(Mathf.Max(extraDelayTime, 0), true);

        //nextStage appear
        stagePlayerAvatarManager.DelayMoveNextStage(extraDelayTime + 0.5f);

        int branchStageId = WZLZConfigManager.sharedConfigManager().GetBranchStageID(newChapterNum);
        StageConfig branchStageConfig = WZLZConfigManager.sharedConfigManager().getStageConfigEx(branchStageId, WZLZStageDifficulty.Branch);
        // The chapter's branch opens on the clear of the stage whose number equals its starNeed.
        if (branchStageConfig != null && currentStage == branchStageConfig.starNeed) {
            SceneMapChapter chapterComp = GetChapter(newChapterNum);
            chapterComp.NewBranchOpenDelay(extraDelayTime + 0.8f);
        }

        StageIcon2D nextStageComp = GetStageComp(_lastStageId);
        // The next icon changes 1.8 seconds after the avatar move begins.
        nextStageComp.PlayStageChange(extraDelayTime + 0.5f + 1.3f + midTime, difficult, callBack, true);
    }

    /// <summary>
    /// Runs before the jump, so _currentShowChapter is still the chapter just passed; closing the
    /// dialog calls jumpNewChapter.
    /// </summary>
    void showDialogChapterPass() {

        int chapterId = _currentShowChapter;

        GameObject unlockDialogObj = WZLZSpriteFactory.sharedPrefabManager().CreateDialogHardUnlock(transform.parent.gameObject);
        DialogHardUnlock dialogComp = unlockDialogObj.GetComponent<DialogHardUnlock>();

        dialogComp.Show(chapterId, new NORDETIATools.commonCallback(jumpNewChapter), null);
    }

    /// <summary>
    /// The OpenLab stage never shows the tools dialog; other stages show it when the lab reports a
    /// tool unlocked there.
    /// </summary>
    bool isShowToolsUnlock() {
        int stageId = WZLZDataManager.Instance().SelectedStage;
        if (stageId == WZLZDefine.OpenLab) {
            return false;
        }

        int toolsType = ResearchLabManager.SharedResearchLabItemManager().GetUnlockToolInStage(stageId);
        if (toolsType != (int)WZLZGameItemType.None) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows the unlock dialog for the tool given by the selected stage, in front at z -900.
    /// </summary>
    void showToolsUnlock() {
        int stageId = WZLZDataManager.Instance().SelectedStage;

        int toolsType = ResearchLabManager.SharedResearchLabItemManager().GetUnlockToolInStage(stageId);
        if (toolsType != (int)WZLZGameItemType.None) {
            WZLZGameItem toolConfig = WZLZConfigManager.sharedConfigManager().GetGameItemConfig((WZLZGameItemType)toolsType);
            GameObject unlockDialogObj = NGUITools.AddChild(transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogUnLockTools);
            unlockDialogObj.transform.localPosition = new Vector3(0, 0, -900);
            DialogUnLockTools dialogComp = unlockDialogObj.GetComponent<DialogUnLockTools>();
            string content = LocalTextManager.SharedTextManager().GetText(LocalTextIndex.UnlockItemTitle, toolConfig._chineseName);
            string hint = LocalTextManager.SharedTextManager().GetText(LocalTextIndex.UnlockItemTitle, toolConfig._chineseName);
            dialogComp.Show(content, hint, toolConfig._spriteName);
        }
    }

    /// <summary>
    /// The guide record makes this alert appear once; it is marked complete before the dialog is
    /// shown.
    /// </summary>
    void showUnlockEndless() {
        //检查是否已经解锁
        bool isEndless = GuideManager.SharedGuideManager().CheckGuideIsComplete(WZLZDefine.EndlessUnlockRecord);
        if (isEndless == false) {
            WZLZDataManager.Instance().CompleteGuide(WZLZDefine.EndlessUnlockRecord);
            GameObject go = WZLZSpriteFactory.sharedPrefabManager().CreateDialogAlert(transform.parent.parent.gameObject);
            DialogAlert dialogComp = go.GetComponent<DialogAlert>();
            string content = LocalTextManager.SharedTextManager().GetText(LocalTextIndex.EndlessUnlock);
            string hint = LocalTextManager.SharedTextManager().GetText(LocalTextIndex.EndlessUnlock);
            dialogComp.Show(content, hint, null, null, false, 2);
        }
    }

    /// <summary>
    /// Shows the fixed skin introduction in the tools unlock dialog, at z -900.
    /// </summary>
    void showFirstSkinHint() {

        WZLZGameItemType skinType = WZLZGameItemType.Skin95;
        GameObject unlockDialogObj = NGUITools.AddChild(transform.parent.gameObject, WZLZSpriteFactory.sharedPrefabManager().prefabDialogUnLockTools);
        unlockDialogObj.transform.localPosition = new Vector3(0, 0, -900);
        DialogUnLockTools dialogComp = unlockDialogObj.GetComponent<DialogUnLockTools>();
        WZLZGameItem skinConfig = WZLZConfigManager.sharedConfigManager().GetGameItemConfig(skinType);
        string name = LocalTextManager.SharedTextManager().GetItemName(skinType);
        string content = LocalTextManager.SharedTextManager().GetText(LocalTextIndex.IntroSkinHeadTitle, name);
        string hint = LocalTextManager.SharedTextManager().GetText(LocalTextIndex.IntroSkinHeadTitle, name);
        dialogComp.Show(content, hint, skinConfig._spriteName);
    }

    /// <summary>
    /// A first normal clear leaves the option as it is; a first branch clear jumps to the next
    /// stage after closing; every other case stays on the map.
    /// </summary>
    void setPopGameOption(WZLZStageDifficulty difficult, bool isFirst)
    {

        if (isFirst && difficult == WZLZStageDifficulty.Normal)
        {
            return;
        }
        if (isFirst && difficult == WZLZStageDifficulty.Branch)
        {
            WZLZSceneManager.PopGameSceneOption = PopGameOption.JumpNextStageAfterClose;
        }
        else
        {
            WZLZSceneManager.PopGameSceneOption = PopGameOption.StayInBigMap;
        }
    }

    /// <summary>
    /// Refreshes lock states of the drag chapter and its neighbours, skipping those that do not
    /// exist at the edges.
    /// </summary>
    void refreshUnLock()
    {

        SceneMapChapter curChapter = GetChapter(_currentDragChapter);
        SceneMapChapter lastChapter = GetChapter(_currentDragChapter - 1);
        SceneMapChapter nextChapter = GetChapter(_currentDragChapter + 1);

        if (curChapter != null)
        {

            curChapter.RefreshStageUnLock();
        }

        if (lastChapter != null)
        {
            lastChapter.RefreshStageUnLock();
        }

        if (nextChapter != null)
        {
            nextChapter.RefreshStageUnLock();
        }
    }

    /// <summary>
    /// Flies the clear's base resource, then each reward slot, 0.3 seconds apart, and returns the
    /// total wait. E.g. gold and gem rewards give delays 0.3 and 0.6, plus 1.9 when the progress
    /// panel is shown (2.5) or 1.8 otherwise (2.4). Stamina rewards are added at once and add no
    /// time.
    /// </summary>
    float playGetStageRewardAnim(WZLZStageDifficulty difficult, Vector3 startPos) {
        float delayTime = 0;

        StageRewardConfig rewardConfig = WZLZDataManager.Instance().ToGetStageReward;
        
        float eachResourceTime = 0.3f;
        bool needShowProgress = false;
        // The progress panel is brought out only when it is not already stretched and the mode is
        // not branch; it is hidden again after the whole sequence.
        if (!_playerMapController._hudInfo.GetProgressStretch() && difficult != WZLZStageDifficulty.Branch) {          
            Invoke("delayShowProgressPanel", 0.7f);
            needShowProgress = true;
        }

        if (difficult == WZLZStageDifficulty.Normal) {
            int resourceType = (int)WZLZResourceType.Star;
            StartCoroutine(delayPlayCollectResource(0, startPos, resourceType, 1));
        }
        else if (difficult == WZLZStageDifficulty.Hard) {
            int rainbowType = (int)WZLZResourceType.Rainbow;
            StartCoroutine(delayPlayCollectResource(0, startPos, rainbowType, 1));
        }
        else if (difficult == WZLZStageDifficulty.SuperStar) {
            int wingType = (int)WZLZResourceType.Wing;
            StartCoroutine(delayPlayCollectResource(0, startPos, wingType, 1));
        }

        // With no pending reward only the base flight plays and no wait is returned.
        if (rewardConfig == null) {
            return delayTime;
        }

        if (rewardConfig.rewardType1 != (int)WZLZResourceType.None) {
            if (rewardConfig.rewardType1 == (int)WZLZResourceType.Stamina) {
                addResource(rewardConfig.rewardType1, rewardConfig.rewardNum1);
            }
            else {
                delayTime += eachResourceTime;
                StartCoroutine(delayPlayCollectResource(delayTime, startPos, rewardConfig.rewardType1, rewardConfig.rewardNum1));
            }

          
        }
        if (rewardConfig.rewardType2 != (int)WZLZResourceType.None) {
            if (rewardConfig.rewardType2 == (int)WZLZResourceType.Stamina) {
                addResource(rewardConfig.rewardType2, rewardConfig.rewardNum2);
            }
            else {
                delayTime += eachResourceTime;
                StartCoroutine(delayPlayCollectResource(delayTime, startPos, rewardConfig.rewardType2, rewardConfig.rewardNum2));
            }

            
        }
        if (rewardConfig.rewardType3 != (int)WZLZResourceType.None) {
            if (rewardConfig.rewardType3 == (int)WZLZResourceType.Stamina) {
                addResource(rewardConfig.rewardType3, rewardConfig.rewardNum3);
            }
            else {
                delayTime += eachResourceTime;
                StartCoroutine(delayPlayCollectResource(delayTime, startPos, rewardConfig.rewardType3, rewardConfig.rewardNum3));
            }

          
        }
        if (rewardConfig.rewardType4 != (int)WZLZResourceType.None) {
            if (rewardConfig.rewardType4 == (int)WZLZResourceType.Stamina) {
                addResource(rewardConfig.rewardType4, rewardConfig.rewardNum4);
            }
            else {
                delayTime += eachResourceTime;
                StartCoroutine(delayPlayCollectResource(delayTime, startPos, rewardConfig.rewardType4, rewardConfig.rewardNum4));
            }

           
        }

        if (needShowProgress) {
            float totalProgressShowAni = 1.2f + 0.7f;
            delayTime += totalProgressShowAni;
            Invoke("delayHideProgressPanel", delayTime);
        }
        else {
            if (delayTime > 0) {
                float waitForCenter = 0.7f + 1.1f;
                delayTime += waitForCenter; 
            }
        }
        // Clears the pending reward so a later call cannot grant it again.
        WZLZDataManager.Instance().ToGetStageReward = null;
        return delayTime;
    }

    /// <summary>
    /// Waits, then starts one resource flight; used so several flights can be staggered.
    /// </summary>
    IEnumerator delayPlayCollectResource(float delay, Vector3 pos, int resourceType, int value) {
        yield return new WaitForSeconds(delay);
        playCollectResource(pos, resourceType, value);
    }

    void delayShowProgressPanel() {
        _playerMapController._hudInfo.ProgressPanelShow();     
    }
    void delayHideProgressPanel() {
        _playerMapController._hudInfo.ProgressPanelHide();
    }

    /// <summary>
    /// The icon is created under the HUD with z set to 0; it flies for 1.3 seconds, and its
    /// callback grants the resource.
    /// </summary>
    void playCollectResource(Vector3 pos, int resourceType, int value) {
        GameObject goResource = WZLZSpriteFactory.sharedPrefabManager().CreateResourceIcon(_playerMapController._hudInfo.gameObject);
        goResource.transform.localPosition = new Vector3(pos.x, pos.y, 0);

        goResource.GetComponent<ResourceMoveAnim>().Play(resourceType, value, 1.3f, 0f, 30f, new NORDETIATools.commonCallbackResource(collectResourceCallBack));
    }

    /// <summary>
    /// Grants the resource when the icon arrives, then pulses the matching HUD element; any type
    /// not listed pulses the bag.
    /// </summary>
    void collectResourceCallBack(Vector3 pos, int resourceType, int value) {
        addResource(resourceType, value);

        if (resourceType == (int)WZLZResourceType.Gold) {
            playGoldChangeAnim();
        }
        else if (resourceType == (int)WZLZResourceType.Gem) {
            playGemChangeAnim();
        }
        else if (resourceType == (int)WZLZResourceType.Stamina) {
            playStaminaChangeAnim();
        }
        else if (resourceType == (int)WZLZResourceType.Star) {
            playStarChangeAnim();
        }
        else if (resourceType == (int)WZLZResourceType.Rainbow) {
            playRainbowChangeAnim();
        }
        else if (resourceType == (int)WZLZResourceType.Wing) {
            playWingChangeAnim();
        }
        else {
            playBagChangeAnim();
        }
       
    }

    /// <summary>
    /// Shows a pop-up for a resource change 30 units above the given HUD position.
    /// </summary>
    public void PlayPopResource(Vector3 pos, int resourceType, int value) {

        GameObject goResource = WZLZSpriteFactory.sharedPrefabManager().CreatePopResource(_playerMapController._hudInfo.gameObject);
        goResource.transform.localPosition = new Vector3(pos.x, pos.y, 0);
        goResource.transform.localPosition = goResource.transform.localPosition + new Vector3(0, 30, 0);

        UIPopResourceItem popComp = goResource.GetComponent<UIPopResourceItem>();
        popComp.PopResource((WZLZResourceType)resourceType, value);
    }

    /// <summary>
    /// Star, rainbow and wing add nothing here; other types not listed are cast to game item types
    /// and added to the bag.
    /// </summary>
    void addResource(int resourceType, int value) {
        if (resourceType == (int)WZLZResourceType.Gold) {
            WZLZDataManager.Instance().AddGold((uint)value);
        }
        else if (resourceType == (int)WZLZResourceType.Gem) {
            WZLZDataManager.Instance().AddGem((uint)value);
        }
        else if (resourceType == (int)WZLZResourceType.Stamina) {
            WZLZDataManager.Instance().AddStamina((uint)value);
        }
        else if (resourceType == (int)WZLZResourceType.Star || resourceType == (int)WZLZResourceType.Rainbow
        || resourceType == (int)WZLZResourceType.Wing) {
            //nothing to do
        }
        else {
            WZLZGameItemType itemType = (WZLZGameItemType)resourceType;
            WZLZDataManager.Instance().AddGameItem(itemType, value);
        }
    }

    /// <summary>
    /// Centres the chapter after the delay and, after a first clear, continues to doAfterStagePlay
    /// half a second later.
    /// </summary>
    IEnumerator delayturnChapter(float delay, int chapter)
    {
        yield return new WaitForSeconds(delay);
        SceneMapChapter sceneMapChapter = GetChapter(chapter);
        _uiCenter.CenterOn(sceneMapChapter.transform);


        WZLZStageDifficulty difficult = WZLZDataManager.Instance().SelectedStageDifficult;
        bool isFirst = WZLZDataManager.Instance().FirstComplete;
        if (isFirst)
        {
            Invoke("doAfterStagePlay", 0.5f);
        }
    }

    /// <summary>
    /// Final step of the completion chain: a triggered guide takes over, otherwise the pop-game
    /// option decides to stay, open the next stage, or restart the current one; each path lifts the
    /// screen block.
    /// </summary>
    void doAfterStagePlay()
    {
        //检查引导

        if (_playerMapController.CheckGuideTrigger())
        {
            _playerMapController.SetScreenBlock(false);
            return;
        }

        
        if (WZLZSceneManager.PopGameSceneOption == PopGameOption.StayInBigMap)
        {
            _playerMapController.SetScreenBlock(false);

        }
        else if (WZLZSceneManager.PopGameSceneOption == PopGameOption.JumpNextStageAfterClose)
        {
            WZLZStageDifficulty diff = WZLZDataManager.Instance().SelectedStageDifficult;
            int stage = WZLZDataManager.Instance().SelectedStage + 1;
            float delayTime = 0.36f;

            // After a branch the next stage opens without an unlock check; a normal next stage
            // opens only when stageIsOpen passes.
            if (diff == WZLZStageDifficulty.Branch) {
                Invoke("jumpNextStage", delayTime);
            }
            else if (stageIsOpen(stage, WZLZStageDifficulty.Normal)) {
                delayTime = 0.2f;
                Invoke("jumpNextStage", 0.2f);
            }
            else {
                _playerMapController.SetScreenBlock(false);
            }
        
        }
        else if (WZLZSceneManager.PopGameSceneOption == PopGameOption.RestartGameAfterClose)
        {
            restartCurrentStage();
        }
        else
        {
            _playerMapController.SetScreenBlock(false);
        }
    }
    /// <summary>
    /// Lifts the block, presses the next stage's icon, and opens its branch or normal start dialog;
    /// stops when the stage has no config.
    /// </summary>
    void jumpNextStage() {

        //close screen block
        _playerMapController.SetScreenBlock(false);

        int stage = WZLZDataManager.Instance().SelectedStage + 1;
        StageIcon2D stageComp = GetStageComp(stage);
        if (stageComp) {
            stageComp._animButton.Play("PressUp");
        }
        if (stage >= WZLZDefine.BranchStar) {
            StageConfig stageConfig = WZLZConfigManager.sharedConfigManager().getStageConfig(stage, WZLZStageDifficulty.Branch);
            if (stageConfig == null) {
                return;
            }
            branchEnterClick(stage);
        }
        else {
            StageConfig stageConfig = WZLZConfigManager.sharedConfigManager().getStageConfig(stage, WZLZStageDifficulty.Normal);
            if (stageConfig == null) {
                return;
            }
            stageIconClick(stage);
            
        }
    }

    /// <summary>
    /// Reopens the start dialog of the stage just played, choosing branch or normal by the
    /// BranchStar threshold.
    /// </summary>
    void restartCurrentStage()
    {
        //close screen block
        _playerMapController.SetScreenBlock(false);

        int stage = WZLZDataManager.Instance().SelectedStage;
        if (stage >= WZLZDefine.BranchStar)
        {
            branchEnterClick(stage);
        }
        else
        {
            stageIconClick(stage);
        }
    }


    void playStaminaChangeAnim()
    {
        _playerMapController._hudInfo.PlayStaminaPanelAnim();
    }

    void playGoldChangeAnim()
    {
        _playerMapController._hudInfo.PlayGoldPanelAnim();
    }

    void playGemChangeAnim()
    {
        _playerMapController._hudInfo.PlayGemPanelAnim();
    }

    void playExpChangeAnim() {
        _playerMapController._hudInfo.PlayLevelPanelAnim();
    }

    void playStarChangeAnim()
    {
        _playerMapController._hudInfo.PlayStarPanelAnim();       
        _playerMapController._hudInfo.UpdateStageProgressInfo();
    }
    void playRainbowChangeAnim()
    {
        _playerMapController._hudInfo.PlayRainbowPanelAnim();
        _playerMapController._hudInfo.UpdateStageProgressInfo();
    }
    void playWingChangeAnim()
    {
        _playerMapController._hudInfo.PlayWingPanelAnim();
        _playerMapController._hudInfo.UpdateStageProgressInfo();
    }

    void playBagChangeAnim()
    {
        _playerMapController._hudInfo.PlayBagBtnAnim();
    }

    /// <summary>
    /// Idle timer for the finger hint. Blocking, the first stage, another chapter in view, a closed
    /// foreground or open overlays hold it at 0 or 2 seconds, so the finger appears after 5 idle
    /// seconds and hides when the timer drops below 5.
    /// </summary>
    void updateMapWaitting() {

        float waittingTime = 5f;
        int ignoreChildNum = 4;
        _totalWaitTime += Time.deltaTime;
        // Only a positive timer is reset here.
        if (_playerMapController.goScreenBlock.activeSelf || _lastStageId == 1) {
            if (_totalWaitTime > 0) {
                _totalWaitTime = 0;
            }
        }

        if (getChapter(_lastStageId) != _currentShowChapter || !_chapterStay) {
            if (_totalWaitTime > 2) {
                _totalWaitTime = 2;
            }
        }
        if (!_chapterStay) {
            _playerMapController.CloseSpeak();
        }

        // More than four children under the controller, the scaled menu or the debug menu count as
        // overlays that cap the timer and close the speech.
        if (_playerMapController.transform.childCount > ignoreChildNum || _playerMapController.goNodeMenu.transform.Find("Scale").gameObject.activeSelf
            || _playerMapController.goNodeDebugMenu.activeSelf) {
                if (_totalWaitTime > 2) {
                    _totalWaitTime = 2;
                }
                _playerMapController.CloseSpeak();
        }

        if (_totalWaitTime > waittingTime && !nodeFinger.activeSelf ){
            setFingerClick(true);
            return;
        }

        if (_totalWaitTime < waittingTime && nodeFinger.activeSelf) {
            setFingerClick(false);
            return;
        }
       
       
    }

    /// <summary>
    /// Overwrites the idle timer; ResumeBigMap passes 0.
    /// </summary>
    void SetWaitTime(float time) {
        _totalWaitTime = time;
    }

    /// <summary>
    /// Builds the finger armature only when the node has no child and disposes it when hiding.
    /// </summary>
    void setFingerClick(bool isActive) {
        if (isActive) {
            nodeFinger.SetActive(true);
            if (nodeFinger.transform.childCount < 1) {
                createFingerClick();
            }
        }
        else {
            nodeFinger.SetActive(false);
            if (nodeFinger.transform.childCount > 0) {
                stopFingerClick();
            }
        }
    }

    /// <summary>
    /// Places the finger animation at the latest stage's icon, offset by (70, -30, -100), scales x
    /// and y to 120 while keeping z, and draws it on the highlight layer; returns with a warning
    /// when the armature cannot be built.
    /// </summary>
    void createFingerClick()
    {
        int reduceSize = 120;

        _armatureFinger = DragonBones.UnityFactory.factory.BuildArmatureComponent("Small_Finger", null, null, null);
        if (_armatureFinger == null) {
            Debug.LogWarning("Can NOT Find DragonBone Small_Finger ");
            return;
        }
        GameObject goArmatureClick = _armatureFinger.gameObject;
        StageIcon2D stageComp = GetStageComp(_lastStageId);
        goArmatureClick.transform.parent = nodeFinger.transform;
        goArmatureClick.transform.localPosition = stageComp.transform.localPosition + new Vector3(70f, -30f, -100f);

        goArmatureClick.transform.localEulerAngles = Vector3.zero;
        Vector3 lastScale = goArmatureClick.transform.localScale;
        goArmatureClick.transform.localScale = new Vector3(reduceSize, reduceSize, lastScale.z);

        _armatureFinger.sortingLayerName = WZLZDefine.HightLightLayer1;

        _armatureFinger.animation.Play("finger2",-1);
        
    }

    /// <summary>
    /// Disposes the current finger armature if one exists.
    /// </summary>
    void stopFingerClick() {

        if (_armatureFinger != null) {
            _armatureFinger.Dispose(true);
        }
    }




#endregion

}
