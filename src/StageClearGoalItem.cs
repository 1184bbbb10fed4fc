/*
 * Shows one stage-clear goal as an icon plus a number label. init builds the icon from a shared
 * prefab chosen by the goal type, keeps the target count in _goalNum and sets the starting look, a
 * brown "x{goal}" label beside the icon. PlayAnimMoveToPanel then tweens the item, icon and label
 * toward their after-positions. When that time is up, animMoveDone turns the label white and shows
 * progress as "done/goal"; later progress comes through updateNum with the remaining count.
 */
using UnityEngine;
using WuZiLianZhu;

public class StageClearGoalItem : MonoBehaviour {

    /// <summary>
    /// Icon instance created by init. It stays null when the goal type has no icon, and the sizing
    /// and tweens read it.
    /// </summary>
    private GameObject goSprite;

    public GameObject goNumber;

    public GameObject goDoneIcon;

    private int _goalNum;

    /// <summary>
    /// Start and end placements in local coordinates: the label moves from x 48 at 0.7 scale to x
    /// -33 at 0.86, and the icon moves from x -20 to x -110.
    /// </summary>
    private Vector3 _labelBeforeSize = new Vector3(0.7f, 0.7f, 0.7f);
    private Vector3 _labelAfterSize = new Vector3(0.86f, 0.86f, 0.86f);
    private Vector3 _labelBeforePos = new Vector3(48f, 0f, 0f);
    private Vector3 _labelAfterPos = new Vector3(-33f, 0f, 0f);

    private Vector3 _spriteBeforePos = new Vector3(-20f, 0f, 0f);
    private Vector3 _spriteAfterPos = new Vector3(-110f, 0f, 0f);

    /// <summary>
    /// Label color for the starting state, given as 0–255 channel values divided by 255.
    /// </summary>
    private Color _labelColor = new Color(133.0f/255.0f, 93.0f/255.0f, 76.0f/255.0f);

    public void init(WZLZStageClearGoal goal)
    {
        WZLZClearModeType type = (WZLZClearModeType)goal.type;

        // prefab only receives the shared prefab asset returned by the creators; the icon actually
        // shown is the child kept in goSprite.
        GameObject prefab = null;
        if (type == WZLZClearModeType.ElementALv5)
        {
            prefab = createSpriteBall(BallColor.Red, false);
        }
        else if (type == WZLZClearModeType.ElementBLv5)
        {
            prefab = createSpriteBall(BallColor.Blue, false);
        }
        else if (type == WZLZClearModeType.ElementCLv5)
        {
            prefab = createSpriteBall(BallColor.Green, false);
        }
        else if (type == WZLZClearModeType.ElementDLv5)
        {
            prefab = createSpriteBall(BallColor.Yellow, false);
        }
        else if (type == WZLZClearModeType.ElementELv5)
        {
            prefab = createSpriteBall(BallColor.CadetBlue, false);
        }
        else if (type == WZLZClearModeType.ElementFLv5)
        {
            prefab = createSpriteBall(BallColor.Salmon, false);
        }
        else if (type == WZLZClearModeType.ElementGLv5)
        {
            prefab = createSpriteBall(BallColor.RosyBrown, false);
        }
        else if (type == WZLZClearModeType.ElementASpecial)
        {
            prefab = createSpriteBall(BallColor.Red, true);
        }
        else if (type == WZLZClearModeType.ElementBSpecial)
        {
            prefab = createSpriteBall(BallColor.Blue, true);
        }
        else if (type == WZLZClearModeType.ElementCSpecial)
        {
            prefab = createSpriteBall(BallColor.Green, true);
        }
        else if (type == WZLZClearModeType.ElementDSpecial)
        {
            prefab = createSpriteBall(BallColor.Yellow, true);
        }
        else if (type == WZLZClearModeType.ElementESpecial)
        {
            prefab = createSpriteBall(BallColor.CadetBlue, true);
        }
        else if (type == WZLZClearModeType.ElementFSpecial)
        {
            prefab = createSpriteBall(BallColor.Salmon, true);
        }
        else if (type == WZLZClearModeType.ElementGSpecial)
        {
            prefab = createSpriteBall(BallColor.RosyBrown, true);
        }
        else if (type == WZLZClearModeType.Jelly)
        {
            prefab = createSpritJelly();
        }
        else if (type == WZLZClearModeType.ElementAny)
        {
            prefab = createSpritAnyBall();
        }
        else if (type == WZLZClearModeType.Stone)
        {
            prefab = createSpritStone();
        }
        else if (type == WZLZClearModeType.Caterpillar)
        {
            LivingTile caterpillar = new LivingTile(0, 0, LivingTileType.Caterpillar, 1, 1);
            prefab = createSpriteLivingTile(caterpillar);
        }
        else if (type == WZLZClearModeType.FlyBug)
        {
            LivingTile flyBug = new LivingTile(0, 0, LivingTileType.FlyBug, 1, 1);
            prefab = createSpriteLivingTile(flyBug);
        }
        else if (type == WZLZClearModeType.BigGuy)
        {
            LivingTile bigGuy = new LivingTile(0, 0, LivingTileType.BigGuy, 1, 1);
            prefab = createSpriteLivingTile(bigGuy);
        }
        else
        {
            // An unmatched type only logs a warning, so no icon is made and goSprite stays null.
            TTPLogger.LogWarning("WZLZClearModeType Error: " + type);
        }

        _goalNum = goal.value;
        // Here updateNum mainly sets the done icon, shown only when the goal value is 0;
        // setBeforeGoals then replaces its text.
        updateNum(goal.value);
        setBeforeGoals();
    }

    /// <summary>
    /// num is the remaining count, and the label shows how many are done, so goal 20 with num 5
    /// reads "15/20". At 0 the done icon is shown and the item is deactivated and reactivated, so
    /// its components get OnDisable and OnEnable.
    /// </summary>
    public void updateNum(int num)
    {
        UILabel lblNum = goNumber.GetComponent<UILabel>();
        int pInt = _goalNum - num;//反向
        lblNum.text = "" + pInt + "/" + _goalNum;

        if (num == 0)
        { 
            goDoneIcon.SetActive(true);
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }
        else
        {
            goDoneIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Builds a BallTile model at 0,0 with the color and special flag, then binds it to a child
    /// made from the shared ball prefab. The child goes on the top sort layer and its collider
    /// object is switched off.
    /// </summary>
    private GameObject createSpriteBall(BallColor color, bool isSpecial)
    {
        BallTile bt = new BallTile(0, 0, color);
        bt.SetIsSpecial(isSpecial);

        GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBallTile;
        goSprite = NGUITools.AddChild(this.gameObject, prefab);
        SpriteBall ball = goSprite.GetComponent<SpriteBall>();
        ball.SetBall(bt);
        ball.SetSortLayer(WZLZDefine.TopLayer, 1);
        ball.goCollider.SetActive(false);

        return prefab;
    }

    private GameObject createSpritJelly()
    {
        GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabJellyTile;
        goSprite = NGUITools.AddChild(this.gameObject, prefab);
        SpriteJellyTile sjt = goSprite.GetComponent<SpriteJellyTile>();
        UISprite uiSp = sjt.goSprite.GetComponent<UISprite>();
        sjt.goCollider.SetActive(false);

        return prefab;
    }

    private GameObject createSpritStone()
    {
        GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabWall;
        goSprite = NGUITools.AddChild(this.gameObject, prefab);
        SpriteWall wall = goSprite.GetComponent<SpriteWall>();
        wall.goCollider.SetActive(false);

        return prefab;
    }

    /// <summary>
    /// Health is set to 2 before the model is bound, the armature animation is stopped so the icon
    /// stays still, and BigGuy is shrunk to 0.7 scale.
    /// </summary>
    private GameObject createSpriteLivingTile(LivingTile lt)
    {
        GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabLivingTile;
        goSprite = NGUITools.AddChild(this.gameObject, prefab);
        lt.SetBlood(2);
        SpriteLiving spLiving = goSprite.GetComponent<SpriteLiving>();
        spLiving.SetLivingTile(lt);
        spLiving.goCollider.SetActive(false);
        spLiving.SetSortLayer(WZLZDefine.TopLayer, 1);
        if(spLiving._armature != null)
        {
            spLiving._armature.animation.Stop(null);
        }

        if (lt.GetLivingType() == LivingTileType.BigGuy)
        {
            goSprite.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }

        return prefab;
    }

    private GameObject createSpritAnyBall()
    {
        GameObject prefab = WZLZSpriteFactory.sharedPrefabManager().prefabAnyBall;
        goSprite = NGUITools.AddChild(this.gameObject, prefab);
        SpriteTile spTile = goSprite.GetComponent<SpriteTile>();
        spTile.goCollider.SetActive(false);

        return prefab;
    }

    /// <summary>
    /// Starting look: the label sits at its before-position and scale in the brown color with
    /// "x{goal}", e.g. "x20", and the icon sits at its before-position.
    /// </summary>
    private void setBeforeGoals()
    {
        setSpriteSize(1f);

        goNumber.transform.localPosition = _labelBeforePos;
        goNumber.transform.localScale = _labelBeforeSize;
        if(goSprite != null)
        {
            goSprite.transform.localPosition = _spriteBeforePos;
        }

        UILabel lblNum = goNumber.GetComponent<UILabel>();
        lblNum.color = _labelColor;
        lblNum.text = "x" + _goalNum;
    }

    /// <summary>
    /// All tweens share the duration and easeInBack, in local coordinates. The whole item moves to
    /// pos and is scaled to size only when an icon exists, while the icon and label move within the
    /// item. animMoveDone is invoked by name after duration.
    /// </summary>
    public void PlayAnimMoveToPanel(Vector3 pos, Vector3 size, float duration)
    {
        if (goSprite != null)
        {
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", size, "islocal", true,
            "time", duration, "easetype", iTween.EaseType.easeInBack));
        }

        //MoveItem
        iTween.MoveTo(this.gameObject, iTween.Hash("position", pos, "islocal", true,
                "time", duration, "easetype", iTween.EaseType.easeInBack));

        //MoveIcon
        iTween.MoveTo(goSprite, iTween.Hash("position", _spriteAfterPos, "islocal", true,
        "time", duration, "easetype", iTween.EaseType.easeInBack));

        //MoveNum
        iTween.MoveTo(goNumber, iTween.Hash("position", _labelAfterPos, "islocal", true,
        "time", duration, "easetype", iTween.EaseType.easeInBack));

        iTween.ScaleTo(goNumber, iTween.Hash("scale", _labelAfterSize, "islocal", true,
        "time", duration, "easetype", iTween.EaseType.easeInBack));

        Invoke("animMoveDone", duration);
    }

    private void setSpriteSize(float size)
    {
        if (goSprite != null)
        {
            SpriteTile spTile = goSprite.GetComponent<SpriteTile>();
            if (spTile != null)
            {
                spTile.SetScale(size);
            }

            // Depth 101 sets the icon UISprite's drawing order within its NGUI panel.
            UISprite uiSprite = spTile.goSprite.GetComponent<UISprite>();
            uiSprite.depth = 101;
        }
    }

    /// <summary>
    /// Toggling the label off and on makes it run OnDisable and OnEnable after the color change.
    /// updateNum with the full goal then shows "0/goal" and hides the done icon, unless the goal is
    /// 0.
    /// </summary>
    private void animMoveDone()
    {
        UILabel lblNum = goNumber.GetComponent<UILabel>();
        lblNum.color = Color.white;

        goNumber.SetActive(false);
        goNumber.SetActive(true);

        updateNum(_goalNum);
    }
}
