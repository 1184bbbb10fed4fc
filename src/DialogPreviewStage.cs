/*
 * Draws a read-only preview of a stage's board from its StageConfig. It first draws the edges,
 * then a 9 by 9 grid of base cells that skips those marked invisible, then each of the config's
 * tile lists in turn. Show offers the OK button, while ShowInShop swaps in the buy button with the
 * gem cost. Awake wires the buy button to the same handler as OK.
 */
using UnityEngine;
using WuZiLianZhu;
using NorvaLin;

public class DialogPreviewStage : TTPDialogBase
{
    public StagePreviewItem previewComp;
    public GameObject nodeBoard;
    public GameObject nodeEdge;
    public UILabel lblGem;
    public GameObject btnBuy;

    protected override void Awake()
    {
        base.Awake();
        if (btnBuy != null)
        {
            // += adds to any listener the button already has.
            UIEventListener.Get(btnBuy.gameObject).onClick += btnOkClick;
        }
    }

    public void Show(StageConfig cfg, string title, TTPTools.commonCallback cbOk, TTPTools.commonCallback cbClose)
	{
		lblTitle.text = title;
		hr = cbOk;
		hs = cbClose;

        updateBoard(cfg);
        doShowDialog();

        btnOk.gameObject.SetActive(true);
        btnBuy.SetActive(false);
    }

    public void ShowInShop(StageConfig cfg, string title, int cost, TTPTools.commonCallback cbOk, TTPTools.commonCallback cbClose)
    {
        lblTitle.text = title;
        hr = cbOk;
        hs = cbClose;

        updateBoard(cfg);
        doShowDialog();
        btnOk.gameObject.SetActive(false);
        btnBuy.SetActive(true);

        lblGem.text = cost.ToString();
 
    }

    private void updateBoard(StageConfig cfg)
    {
        // Clear All Node
        TTPTools.clearNode(nodeBoard);
        // nodeEdge
        createBoardEdge(cfg);


        // The grid is fixed at 9 by 9; a cell is drawn unless some tile in lstBoardTiles at that x
        // and y has type Invisible, so an invisible tile at (0,0) leaves that cell empty.
        for (int i = 0; i < 9; i++)
        {
            for (int j = 0; j < 9; j++)
            {
                // Invisible
                bool isInvisible = false;
                foreach (BoardTile tile in cfg.lstBoardTiles)
                {
                    if (i == tile.GetX() && j == tile.GetY() && tile.GetType() == BoardTileType.Invisible)
                    {
                        isInvisible = true;
                    }
                }
                if (!isInvisible)
                {
                    BoardTile tile = new BoardTile(i, j);
                    previewComp.InitTileSprite(tile, nodeBoard);
                } 
            }
        }

        // The layers are added to nodeBoard after the base cells, in this fixed order.
        foreach (WallTile tile in cfg.lstWallTiles)
        {
            previewComp.InitTileSprite(tile, nodeBoard);
        }
        foreach (BallTile tile in cfg.lstBallTiles)
        {
            previewComp.InitTileSprite(tile, nodeBoard);
        }
        foreach (JellyTile tile in cfg.lstJellyTile)
        {
            previewComp.InitTileSprite(tile, nodeBoard);
        }

        foreach (SpecialTile tile in cfg.lstSpecialTile)
        {
            previewComp.InitTileSprite(tile, nodeBoard);
        }
        foreach (CoveredTile tile in cfg.lstCoveredTile)
        {
            previewComp.InitTileSprite(tile, nodeBoard);
        }
        foreach (LivingTile tile in cfg.lstLivingTile)
        {
            previewComp.InitTileSprite(tile, nodeBoard);
        }

        foreach (FloorTile tile in cfg.lstFloorTile)
        {
            previewComp.InitTileSprite(tile, nodeBoard);
        }
    }

    private void createBoardEdge(StageConfig cfg)
    {
		BoardEdgeCreator helper = new BoardEdgeCreator();
		// A Board is built from the config only to feed the edge helper; nodeEdge is passed for
		// both node arguments.
		Board board = new Board();
		board.InitWithConfig(cfg);
        helper.Init(board, nodeEdge, nodeEdge);
    }
}
