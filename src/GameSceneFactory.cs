/*
 * Builds the scene objects that display each kind of board tile. Every Create method takes a
 * pooled instance of a prefab from the shared prefab manager under the given parent and places it
 * at the tile's board position. It then binds the tile model to the prefab's view component and
 * names the object by kind and grid coordinates. Positions come from
 * WZLZGameSceneController.GetPosByTile, shifted for clapboards (half a tile gap toward their
 * direction) and for big living tiles (centred over their footprint). The class keeps no state of
 * its own, so one instance can serve every call.
 */
using UnityEngine;

public class GameSceneFactory
{
	public GameSceneFactory()
	{

	}

    /// <summary>
    /// Creates the basic board cell view; clickability defaults to true and can be turned off by
    /// the caller. The press and drag delegates may be null and are handed to the view unchanged.
    /// The name follows "SpriteTile" + X + "_" + Y, so a tile at (3, 5) becomes "SpriteTile3_5".
    /// </summary>
    public GameObject CreateBoardTile(GameObject parent, WuZiLianZhu.BoardTile tile, bool isClickable = true, WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabSpriteTile;
        // Position, view state, callbacks and name are all assigned after this call on every use,
        // so none of them is left as the prefab or a previous user set it.
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(tile);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<WuZiLianZhu.SpriteTile>();
        // Init is called before any of the setters, and the other methods that call Init keep that
        // same order.
        view.Init();
        view.SetTile(tile);
        view.SetIsClickable(isClickable);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteTile" + tile.GetX() + "_" + tile.GetY();

        return go;
    }

    /// <summary>
    /// Wall views are always made clickable; unlike CreateBoardTile there is no parameter to change
    /// that. The same wall tile is passed as both arguments of SetWallView.
    /// </summary>
    public GameObject CreateWalllSprite(GameObject parent, WuZiLianZhu.WallTile tile, WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabWall;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(tile);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<WuZiLianZhu.SpriteWall>();
        view.Init();
        view.SetWallView(tile, tile);
        view.SetIsClickable(true);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteWall" + tile.GetX() + "_" + tile.GetY();

        return go;
    }

    /// <summary>
    /// Jelly views take no callbacks and are always non-clickable. The jelly level is read from the
    /// tile here and passed in alongside it.
    /// </summary>
    public GameObject CreateJellyTile(GameObject parent, WuZiLianZhu.JellyTile tile)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabJellyTile;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(tile);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<WuZiLianZhu.SpriteJellyTile>();
        view.Init();
        // The level is read once at creation; later changes reach the view only through whatever
        // the view itself does with the tile it holds.
        view.SetJelly(tile, tile.GetJellylevel());
        view.SetIsClickable(false);
        go.name = "SpriteJellyTile" + tile.GetX() + "_" + tile.GetY();

        return go;
    }

    /// <summary>
    /// Gateways are display-only: no callbacks are wired and clickability is forced off. The view
    /// is configured directly with SetGateway, with no Init call before it.
    /// </summary>
    public GameObject CreateGateway(GameObject parent, WuZiLianZhu.SpaceTile gateway)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabGateway;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(gateway);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteGateway>();
        view.SetGateway(gateway);
        view.SetIsClickable(false);
        go.name = "SpriteGateway" + gateway.GetX() + "_" + gateway.GetY();
        return go;
    }

    /// <summary>
    /// Unlike most pieces, a clapboard is not placed at its tile's centre but on the edge computed
    /// by getClapoardPos from its direction.
    /// </summary>
    public GameObject CreateClapBoard(GameObject parent, WuZiLianZhu.SpaceTile clapboard)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabClapBoard;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getClapoardPos(clapboard);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteClapboard>();
        view.SetClapboard(clapboard);
        view.SetIsClickable(false);
        go.name = "SpriteClapboard" + clapboard.GetX() + "_" + clapboard.GetY();
        return go;
    }

    /// <summary>
    /// Chooses the prefab and the position by living type. BigGuy uses its own prefab and is
    /// centred over its whole footprint via GetBigGuyPos. Every other type uses the single-cell
    /// prefab at the tile's own position.
    /// </summary>
    public GameObject CreatelivingTile(GameObject parent, WuZiLianZhu.LivingTile lt, WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        GameObject go = null;
        if(lt.GetLivingType() == WuZiLianZhu.LivingTileType.BigGuy)
        {
            var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBigGuy;
            go = ObjectPoolManager.CreatePooled(parent, prefab);
            var localPos = GetBigGuyPos(lt);
            go.transform.localPosition = localPos;
        }
        else
        {
            var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabLivingTile;
            go = ObjectPoolManager.CreatePooled(parent, prefab);
            var localPos = getPosByTile(lt);
            go.transform.localPosition = localPos;
        }
        // Both prefabs must carry a SpriteLiving component, since the same setup runs for either
        // branch. Clickability is not set here, so it stays as the view has it.
        var view = go.GetComponent<WuZiLianZhu.SpriteLiving>();
        view.Init();
        view.SetLivingTile(lt);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        // For a BigGuy, X and Y are the anchor cell that GetBigGuyPos offsets from, not the centre
        // where the sprite is drawn.
        go.name = "SpriteLivingTile" + lt.GetX() + "_" + lt.GetY();
        return go;
    }

    /// <summary>
    /// Standard ball view built from prefabBallTile with a SpriteBall component. CreateBallSpriteDB
    /// is the alternative that uses a different prefab and component.
    /// </summary>
    public GameObject CreateBallSprite(GameObject parent, WuZiLianZhu.BallTile ball, WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBallTile;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(ball);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<WuZiLianZhu.SpriteBall>();
        view.Init();
        view.SetBall(ball);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteBall" + ball.GetX() + "_" + ball.GetY();

        return go;
    }

    /// <summary>
    /// Same steps as CreateBallSprite but with prefabBallTileDB and a SpriteBallDragon component.
    /// </summary>
    public GameObject CreateBallSpriteDB(GameObject parent, WuZiLianZhu.BallTile ball, WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBallTileDB;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(ball);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteBallDragon>();
        view.Init();
        view.SetBall(ball);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        // The name uses the same "SpriteBall" prefix as CreateBallSprite, so the two kinds cannot
        // be told apart by GameObject name.
        go.name = "SpriteBall" + ball.GetX() + "_" + ball.GetY();

        return go;
    }

    /// <summary>
    /// Windmills get neither callbacks nor an explicit clickability setting, so input handling is
    /// whatever the view does by default.
    /// </summary>
    public GameObject CreateWindmill(GameObject parent, WuZiLianZhu.SpecialTile windmill)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabWindmill;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(windmill);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteWindmill>();
        view.Init();
        view.SetWindmill(windmill);
        go.name = "SpriteWindmill" + windmill.GetX() + "_" + windmill.GetY();

        return go;
    }

    /// <summary>
    /// Ink is made clickable and receives the caller's press and drag delegates.
    /// </summary>
    public GameObject CreateInk(GameObject parent, WuZiLianZhu.SpecialTile ink, WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabInk;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(ink);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteInk>();
        view.Init();
        view.SetInk(ink);
        view.SetIsClickable(true);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteInk" + ink.GetX() + "_" + ink.GetY();

        return go;
    }

    /// <summary>
    /// Conveyor floor tiles, like windmills, are built without callbacks or a clickability call.
    /// </summary>
    public GameObject CreateConveyor(GameObject parent, WuZiLianZhu.FloorTile conveyor)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabConveyorTile;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(conveyor);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteConveyorTile>();
        view.Init();
        view.SetConveyor(conveyor);
        go.name = "SpriteConveyorTile" + conveyor.GetX() + "_" + conveyor.GetY();

        return go;
    }

    /// <summary>
    /// Space bombs are display-only: clickability is forced off and no delegates are accepted.
    /// </summary>
    public GameObject CreateSpaceBomb(GameObject parent, WuZiLianZhu.SpecialTile spaceBomb)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabSpaceBomb;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(spaceBomb);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteSpaceBomb>();
        view.Init();
        view.setSpaceBomb(spaceBomb);
        view.SetIsClickable(false);
        go.name = "SpriteSpaceBomb" + spaceBomb.GetX() + "_" + spaceBomb.GetY();

        return go;
    }

    /// <summary>
    /// Bombs are always clickable and forward the optional press and drag delegates.
    /// </summary>
    public GameObject CreateBomb(GameObject parent, WuZiLianZhu.SpecialTile bombTile, WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabBomb;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(bombTile);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteBomb>();
        view.Init();
        view.SetBomb(bombTile);
        view.SetIsClickable(true);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteBomb" + bombTile.GetX() + "_" + bombTile.GetY();

        return go;
    }

    /// <summary>
    /// Stick grenades follow the same clickable, callback-forwarding pattern as bombs.
    /// </summary>
    public GameObject CreateStickGrenade(GameObject parent, WuZiLianZhu.SpecialTile stickGrenade, 
        WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabStickGrenade;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(stickGrenade);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteStickGrenade>();
        view.Init();
        view.SetStickGrenade(stickGrenade);
        view.SetIsClickable(true);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteStickGrenade" + stickGrenade.GetX() + "_" + stickGrenade.GetY();

        return go;
    }

    /// <summary>
    /// Covered tiles are clickable and get the caller's delegates, but are placed at a fixed depth
    /// rather than the board's z.
    /// </summary>
    public GameObject CreateCoverdTile(GameObject parent, WuZiLianZhu.CoveredTile ct,
        WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabCoveredTile;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(ct);
        // Only x and y come from the board position; z is replaced by -20, so the cover sits at a
        // different depth from other pieces on the same cell, which keep the z from GetPosByTile.
        go.transform.localPosition = new Vector3(localPos.x, localPos.y, -20f);
        var view = go.GetComponent<WuZiLianZhu.SpriteCoveredTile>();
        view.Init();
        view.SetCoveredTile(ct); 
        view.SetIsClickable(true);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteCoverdTile" + ct.GetX() + "_" + ct.GetY();

        return go;
    }

    /// <summary>
    /// Ink bottles are clickable and forward the optional press and drag delegates.
    /// </summary>
    public GameObject CreateInkBottle(GameObject parent, WuZiLianZhu.SpecialTile inkBottle,
        WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabInkBottle;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(inkBottle);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteInkBottle>();
        view.Init();
        view.SetInkBottle(inkBottle);
        view.SetIsClickable(true);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteInkBottle" + inkBottle.GetX() + "_" + inkBottle.GetY();

        return go;
    }

    /// <summary>
    /// Box special tiles use prefabSpecialTileBox and are named with the "SpriteBoxTile" prefix.
    /// </summary>
    public GameObject CreateBox(GameObject parent, WuZiLianZhu.SpecialTile box,
        WuZiLianZhu.SpritePressDelegate cbPress = null, WuZiLianZhu.SpriteDragDelegate cbDrag = null)
    {
        var prefab = WZLZSpriteFactory.sharedPrefabManager().prefabSpecialTileBox;
        GameObject go = ObjectPoolManager.CreatePooled(parent, prefab);
        var localPos = getPosByTile(box);
        go.transform.localPosition = localPos;
        var view = go.GetComponent<SpriteBox>();
        view.Init();
        view.SetBoxTile(box);
        view.SetIsClickable(true);
        view.SetOnPressCallback(cbPress);
        view.SetOnDragCallback(cbDrag);
        go.name = "SpriteBoxTile" + box.GetX() + "_" + box.GetY();

        return go;
    }

    /// <summary>
    /// Moves the clapboard from its cell centre by half a tile gap toward its direction, placing it
    /// on the border with the neighbouring cell. With a gap of 80, ColUp adds 40 to y, ColDown
    /// subtracts 40 from y, RowLeft subtracts 40 from x and RowRight adds 40 to x. Any other
    /// direction returns the unshifted centre, and z is never changed.
    /// </summary>
    private Vector3 getClapoardPos(WuZiLianZhu.SpaceTile clapboard)
    {
        Vector3 pos = getPosByTile(clapboard);
        Vector3 localPos = pos;
        float tileLocalGap = WZLZDefine.TileGap;
        var dir = clapboard.GetDirection();
        if (dir == WuZiLianZhu.Direction.ColUp)
        {
            localPos = pos + new Vector3(0f, tileLocalGap / 2f, 0f);
        }
        else if (dir == WuZiLianZhu.Direction.ColDown)
        {
            localPos = pos - new Vector3(0f, tileLocalGap / 2f, 0f);
        }
        else if (dir == WuZiLianZhu.Direction.RowLeft)
        {
            localPos = pos - new Vector3(tileLocalGap / 2f, 0f, 0f);
        }
        else if (dir == WuZiLianZhu.Direction.RowRight)
        {
            localPos = pos + new Vector3(tileLocalGap / 2f, 0f, 0f);
        }
        return localPos;
    }

    /// <summary>
    /// Instance wrapper over the controller's static position lookup; every single-cell placement
    /// in this class goes through it.
    /// </summary>
    private Vector3 getPosByTile(WuZiLianZhu.TileBase tile)
    {
        Vector3 pos = WZLZGameSceneController.GetPosByTile(tile);
        return pos;
    }

    /// <summary>
    /// Returns the centre of a multi-cell living tile's footprint, assuming the footprint extends
    /// toward +x and +y from the anchor cell's position. The offset on each axis is (size - 1) / 2
    /// tile gaps. With a gap of 80 and a 2x3 tile, x moves by 0.5 * 80 = 40 and y by 1 * 80 = 80. A
    /// size of 1 gives no offset. The division uses 2.0f, so odd sizes yield whole-gap offsets and
    /// even sizes half-gap ones. The method is static so it can be called without a factory
    /// instance, and it keeps the anchor's z.
    /// </summary>
    public static Vector3 GetBigGuyPos(WuZiLianZhu.LivingTile lt)
    {
        Vector3 pos = WZLZGameSceneController.GetPosByTile(lt);
        int sizeX = lt.GetSizeX();
        int sizeY = lt.GetSizeY();
        float gap = WZLZDefine.TileGap;
        float posX = pos.x + (sizeX - 1) / 2.0f * gap;
        float posY = pos.y + (sizeY - 1) / 2.0f * gap;
        Vector3 newPos = new Vector3(posX, posY, pos.z);

        return newPos;
    }
}
