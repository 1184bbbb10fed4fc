/*
 * Builds stage configs for endless mode and rolls the tiles that arrive on each turn.
 * GetStageConfig looks up a stage's EndlessConfig, loads its tiled map, and attaches the per-level
 * rows that GetEndlessStageLevelConfig parses from a CSV resource. Stage 1 is also seeded with six
 * random balls. GenerateNextTiles turns a level row plus the current board counts into
 * per-category probabilities, zeroing any category whose cap is reached. generate then rolls three
 * tiles against those probabilities laid end to end.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;


/// <summary>
/// One stage's metadata. StageFile becomes the map data file name, and ConfigFile names the CSV
/// under the WZLZConfig resources that holds the per-level rows.
/// </summary>
public class EndlessConfig
{
    public int StageId;
    public int UnlockScore;
    public int UnLockStar;
    public string StageFile;
    public string ConfigFile;

    public string Icon;
    public string Name;
    public string Desc;
}

/// <summary>
/// One parsed CSV row. The fields are read in exactly this column order, so adding or moving a
/// column means changing the parser to match.
/// </summary>
public class EndlessStageLevelConfig
{
    public int Level;
    public int LevelMaxScore;
    public int BallColorCount;
    public float SpecialBallProb;
    public float BombBallProb;
    public float RainbowProb;

    public int MaxWallCount;

    public float WallLv1Prob;
    public float WallLv2Prob;
    public float WallLv3Prob;

    public int MaxInkBottleCount;
    public float InkBottleProb;

    public int MaxLivingCount;
    public float CaterpillarProb;
    public float FlyBugProb;

    public int TotalBadTileCount;

    public float SilverBoxProb;
    public float GoldBoxProb;
    public float DiamonBoxProb;

    public int MaxBoxCount;
}

public class EndlessModeHelper
{
    /// <summary>
    /// Returns null, after logging a warning, when the stage id has no EndlessConfig. Difficulty is
    /// fixed at 6 for every endless stage.
    /// </summary>
    public static WuZiLianZhu.StageConfig GetStageConfig(int stageId)
    {
        EndlessConfig endlessConfig = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetEndlessConfigByStageId(stageId);
        if (endlessConfig == null)
        {
            TTPLogger.LogWarning("Cant Find EndlessConfig, ID: " + stageId);
            return null;
        }

        WuZiLianZhu.StageConfig cfg = new WuZiLianZhu.StageConfig();
        cfg.id = stageId;
        cfg.difficult = 6;
        cfg.stageMode = WuZiLianZhu.WZLZStageMode.Endless;
        cfg.dataFileName = endlessConfig.StageFile;
        // cfg goes in by ref, so the call may replace the instance; the level list is attached
        // only after it returns.
        WuZiLianZhu.WZLZConfigManager.sharedConfigManager().LaterLoadTiledMapData(ref cfg, WZLZStageDifficulty.Endless);

        // If parsing failed this list can be empty, and stage 1 then fails in the seeding step,
        // which reads element 0.
        cfg.lstEndlessStageLevelConfig = GetEndlessStageLevelConfig(stageId);

        if (stageId == 1)
        {
            cfg = addRandomNewBallForEndlessStage1(cfg);
        }

        return cfg;
    }

    /// <summary>
    /// Seeds stage 1 with six balls: two batches of three tiles are rolled, and each ball is placed
    /// on a distinct random cell.
    /// </summary>
    private static WuZiLianZhu.StageConfig addRandomNewBallForEndlessStage1(WuZiLianZhu.StageConfig cfg)
    {
        List<WuZiLianZhu.TileBase> lstNextTiles = new List<WuZiLianZhu.TileBase>();
        for (int i = 0; i < 2; i++)
        {
            // Passing counts at the bad-tile total and the box cap closes those caps, so only balls
            // are rolled here.
            EndlessStageLevelConfig firstLevel = cfg.lstEndlessStageLevelConfig[0];
            List<WuZiLianZhu.TileBase> lst = GenerateNextTiles(firstLevel, firstLevel.TotalBadTileCount, 0, 0, firstLevel.MaxBoxCount);
            lstNextTiles.AddRange(lst);
        }
        List<int> lstRnd = new List<int>();
        // Rejection sampling: a duplicate cell is rerolled until six distinct values in 0..79 are
        // collected.
        while (true)
        {
            int rndNum = UnityEngine.Random.Range(0, 80);
            if (lstRnd.Contains(rndNum)) { continue; }
            else
            {
                lstRnd.Add(rndNum);
                if (lstRnd.Count >= 6) { break; }
            }
        }

        for (int i = 0; i < 6; i++)
        {
            int iPos = lstRnd[i];
            // The cell maps to a 9-wide grid, so 40 becomes row 4, column 4. Because Range
            // excludes 80, row 8 column 8 is never chosen.
            int row = iPos / 9;
            int col = iPos % 9;

            WuZiLianZhu.BallTile ball = (WuZiLianZhu.BallTile)lstNextTiles[i];
            // generate builds every tile at (0, 0), so each ball has to be moved to its chosen
            // cell here.
            ball.SetPos(new WuZiLianZhu.TileBase(row, col));
            cfg.lstBallTiles.Add(ball);
        }

        return cfg;
    }

    /// <summary>
    /// True when the score is strictly greater than at least one entry, so a score of 50 against
    /// [80, 40] passes. An empty list, or ties with every entry, give false.
    /// </summary>
    public static bool IsInBestScore(int score, List<int> lstScore)
    {
        foreach (int s in lstScore)
        {
            if (score > s)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when the stage is unknown; otherwise returns whatever rows parsed before any
    /// failure.
    /// </summary>
    public static List<EndlessStageLevelConfig> GetEndlessStageLevelConfig(int stageId)
    {
        EndlessConfig endlessConfig = WuZiLianZhu.WZLZConfigManager.sharedConfigManager().GetEndlessConfigByStageId(stageId);
        if (endlessConfig == null)
        {
            TTPLogger.LogWarning("Cant Find EndlessConfig, ID: " + stageId);
            return null;
        }

        string configName = endlessConfig.ConfigFile;
        List<EndlessStageLevelConfig> lst = new List<EndlessStageLevelConfig>();

        int i = 0;
        int j = 0;

        try
        {
            TextAsset file = Resources.Load("WZLZConfig/" + configName) as TextAsset;
            // The grid is indexed [column, row]. Row 0 is skipped as a header, and the loop stops
            // before GetUpperBound(1), so the row at that last index is not read.
            string[ , ] svgGrid = CSVReader.SplitCsvGrid(file.text);

            for (i = 1; i < svgGrid.GetUpperBound(1); i++)
            {
                EndlessStageLevelConfig cfg = new EndlessStageLevelConfig();
                // j advances once per field, so after a failure it holds the column after the bad
                // one, and i holds the row; both are logged below.
                j = 0;

                cfg.Level = int.Parse(svgGrid[j++, i]);
                cfg.LevelMaxScore = int.Parse(svgGrid[j++, i]);
                cfg.BallColorCount = int.Parse(svgGrid[j++, i]);
                cfg.SpecialBallProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.BombBallProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.RainbowProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.MaxWallCount = int.Parse(svgGrid[j++, i]);
                cfg.WallLv1Prob = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.WallLv2Prob = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.WallLv3Prob = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.MaxInkBottleCount = int.Parse(svgGrid[j++, i]);
                cfg.InkBottleProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.MaxLivingCount = int.Parse(svgGrid[j++, i]);
                cfg.CaterpillarProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.FlyBugProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.TotalBadTileCount = int.Parse(svgGrid[j++, i]);
                cfg.SilverBoxProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.GoldBoxProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.DiamonBoxProb = float.Parse(svgGrid[j++, i], CultureInfo.InvariantCulture);
                cfg.MaxBoxCount = int.Parse(svgGrid[j++, i]);

                lst.Add(cfg);
            }

        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
            Debug.Log(i + "-" + j);
        }

        return lst;
    }

    /// <summary>
    /// Linear search by Level. It returns the first match, or null when the list is null or no row
    /// has that level.
    /// </summary>
    public static EndlessStageLevelConfig GetEndlessStageLevelConfig(WuZiLianZhu.StageConfig cfg, int level)
    {
        if (cfg.lstEndlessStageLevelConfig == null) { return null; }
        foreach (EndlessStageLevelConfig c in cfg.lstEndlessStageLevelConfig)
        {
            if (c.Level == level)
            {
                return c;
            }
        }

        return null;
    }

    /// <summary>
    /// Special, bomb and rainbow ball chances always apply. Bad tiles can appear only while walls,
    /// ink bottles and living tiles together number fewer than TotalBadTileCount, and each kind is
    /// further gated by its own cap. Boxes are gated separately by MaxBoxCount. Any zeroed chance
    /// passes to plain balls. Example: TotalBadTileCount 5 with 2 walls, 1 ink bottle and 2 living
    /// tiles totals 5, so no bad tile can appear, even if walls are under MaxWallCount.
    /// </summary>
    public static List<WuZiLianZhu.TileBase> GenerateNextTiles(EndlessStageLevelConfig cfg, int crtWallCount, int crtInkBottleCount, int crtLivingCount, int crtBoxCount)
    {
        float specialBallProb = cfg.SpecialBallProb;
        float bombBallProb = cfg.BombBallProb;
        float rainbowProb = cfg.RainbowProb;

        float wallLv1Prob = 0f;
        float wallLv2Prob = 0f;
        float wallLv3Prob = 0f;

        float inkBottleProb = 0;

        float caterpillarProb = 0;
        float flyBugProb = 0;

        float silverBoxProb = 0f;
        float goldBoxProb = 0f;
        float diamonBoxProb = 0f;

        int totalBadTile = crtWallCount + crtInkBottleCount + crtLivingCount;
        if (totalBadTile < cfg.TotalBadTileCount)
        {
            wallLv1Prob = crtWallCount < cfg.MaxWallCount ? cfg.WallLv1Prob : 0;
            wallLv2Prob = crtWallCount < cfg.MaxWallCount ? cfg.WallLv2Prob : 0;
            wallLv3Prob = crtWallCount < cfg.MaxWallCount ? cfg.WallLv3Prob : 0;

            inkBottleProb = crtInkBottleCount < cfg.MaxInkBottleCount ? cfg.InkBottleProb : 0;

            caterpillarProb = crtLivingCount < cfg.MaxLivingCount ? cfg.CaterpillarProb : 0;
            flyBugProb = crtLivingCount < cfg.MaxLivingCount ? cfg.FlyBugProb : 0;
        }

        if (crtBoxCount < cfg.MaxBoxCount)
        {
            silverBoxProb = cfg.SilverBoxProb;
            goldBoxProb = cfg.GoldBoxProb;
            diamonBoxProb = cfg.DiamonBoxProb;
        }

        return generate(cfg.BallColorCount, specialBallProb, bombBallProb, rainbowProb, wallLv1Prob, wallLv2Prob, wallLv3Prob, inkBottleProb, caterpillarProb, flyBugProb, silverBoxProb, goldBoxProb, diamonBoxProb);
    }

    private static List<WuZiLianZhu.TileBase> generate(int ballColorCount, float specialBallProb, float bombBallProb, float rainbowProb, float wallLv1Prob, float wallLv2Prob, float wallLv3Prob, float inkBottleProb, float caterpillarProb, float flyBugProb, 
        float silverBoxProb, float goldenBoxProb, float diamondBoxProb)
    {
        List<WuZiLianZhu.TileBase> lstTile = new List<WuZiLianZhu.TileBase>();
        // Three tiles per call, each with its own roll; the thresholds are the same on every pass.
        for (int i = 0; i < 3; i++)
        {
            float rndValue = UnityEngine.Random.value;

            //each ball color is equal prob
            float prob1 = specialBallProb;//rndValue in [0, prob1), special ball
            float prob2 = specialBallProb + bombBallProb;// rndValue in [prob1, prob2), bomb ball
            float prob3 = prob2 + rainbowProb;// rndValue in [prob2, prob3), rainbow ball
            float prob4 = wallLv1Prob + prob3;// rndValue in [prob3, prob4), wall lv1 bad tile
            float prob5 = wallLv2Prob + prob4;// rndValue in [prob4, prob5), wall lv2 bad tile
            float prob6 = wallLv3Prob + prob5;// rndValue in [prob5, prob6), wall lv3 bad tile
            float prob91 = inkBottleProb + prob6;// rndValue in [prob6, prob91), ink bottle bad tile
            float prob92 = caterpillarProb + prob91;// rndValue in [prob91, prob92), caterpillar bad tile
            float prob93 = flyBugProb + prob92;// rndValue in [prob92, prob93), fly bug bad tile
            float prob100 = silverBoxProb + prob93;// rndValue in [prob93, prob100), silver box
            // A roll in [prob100, prob101) gives a golden box, and a roll in [prob101, prob102)
            // gives a diamond box.
            float prob101 = goldenBoxProb + prob100;
            float prob102 = diamondBoxProb + prob101;
            // A color is drawn for every tile, even when the tile turns out not to be a colored
            // ball. The int Range excludes its upper bound, so colors run from 0 to ballColorCount
            // - 1.
            WuZiLianZhu.BallColor normalColor = (WuZiLianZhu.BallColor)UnityEngine.Random.Range(0, ballColorCount);
            if (rndValue < prob1)
            {
                WuZiLianZhu.BallTile tile = new WuZiLianZhu.BallTile(0, 0, normalColor);
                tile.SetIsSpecial(true);
                lstTile.Add(tile);
            }
            else if (rndValue < prob2)
            {
                WuZiLianZhu.BallTile tile = new WuZiLianZhu.BallTile(0, 0, normalColor);
                // The int Range gives a bomb type from 1 to 4; 0 and 5 are never picked.
                WuZiLianZhu.BombType type = (WuZiLianZhu.BombType)Random.Range(1, 5);
                tile.SetBallBomb(type);
                lstTile.Add(tile);
            }
            else if (rndValue < prob3)
            {
                // Rainbow balls take no color, so normalColor goes unused on this branch.
                WuZiLianZhu.BallTile tile = new WuZiLianZhu.BallTile(0, 0, WuZiLianZhu.BallType.Rainbow);
                lstTile.Add(tile);
            }
            else if (rndValue < prob4)
            {
                WuZiLianZhu.WallTile tile = new WuZiLianZhu.WallTile(0, 0, WuZiLianZhu.WallTileType.Primary, WuZiLianZhu.WallEquipType.Empty);
                lstTile.Add(tile);
            }
            else if (rndValue < prob5)
            {
                WuZiLianZhu.WallTile tile = new WuZiLianZhu.WallTile(0, 0, WuZiLianZhu.WallTileType.Medium, WuZiLianZhu.WallEquipType.Empty);
                lstTile.Add(tile);
            }
            else if (rndValue < prob6)
            {
                WuZiLianZhu.WallTile tile = new WuZiLianZhu.WallTile(0, 0, WuZiLianZhu.WallTileType.Hight, WuZiLianZhu.WallEquipType.Empty);
                lstTile.Add(tile);
            }
            else if (rndValue < prob91)
            {
                WuZiLianZhu.SpecialTile tile = new WuZiLianZhu.SpecialTile(0, 0, WuZiLianZhu.SpecialTileType.InkBottle);
                lstTile.Add(tile);
            }
            else if (rndValue < prob92)
            {
                WuZiLianZhu.LivingTile tile = new WuZiLianZhu.LivingTile(0, 0, WuZiLianZhu.LivingTileType.Caterpillar, 1, 1);
                lstTile.Add(tile);
            }
            else if (rndValue < prob93)
            {
                WuZiLianZhu.LivingTile tile = new WuZiLianZhu.LivingTile(0, 0, WuZiLianZhu.LivingTileType.FlyBug, 1, 1);
                lstTile.Add(tile);
            }
            else if (rndValue < prob100)
            {
                WuZiLianZhu.SpecialTile tile = new WuZiLianZhu.SpecialTile(0, 0, WuZiLianZhu.SpecialTileType.SilverBox);
                lstTile.Add(tile);
            }
            else if (rndValue < prob101)
            {
                WuZiLianZhu.SpecialTile tile = new WuZiLianZhu.SpecialTile(0, 0, WuZiLianZhu.SpecialTileType.GoldenBox);
                lstTile.Add(tile);
            }
            else if (rndValue < prob102)
            {
                WuZiLianZhu.SpecialTile tile = new WuZiLianZhu.SpecialTile(0, 0, WuZiLianZhu.SpecialTileType.DiamondBox);
                lstTile.Add(tile);
            }
            else//equal with normalBallProb
            {
                WuZiLianZhu.BallTile tile = new WuZiLianZhu.BallTile(0, 0, normalColor);
                lstTile.Add(tile);
            }
        }

        return lstTile;
    }
}
