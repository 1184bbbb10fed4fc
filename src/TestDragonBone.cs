/*
 * Test harness for DragonBones balls. Start loads skeleton and texture atlas data into the shared
 * UnityFactory. Button handlers then spawn a ball prefab under goParent with a random colour and
 * position, or replay a random animation on a ball. goBall keeps only the most recent ball, so the
 * animation button acts on that one alone.
 */
using System;
using UnityEngine;
using WuZiLianZhu;

public class TestDragonBone : MonoBehaviour {
    public GameObject goParent;
    public GameObject prefabDragonBone;

    GameObject goBall;
    void Start () {
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/BirdAndCentaur/skeleton");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/BirdAndCentaur/texture");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/Green/NewProject_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/Green/NewProject_tex");

        initDragonBone ();
    }
    /// <summary>
    /// Loads seven named ball sets as skeleton-then-atlas pairs, each taken from its own subfolder
    /// under DragonBone/SpriteBall.
    /// </summary>
    private void initDragonBone()
    {
        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Angry/Angry_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Angry/Angry_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Coward/Coward_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Coward/Coward_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Determined/Determined_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Determined/Determined_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Hate/Hate_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Hate/Hate_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Love/love_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Love/love_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Sad/Sad_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Sad/Sad_tex");

        DragonBones.UnityFactory.factory.LoadDragonBonesData("DragonBone/SpriteBall/Smile/Smile_ske");
        DragonBones.UnityFactory.factory.LoadTextureAtlasData("DragonBone/SpriteBall/Smile/Smile_tex");
    }

    public void BtnClick()
    {
        Debug.Log("BtnClick");
        createDragonBall ();
    }

    void createDragonBall()
    {
        // Integer Range excludes its upper bound, so only values 0 to 6 are cast to BallColor.
        int color = UnityEngine.Random.Range(0, 7);
        BallColor color2 = (BallColor)color;
        Debug.Log("createDragonBall: " + color2);
        GameObject ball = NGUITools.AddChild(goParent, prefabDragonBone);
        goBall = ball;

        // The tile only carries the chosen colour into SetBall; its two leading arguments are
        // fixed at 0.
        BallTile tile = new BallTile(0, 0, color2);

        SpriteBallDragon sb = ball.GetComponent<SpriteBallDragon>();
        sb.SetBall(tile);

        sb.PlayAnim("move", 1);

        setRandPos(ball);
    }

    void setRandPos(GameObject go)
    {
        // The upper bound is exclusive, so each coordinate falls between -300 and 299 local units.
        int x = UnityEngine.Random.Range(-300, 300);
        int y = UnityEngine.Random.Range(-300, 300);

        Vector3 pos = new Vector3(x, y, 0);
        go.transform.localPosition = pos;
    }

    void PlayBallAnim()
    {
        
    }

    public void OnBtnAnimClick()
    {
        // Returns until BtnClick has spawned a ball; a destroyed ball also compares equal to null
        // under Unity's overloaded equality.
        if (goBall == null)
            return;

        SpriteBallDragon sb = goBall.GetComponent<SpriteBallDragon>();
        if (sb == null)
            return;

        // dirIndex ranges from -1 to 5 inclusive and is passed straight to PlayAnim.
        int dirIndex = UnityEngine.Random.Range(-1, 6);

        // actionIndex is 1, 2 or 3, so each action has equal odds. 1 keeps move, 2 selects
        // disappear and 3 selects idle.
        int actionIndex = UnityEngine.Random.Range(1, 4);
        string action = "move";
        if (actionIndex == 2)
            action = "disappear";
        else if (actionIndex == 3)
            action = "idle";
        Debug.Log(action + ":" + dirIndex);
        sb.PlayAnim(action, dirIndex);
    }
}
