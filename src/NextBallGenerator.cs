/*
 * Hands out the next tile to drop on the board, drawing from a shuffled pool whose mix of special
 * balls, bomb balls, bombs, rainbow balls and plain balls follows the stage's probability fields.
 * Init must run before GetNextTile, because it builds the pool. GetNextTile then walks the pool by
 * index and rebuilds and reshuffles it after Pool_Size draws. Ball colours come from the stage's
 * specific colour list or, when none is given, from the first colorCount colours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WuZiLianZhu;

public class NextBallGenerator {
	private StageConfig _cfg;
	private List<int> _lstPool;
	private int _idx;
    /// <summary>
    /// Counts in resetPool are percentages of this size, so each probability becomes that many
    /// slots per 100 draws.
    /// </summary>
    private const int Pool_Size = 100;

	private enum balltype{
		specailBall,
		bombBall,
		bomb,
		rainbow,
		ball,
	}

	public NextBallGenerator()
	{
		
	}


	public NextBallGenerator Init( StageConfig cfg)
	{
		_cfg = cfg;
        _lstPool = new List<int>(Pool_Size);
        _idx = 0;

		resetPool();

		return this;
	}

	/// <summary>
	/// Tiles are built at (0,0), and placing them is left to the caller. A bomb ball gets a random
	/// colour plus a bomb type from Range(1, 5), which with integer bounds yields 1 through 4.
	/// </summary>
	public TileBase GetNextTile()
	{
		if (_idx >= Pool_Size ) {
			resetPool ();
			_idx = 0;
		}
		balltype type = (balltype)_lstPool [_idx];
		++_idx;

		if (type == balltype.specailBall) {
			BallTile bTemp0 = new BallTile (0, 0);
			bTemp0.SetColor(getRandomBallColor());
			bTemp0.SetIsSpecial (true);
			return bTemp0;

		} else if (type == balltype.bombBall) {
			BallTile bTemp1 = new BallTile (0, 0);
			bTemp1.SetColor(getRandomBallColor());

			int bombTypeCnt = Enum.GetNames(typeof(BombType)).Length;
			BombType bombType = (BombType)UnityEngine.Random.Range(1, 5);
				
			bTemp1.SetBallBomb (bombType);
			return bTemp1;

		} else if(type == balltype.bomb){
			int typeCnt = Enum.GetNames (typeof(BombType)).Length;
			BombType bombType = BombType.Area9Eliminate;
				
			SpecialTile specialTemp = new SpecialTile (0, 0, SpecialTileType.Bomb, bombType);
			return specialTemp;
		} else if(type == balltype.rainbow){
			BallTile bTemp = new BallTile (0, 0, BallType.Rainbow);
				
			return bTemp;
		}else if(type == balltype.ball){
			BallTile bTemp = new BallTile (0, 0);
			bTemp.SetColor(getRandomBallColor());
			return bTemp;

		}

		return null;
	}

	private void resetPool()
	{
		_lstPool.Clear ();
		// Each probability is multiplied by 100 and truncated, so 0.155 gives 15 slots. With
		// specialBallProb 0.05, bombBallProb 0.02 and the rest 0, the pool holds 5 special, 2
		// bomb-ball and 93 plain entries.
		int oddsBallCnt =(int)(_cfg.specialBallProb * 100);
		int oddsBombBallCnt = (int)(_cfg.bombBallProb  * 100);
		int oddsBombCnt = (int)(_cfg.bombProb * 100);
		int oddsRainbowCnt = (int)(_cfg.rainbowProb * 100);

        TTPLogger.Log("resetPool: "+oddsBallCnt+":"+oddsBombBallCnt+":"+oddsBombCnt+":"+oddsRainbowCnt);

		for (int i = 0; i < oddsBallCnt ; ++i) {
			_lstPool.Add ((int)balltype.specailBall);
		}
		for (int i = 0; i < oddsBombBallCnt ; ++i) {
			_lstPool.Add ((int)balltype.bombBall);
		}
		for (int i = 0; i < oddsBombCnt ; ++i) {
			_lstPool.Add ((int)balltype.bomb);
		}
		for (int i = 0; i < oddsRainbowCnt ; ++i) {
			_lstPool.Add ((int)balltype.rainbow);
		}

        int ordinayBallCnt = Pool_Size - oddsBallCnt - oddsBombBallCnt - oddsBombCnt - oddsRainbowCnt;
		for (int i = 0; i < ordinayBallCnt; ++i) {
			_lstPool.Add ((int)balltype.ball);
		}

		shuffle ();

        string poss = string.Empty;
        for (int i = 0; i < (_lstPool.Count-1); ++i)
        {
            int bs = _lstPool[i];

            if(bs==(int)balltype.bombBall)
            {
                poss += i+";";
            }
        }
        TTPLogger.Log("resetPool bombball pos: " + poss);
	}

	/// <summary>
	/// Fisher–Yates shuffle: each position, from the end down, swaps with a random index at or
	/// before it, using a new System.Random made on each call.
	/// </summary>
	private void shuffle() {
		var rng = new System.Random();
		int n = _lstPool.Count;
		while (n > 1) {
			n--;
			int k = rng.Next(n + 1);
			int value = _lstPool[k];
			_lstPool[k] = _lstPool[n];
			_lstPool[n] = value;
		}
	}

	private BallColor getRandomBallColor()
	{
		string colorArray = _cfg.specificColor;

		int colorCount = 0;
		int color = 0;
		// "0" or empty means any of the first colorCount colours. Otherwise the string lists
		// 1-based colour numbers split on ';', so "1;3" returns colour 0 or 2.
		// StringSplitOptions.None keeps empty entries, and int.Parse throws on them.
		if (colorArray == "0" || string.IsNullOrEmpty(colorArray)) {
			colorCount = _cfg.colorCount;

			color = UnityEngine.Random.Range (0, colorCount);

		} else { 
			string[] colorStrArray = colorArray.Split (new char[1]{ ';' }, StringSplitOptions.None);
			colorCount = colorStrArray.Length;

			int colorIdx = UnityEngine.Random.Range (0, colorCount);
			color = int.Parse (colorStrArray [colorIdx]) - 1;
		}

		return (BallColor)color;
	}

}
