/*
 * Drives the board's visual reactions to game results. Given lists of model tiles from the game
 * logic (cleared balls, walls and jelly that were hit or removed, dead living tiles, destroyed or
 * attacked special tiles, exploding bombs), it finds the matching sprites through
 * WZLZGameSceneController and plays shake, fly-to-goal, fade and score-bubble animations on them.
 * Sprites are found either by asking the controller for a tile's object or by walking a layer
 * node's children and comparing coordinates. When the stage goals panel has a goal for a removed
 * item, the sprite flies to that goal with the controller's FlyAnimateCallBack attached; otherwise
 * it disappears in place. Init must run first, because every method and both Update timers reach
 * the scene through the controller it stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WuZiLianZhu;


/// <summary>
/// A MonoBehaviour, so Update runs each frame once the component is enabled. Its public methods are
/// meant to be called after the logic has settled a move, with the tiles the logic reports.
/// </summary>
public class BoardSpriteAnimManager : MonoBehaviour
{
	/// <summary>
	/// Set only by Init. Nearly every method dereferences it, so calls made before Init throw.
	/// </summary>
	private WZLZGameSceneController _sceneController;
	/// <summary>
	/// Hidden by Init, shown by StopperBlockAnim and hidden again by removeStopper.
	/// </summary>
	public UISprite _spStopper;
	/// <summary>
	/// Parent node under which doCreateBubbleScoreLable adds the floating score numbers.
	/// </summary>
	public GameObject goNodeAtalsNumber;
	/// <summary>
	/// Base bounds in seconds for the idle interval. resetBoardIdle scales both down by the number
	/// of balls before drawing a random value between them.
	/// </summary>
	private float _minIdleInterval = 3.5f;
	private float _maxIdleInterval = 8f;
	/// <summary>
	/// Seconds since the last suggestion idle. Update resets it to zero whenever it passes 8, and
	/// resetBoardIdle resets it as well.
	/// </summary>
	private float _totalTime;
	/// <summary>
	/// Seconds since the last residual-goal shake. It starts at zero and Update resets it whenever
	/// it passes 11.
	/// </summary>
	private float _shakeGoalsTime;
	/// <summary>
	/// Last random interval drawn by resetBoardIdle.
	/// </summary>
	private float _randInterval;

	public BoardSpriteAnimManager()
	{
	}

	/// <summary>
	/// Stores the controller before resetBoardIdle runs, because that method reads the controller's
	/// ball node. Returns this so creation and setup can be chained.
	/// </summary>
	public BoardSpriteAnimManager Init(WZLZGameSceneController controller)
	{
		this._sceneController = controller;
		this.resetBoardIdle();
		this._spStopper.gameObject.SetActive(false);
		return this;
	}

	/// <summary>
	/// Works in two passes over the same list. The first pass spawns replacement bomb sprites and
	/// score bubbles for every ball before the second pass starts any removal animation. Each tile
	/// must still have a ball object in the controller, because its component is fetched without a
	/// null check.
	/// </summary>
	public void DestroyBall(List<BallTile> lstDestroyTiles, bool isShowBubbleScore = false)
	{
		foreach (BallTile current in lstDestroyTiles)
		{
			GameObject ballByTile = this._sceneController.GetBallByTile(current);
			SpriteBall component = ballByTile.GetComponent<SpriteBall>();
			BallTile ball = component.GetBall();
			// A bomb ball leaves a bomb sprite at the same cell: a SpecialTile of type Bomb is
			// built from the ball's coordinates and bomb type, and its debut animation plays.
			if (ball.IsBombBall())
			{
				SpecialTile specialTile = new SpecialTile(ball.GetX(), ball.GetY(), SpecialTileType.Bomb, ball.GetBombType());
				GameObject gameObject = this._sceneController.CreateBomb(specialTile);
				SpriteBomb component2 = gameObject.GetComponent<SpriteBomb>();
				component2.PlayDebutAnim();
			}
			if (isShowBubbleScore && ballByTile != null)
			{
				// The bubble starts 30 units above the ball in the ball's local space and is added
				// under goNodeAtalsNumber.
				Vector3 pos = new Vector3(ballByTile.transform.localPosition.x, ballByTile.transform.localPosition.y + 30f, ballByTile.transform.localPosition.z);
				this.createBubbleScoreLable(0f, WZLZDefine.ScorePerBall, pos);
			}
		}
		foreach (BallTile current2 in lstDestroyTiles)
		{
			GameObject ballByTile2 = this._sceneController.GetBallByTile(current2);
			SpriteBall component3 = ballByTile2.GetComponent<SpriteBall>();
			BallTile ball2 = component3.GetBall();
			// The ball is mapped to a goal key. In RAINBOW stages no ball flies to a goal, even
			// when a goal exists for that key.
			int ballToModeType = this._sceneController.stageGoalsPanel.GetBallToModeType(ball2);
			bool flag = this._sceneController.GetStageConfig().stageMode != WZLZStageMode.RAINBOW && this._sceneController.stageGoalsPanel.HasGoal(ballToModeType);
			if (flag)
			{
				// Fly path: the sprite shakes at once, its fade effect spawns after 0.15 s and the
				// flight starts at 0.3 s, so the effect appears before the ball leaves.
				component3.PlaySpriteAnimation(SpriteAnimationType.Shake, 0f);
				base.StartCoroutine(this.playSpriteBallFadeEffect(component3, 0.15f));
				GameObject goal = this._sceneController.stageGoalsPanel.GetGoal(ballToModeType);
				// The goal's world position is converted into the ball's parent space, because
				// SetFlyPos takes a local target.
				Vector3 localPosition = component3.transform.parent.transform.InverseTransformPoint(goal.transform.position);
				component3.SetFlyPos(localPosition);
				component3.PlaySpriteAnimation(SpriteAnimationType.FlyToBox, 0.3f);
				component3.setAnimateCallback(new SpriteTileAnimateDelegate(this._sceneController.FlyAnimateCallBack));
			}
			else
			{
				base.StartCoroutine(this.playSpriteBallFadeEffect(component3, 0.15f));
				component3.PlaySpriteAnimation(SpriteAnimationType.ShakeAndGone, 0f);
			}
		}
	}

	/// <summary>
	/// Moves a flying sprite under the controller's fly-to-goal layer. Assigning transform.parent
	/// keeps the world position, and switching the object off and on runs its OnDisable and
	/// OnEnable handlers again under the new parent.
	/// </summary>
	private void setFlyToGoalLayer(GameObject go)
	{
		go.transform.parent = this._sceneController.goNodeFlytoGoalLayer.transform;
		go.SetActive(false);
		go.SetActive(true);
	}

	/// <summary>
	/// Starts the coroutine below and returns at once, so callers never wait for the delay.
	/// </summary>
	private void createBubbleScoreLable(float delay, int num, Vector3 pos)
	{
		base.StartCoroutine(this.doCreateBubbleScoreLable(delay, num, pos));
	}

	/// <summary>
	/// After the delay, adds an atlas-number prefab at the given local position, scales it to 0.8
	/// and shows the value. The value is cast to uint, so a negative score would wrap around. The
	/// label handles its own bubble motion and removal through BubbleAndDestory.
	/// </summary>
	private IEnumerator doCreateBubbleScoreLable(float delay, int num, Vector3 pos)
	{
		yield return new WaitForSeconds(delay);
		GameObject prefabAtlasNumber = WZLZSpriteFactory.sharedPrefabManager().prefabAtlasNumber;
		GameObject gameObject = NGUITools.AddChild(this.goNodeAtalsNumber, prefabAtlasNumber);
		gameObject.transform.localPosition = pos;
		WZLZAtlasNumber component = gameObject.GetComponent<WZLZAtlasNumber>();
		component.setScale(0.8f);
		component.SetNumber((uint)num, false);
		component.BubbleAndDestory(25f, 0.5f, 0f, false);
	}

	/// <summary>
	/// For each tile with strike directions, queues one attack animation per direction, each 0.3 s
	/// after the previous one. A ball striking Left then Up plays AtkLeft at 0 s and AtkUp at 0.3
	/// s. Entries that are not one of the four directions still add 0.3 s.
	/// </summary>
	private void playBallStrike(List<BallTile> lstDestroyTiles)
	{
		float num = 0f;
		foreach (BallTile current in lstDestroyTiles)
		{
			GameObject ballByTile = this._sceneController.GetBallByTile(current);
			SpriteBall component = ballByTile.GetComponent<SpriteBall>();
			List<DirectionType> strikeList = current.GetStrikeList();
			if (strikeList.Count > 0)
			{
				float num2 = 0f;
				foreach (DirectionType current2 in strikeList)
				{
					if (current2 == DirectionType.Left)
					{
						component.PlaySpriteAnimation(SpriteAnimationType.AtkLeft, num2);
					}
					if (current2 == DirectionType.Right)
					{
						component.PlaySpriteAnimation(SpriteAnimationType.AtkRight, num2);
					}
					if (current2 == DirectionType.Up)
					{
						component.PlaySpriteAnimation(SpriteAnimationType.AtkUp, num2);
					}
					if (current2 == DirectionType.Down)
					{
						component.PlaySpriteAnimation(SpriteAnimationType.AtkDown, num2);
					}
					num2 += 0.3f;
				}
				if (num2 > num)
				{
					num = num2;
				}
			}
		}
	}

	private void playFadeEffect(float delay)
	{
	}

	/// <summary>
	/// Coroutine wrapper that waits the delay before spawning the fade effect. DestroyBall uses it
	/// so the effect appears 0.15 s after the ball starts animating.
	/// </summary>
	private System.Collections.IEnumerator playSpriteBallFadeEffect(SpriteBall sb, float delay)
	{
		yield return new WaitForSeconds(delay);
		this.doPlaySpriteBallFadeEffect(sb);
	}

	/// <summary>
	/// Picks the fade prefab from the ball: rainbow first, otherwise by color. The color names and
	/// prefab names differ, for example CadetBlue uses the Navy prefab and Salmon the Purple one. A
	/// color not listed leaves the prefab null and no effect is spawned.
	/// </summary>
	private void doPlaySpriteBallFadeEffect(SpriteBall sb)
	{
		BallTile ball = sb.GetBall();
		GameObject goEffectNode = this._sceneController.goEffectNode;
		Vector3 position = sb.gameObject.transform.position;
		GameObject gameObject = null;
		if (ball.IsRainbow())
		{
			gameObject = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_Rainbow;
		}
		else
		{
			BallColor color = sb.GetBall().GetColor();
			if (color == BallColor.Red)
			{
				gameObject = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_RedBall;
			}
			else if (color == BallColor.Yellow)
			{
				gameObject = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_YellowBall;
			}
			else if (color == BallColor.Blue)
			{
				gameObject = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_BlueBall;
			}
			else if (color == BallColor.Green)
			{
				gameObject = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_GreenBall;
			}
			else if (color == BallColor.CadetBlue)
			{
				gameObject = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_NavyBall;
			}
			else if (color == BallColor.RosyBrown)
			{
				gameObject = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_PinkBall;
			}
			else if (color == BallColor.Salmon)
			{
				gameObject = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_PurpleBall;
			}
		}

		if (gameObject != null)
		{
			float lifeTime = 2.5f;
			// The effect is taken from the object pool under the effect node, placed at the ball's
			// world position and scheduled for destruction after 2.5 s.
			GameObject gameObject2 = ObjectPoolManager.CreatePooled(goEffectNode, gameObject, true);
			gameObject2.transform.position = sb.gameObject.transform.position;
			UnityEngine.Object.DestroyObject(gameObject2, lifeTime);
		}
	}

	/// <summary>
	/// Reconciles the wall sprites with the walls the logic still holds. A wall found in the list
	/// whose level or equipment changed is redrawn and wobbles. A live sprite whose coordinates are
	/// absent from the list counts as removed.
	/// </summary>
	public void UpdateWall(List<WallTile> lstWalls, bool isShowScore = false)
	{
		List<GameObject> list = new List<GameObject>();
		IEnumerator enumerator = this._sceneController.goNodeWall.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteWall component = transform.gameObject.GetComponent<SpriteWall>();
				// Children without a SpriteWall, and walls already marked destroyed, are left
				// alone, so repeated calls do not animate the same removal twice.
				if (component == null)
				{
					continue;
				}
				if (component.IsDestory())
				{
					continue;
				}
				TileBase tile = component.GetTile();
				bool flag = false;
				foreach (WallTile current in lstWalls)
				{
					if (tile.IsCoordEqualTo(current))
					{
						flag = true;
						if (component.GetWallLevel() != current.GetWallLevel() || component.GetWallEquip() != current.GetWallEquip())
						{
							component.SetWallView(component.GetTile(), current);
							component.PlaySpriteAnimation(SpriteAnimationType.Wobble, 0f);
							this.playWallDisappearEffect(component);
						}
						break;
					}
				}
				if (!flag)
				{
					// Removed walls are only collected here. The animation pass below may reparent
					// them to the fly layer, and that must not happen while this loop is still
					// walking goNodeWall's children.
					list.Add(transform.gameObject);
				}
			}
		}
		// Walks backwards so that RemoveAt(i) never shifts an element still to be visited. The
		// list is empty when the loop ends.
		for (int i = list.Count - 1; i >= 0; i--)
		{
			GameObject gameObject = list[i];
			SpriteWall component2 = gameObject.GetComponent<SpriteWall>();
			// Goal key 39 is also used by AttackWalls. If the panel has that goal the wall flies
			// to it, otherwise it wobbles and goes after 0.3 s. Both paths spawn the wall
			// disappear effect.
			int num = 39;
			if (this._sceneController.stageGoalsPanel.GetGoal(num) != null)
			{
				component2.PlaySpriteAnimation(SpriteAnimationType.Wobble, 0f);
				GameObject goal = this._sceneController.stageGoalsPanel.GetGoal(num);
				Vector3 localPosition = component2.transform.parent.transform.InverseTransformPoint(goal.transform.position);
				component2.SetFlyPos(localPosition);
				component2.PlaySpriteAnimation(SpriteAnimationType.FlyToBox, 0.3f);
				component2.setAnimateCallback(new SpriteTileAnimateDelegate(this._sceneController.FlyAnimateCallBack));
				this.setFlyToGoalLayer(component2.gameObject);
				this.playWallDisappearEffect(component2);
			}
			else
			{
				component2.PlaySpriteAnimation(SpriteAnimationType.Wobble, 0f);
				component2.PlaySpriteAnimation(SpriteAnimationType.Gone, 0.3f);
				this.playWallDisappearEffect(component2);
			}
			if (isShowScore)
			{
				// The score position is read from the wall's current transform. After
				// setFlyToGoalLayer that is its local position under the fly layer.
				this.createBubbleScoreLable(0f, WZLZDefine.ScorePerWall, gameObject.transform.localPosition);
			}
			list.RemoveAt(i);
		}
	}

	/// <summary>
	/// Same reconciliation as UpdateWall, for jelly. A matched jelly whose level changed is
	/// redrawn, shakes and gets the jelly effect. An unmatched live jelly is treated as removed.
	/// </summary>
	public void UpdateJellyTiles(List<JellyTile> lstJellyTiles)
	{
		List<GameObject> list = new List<GameObject>();
		IEnumerator enumerator = this._sceneController.goNodeJellyTile.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteJellyTile component = transform.gameObject.GetComponent<SpriteJellyTile>();
				if (component == null)
				{
					continue;
				}
				if (component.IsDestory())
				{
					continue;
				}
				TileBase tile = component.GetTile();
				bool flag = false;
				using (List<JellyTile>.Enumerator enumerator2 = lstJellyTiles.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						JellyTile current = enumerator2.Current;
						if (current.IsCoordEqualTo(tile))
						{
							flag = true;
							if (component.GetLevel() != current.GetJellylevel())
							{
								component.SetJelly(component.GetTile(), current.GetJellylevel());
								component.PlaySpriteAnimation(SpriteAnimationType.Shake, 0f);
								this.playJellyDisappearEffect(component);
							}
							break;
						}
					}
				}
				if (!flag)
				{
					list.Add(transform.gameObject);
				}
			}
		}
		for (int i = list.Count - 1; i >= 0; i--)
		{
			GameObject gameObject = list[i];
			SpriteJellyTile component2 = gameObject.GetComponent<SpriteJellyTile>();
			// Every removed jelly gets the disappear effect, whichever branch follows.
			this.playJellyDisappearEffect(component2);
			// Goal key 38 is also used by AttackJellys. With the goal present the jelly shakes and
			// flies to it on the fly layer, otherwise it plays ShakeAndGone in place.
			int num = 38;
			GameObject goal = this._sceneController.stageGoalsPanel.GetGoal(num);
			if (goal != null)
			{
				component2.PlaySpriteAnimation(SpriteAnimationType.Shake, 0f);
				Vector3 localPosition = component2.transform.parent.transform.InverseTransformPoint(goal.transform.position);
				component2.SetFlyPos(localPosition);
				component2.PlaySpriteAnimation(SpriteAnimationType.FlyToBox, 0.3f);
				component2.setAnimateCallback(new SpriteTileAnimateDelegate(this._sceneController.FlyAnimateCallBack));
				this.setFlyToGoalLayer(component2.gameObject);
			}
			else
			{
				component2.PlaySpriteAnimation(SpriteAnimationType.ShakeAndGone, 0f);
			}
			list.RemoveAt(i);
		}
	}

	/// <summary>
	/// For each covered tile, plays the jelly fade effect at its sprite's position and destroys the
	/// sprite at once.
	/// </summary>
	public void UpdateCoveredTile(List<CoveredTile> lstCoveredTile)
	{
		using (List<CoveredTile>.Enumerator enumerator = lstCoveredTile.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CoveredTile current = enumerator.Current;
				GameObject coveredTileSprite = this._sceneController.GetCoveredTileSprite(current);
				// A tile without a sprite ends the whole loop, so later entries in the list are
				// not processed.
				if (coveredTileSprite == null)
				{
					break;
				}
				GameObject prefabFadeEffect_Jelly = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_Jelly;
				this.playJellyDisappearEffect(prefabFadeEffect_Jelly, coveredTileSprite.transform.position);
				UnityEngine.Object.Destroy(coveredTileSprite);
			}
		}
	}

	/// <summary>
	/// Scans every living sprite and handles those that report dead and are not yet marked
	/// destroyed. Unlike the wall and jelly scans there is no null check here, so every child of
	/// goNodeLivingTile must carry a SpriteLiving.
	/// </summary>
	public void UpdateDeadLiving(bool isShowScore = false)
	{
		IEnumerator enumerator = this._sceneController.goNodeLivingTile.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteLiving component = transform.gameObject.GetComponent<SpriteLiving>();
				if (!component.IsDestory())
				{
					if (component.IsDead())
					{
						LivingTile livingTile = component.GetLivingTile();
						// The goal key depends on the living type: the three caterpillar types use
						// 40, FlyBug uses 41, and any other type keeps 999.
						int num = 999;
						if (livingTile.GetLivingType() == LivingTileType.WeakCaterpillar || livingTile.GetLivingType() == LivingTileType.Caterpillar || livingTile.GetLivingType() == LivingTileType.StrongerCaterpillar)
						{
							num = 40;
						}
						else if (livingTile.GetLivingType() == LivingTileType.FlyBug)
						{
							num = 41;
						}
						GameObject goal = this._sceneController.stageGoalsPanel.GetGoal(num);
						if (goal != null)
						{
							// The dead animation plays first in both branches. The fly or Gone
							// animation follows after 0.5 s.
							component.PlayDeadAnim();
							Vector3 localPosition = component.transform.parent.transform.InverseTransformPoint(goal.transform.position);
							component.SetFlyPos(localPosition);
							component.PlaySpriteAnimation(SpriteAnimationType.FlyToBox, 0.5f);
							component.setAnimateCallback(new SpriteTileAnimateDelegate(this._sceneController.FlyAnimateCallBack));
						}
						else
						{
							component.PlayDeadAnim();
							component.PlaySpriteAnimation(SpriteAnimationType.Gone, 0.5f);
						}
						if (isShowScore)
						{
							// Score by type. A type not listed gives 0, and a bubble showing 0 is
							// still created.
							int num2 = 0;
							if (livingTile.GetLivingType() == LivingTileType.WeakCaterpillar)
							{
								num2 = WZLZDefine.ScorePerWeakCaterpillar;
							}
							else if (livingTile.GetLivingType() == LivingTileType.Caterpillar)
							{
								num2 = WZLZDefine.ScorePerCaterpillar;
							}
							else if (livingTile.GetLivingType() == LivingTileType.StrongerCaterpillar)
							{
								num2 = WZLZDefine.ScorePerStrongCaterpillar;
							}
							else if (livingTile.GetLivingType() == LivingTileType.FlyBug)
							{
								num2 = WZLZDefine.ScorePerFlyBug;
							}
							this.createBubbleScoreLable(0f, num2, transform.localPosition);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks the board's special tiles and sets each space bomb's ready state: ready when a ball
	/// occupies the same cell, not ready otherwise.
	/// </summary>
	public void UpdateSpaceBomb(Board board)
	{
		List<SpecialTile> lstSpecialTiles = board._lstSpecialTiles;
		foreach (SpecialTile current in lstSpecialTiles)
		{
			if (current.GetSpecialType() == SpecialTileType.SpaceBomb)
			{
				GameObject specialObjectByType = this._sceneController.GetSpecialObjectByType(current, SpecialTileType.SpaceBomb);
				if (specialObjectByType == null)
				{
					// A space bomb without a sprite is logged and skipped, and the loop goes on.
					Debug.LogWarning("space bomb error: " + current.GetCoordString());
				}
				else
				{
					SpriteSpaceBomb component = specialObjectByType.GetComponent<SpriteSpaceBomb>();
					if (board.GetBallTile(current.GetX(), current.GetY()) != null)
					{
						component.SetReadyState(true);
					}
					else
					{
						component.SetReadyState(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies one hit to each jelly sprite whose cell appears in the list. A null list does
	/// nothing.
	/// </summary>
	public void AttackJellys(List<JellyTile> lstJellyTiles)
	{
		if (lstJellyTiles == null)
		{
			return;
		}
		// A copy of the children: a jelly that flies to the goal leaves the node while the walk goes on.
		List<Transform> children = new List<Transform>();
		foreach (Transform child in this._sceneController.goNodeJellyTile.transform)
		{
			children.Add(child);
		}
		IEnumerator enumerator = children.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteJellyTile component = transform.gameObject.GetComponent<SpriteJellyTile>();
				if (component == null)
				{
					continue;
				}
				if (component.IsDestory())
				{
					continue;
				}
				TileBase tile = component.GetTile();
				using (List<JellyTile>.Enumerator enumerator2 = lstJellyTiles.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						JellyTile current = enumerator2.Current;
						if (current.IsCoordEqualTo(tile))
						{
							// A single-level jelly is removed (it flies to goal 38 or plays
							// ShakeAndGone). The continue keeps scanning the list, so a duplicate
							// entry for the same cell would animate it again. A thicker jelly has
							// its view stepped down once and shakes with the effect, and the break
							// stops further matches.
							if (component.GetLevel() == JellyTileLevel.Single)
							{
								int num = 38;
								if (this._sceneController.stageGoalsPanel.GetGoal(num) != null)
								{
									component.PlaySpriteAnimation(SpriteAnimationType.Shake, 0f);
									GameObject goal = this._sceneController.stageGoalsPanel.GetGoal(num);
									Vector3 localPosition = component.transform.parent.transform.InverseTransformPoint(goal.transform.position);
									component.SetFlyPos(localPosition);
									component.PlaySpriteAnimation(SpriteAnimationType.FlyToBox, 0.3f);
									component.setAnimateCallback(new SpriteTileAnimateDelegate(this._sceneController.FlyAnimateCallBack));
									this.setFlyToGoalLayer(component.gameObject);
								}
								else
								{
									component.PlaySpriteAnimation(SpriteAnimationType.ShakeAndGone, 0f);
								}
								continue;
							}
							component.AttackJellyForView();
							component.PlaySpriteAnimation(SpriteAnimationType.Shake, 0f);
							this.playJellyDisappearEffect(component);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Wall counterpart of AttackJellys. It walks goNodeWall's children directly, and
	/// setFlyToGoalLayer moves a wall out of that node during the walk.
	/// </summary>
	public void AttackWalls(List<WallTile> lstWalls)
	{
		if (lstWalls == null)
		{
			return;
		}
		IEnumerator enumerator = this._sceneController.goNodeWall.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteWall component = transform.gameObject.GetComponent<SpriteWall>();
				if (component == null)
				{
					continue;
				}
				if (component.IsDestory())
				{
					continue;
				}
				TileBase tile = component.GetTile();
				using (List<WallTile>.Enumerator enumerator2 = lstWalls.GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						WallTile current = enumerator2.Current;
						if (tile.IsCoordEqualTo(current))
						{
							// Same rule as for jelly: an unshielded single-level wall is removed and
							// the scan continues, and any other wall is hit once, after which the
							// loop stops.
							if (component.GetWallLevel() == WallTileLevel.Single && component.GetWallEquip() != WallEquipType.Shield)
							{
								// Same goal key as in UpdateWall.
								int num = 39;
								if (this._sceneController.stageGoalsPanel.GetGoal(num) != null)
								{
									component.PlaySpriteAnimation(SpriteAnimationType.Wobble, 0f);
									GameObject goal = this._sceneController.stageGoalsPanel.GetGoal(num);
									Vector3 localPosition = component.transform.parent.transform.InverseTransformPoint(goal.transform.position);
									component.SetFlyPos(localPosition);
									component.PlaySpriteAnimation(SpriteAnimationType.FlyToBox, 0.3f);
									component.setAnimateCallback(new SpriteTileAnimateDelegate(this._sceneController.FlyAnimateCallBack));
									this.setFlyToGoalLayer(component.gameObject);
								}
								else
								{
									component.PlaySpriteAnimation(SpriteAnimationType.Wobble, 0f);
									component.PlaySpriteAnimation(SpriteAnimationType.Gone, 0.3f);
								}
								continue;
							}
							component.AttackWallForView();
							component.PlaySpriteAnimation(SpriteAnimationType.Wobble, 0f);
							this.playWallDisappearEffect(component);
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// First plays removal for destroyed special tiles, then hit reactions for attacked ones. The
	/// type checks compare exact runtime types, so a subclass of SpriteBox or SpriteInkBottle would
	/// not match.
	/// </summary>
	public void AttackSpeicalTile(List<SpecialTile> lstDestroySpecialTile, List<SpecialTile> lstBeAttackedTiles, bool isShowBubbleScore = false)
	{
		foreach (SpecialTile current in lstDestroySpecialTile)
		{
			GameObject specialTileObjectByTile = this._sceneController.GetSpecialTileObjectByTile(current);
			if (specialTileObjectByTile != null)
			{
				SpriteTile component = specialTileObjectByTile.GetComponent<SpriteTile>();
				// Sprites already marked destroyed are skipped, so neither their animation nor
				// their score bubble repeats.
				if (component.IsDestory())
				{
					continue;
				}
				if (component.GetType() == typeof(SpriteBox))
				{
					// A box is handed to the endless-mode UI to play its collection. Every other
					// special tile plays ShakeAndGone.
					this._sceneController.uiEndlessMode.PlayGetBox((SpriteBox)component);
				}
				else
				{
					component.PlaySpriteAnimation(SpriteAnimationType.ShakeAndGone, 0f);
				}
				if (component.GetType() == typeof(SpriteStickGrenade))
				{
					// A stick grenade is moved under the effect node as it goes.
					component.transform.parent = this._sceneController.goEffectNode.transform;
				}
				if (isShowBubbleScore)
				{
					// Only Ink and InkBottle tiles show a score bubble. Other special types give
					// none even when isShowBubbleScore is true.
					if (current.GetSpecialType() == SpecialTileType.Ink)
					{
						this.createBubbleScoreLable(0f, WZLZDefine.ScorePerInk, specialTileObjectByTile.transform.localPosition);
					}
					else if (current.GetSpecialType() == SpecialTileType.InkBottle)
					{
						this.createBubbleScoreLable(0f, WZLZDefine.ScorePerInkBottle, specialTileObjectByTile.transform.localPosition);
					}
				}
			}
		}
		foreach (SpecialTile current2 in lstBeAttackedTiles)
		{
			GameObject specialTileObjectByTile2 = this._sceneController.GetSpecialTileObjectByTile(current2);
			if (specialTileObjectByTile2 != null)
			{
				SpriteTile component2 = specialTileObjectByTile2.GetComponent<SpriteTile>();
				// Only ink bottles and boxes react to being attacked. Sprites of any other type,
				// or tiles without a sprite, are ignored.
				if (component2.GetType() == typeof(SpriteInkBottle))
				{
					SpriteInkBottle spriteInkBottle = (SpriteInkBottle)((object)component2);
					spriteInkBottle.PlayBeAttacked();
				}
				else if (component2.GetType() == typeof(SpriteBox))
				{
					SpriteBox spriteBox = (SpriteBox)((object)component2);
					component2.PlayBeAttacked();
				}
			}
		}
	}

	/// <summary>
	/// Plays each living tile's hit reaction along with the "Hint" sound, once per tile, so three
	/// tiles play the sound three times. A null list does nothing.
	/// </summary>
	public void AttackLiving(List<LivingTile> lstLivingTile)
	{
		if (lstLivingTile == null)
		{
			return;
		}
		foreach (LivingTile current in lstLivingTile)
		{
			GameObject livingTileSprite = this._sceneController.GetLivingTileSprite(current);
			SpriteLiving component = livingTileSprite.GetComponent<SpriteLiving>();
			component.PlayBeAttacked();
			SoundEffectManager.sharedSoundManager().PlaySoundEffect("Hint", 0.6f, 0.1f);
		}
	}

	/// <summary>
	/// For each entry, tries a Bomb sprite first, then a SpaceBomb, then a StickGrenade at that
	/// tile. The first one found explodes. An entry with none of them is skipped without a log.
	/// </summary>
	public void BombExplode(List<SpecialTile> lstExplodeBomb, ClearResult bombClearResult)
	{
		foreach (SpecialTile current in lstExplodeBomb)
		{
			GameObject specialObjectByType = this._sceneController.GetSpecialObjectByType(current, SpecialTileType.Bomb);
			if (specialObjectByType != null)
			{
				SpriteBomb component = specialObjectByType.GetComponent<SpriteBomb>();
				component.Explode(bombClearResult);
			}
			else
			{
				GameObject specialObjectByType2 = this._sceneController.GetSpecialObjectByType(current, SpecialTileType.SpaceBomb);
				if (specialObjectByType2 != null)
				{
					SpriteSpaceBomb component2 = specialObjectByType2.GetComponent<SpriteSpaceBomb>();
					component2.Explode();
				}
				else
				{
					GameObject specialObjectByType3 = this._sceneController.GetSpecialObjectByType(current, SpecialTileType.StickGrenade);
					if (specialObjectByType3 != null)
					{
						SpriteStickGrenade component3 = specialObjectByType3.GetComponent<SpriteStickGrenade>();
						component3.Explode(this._sceneController.goEffectNode);
					}
				}
			}
		}
	}

	/// <summary>
	/// Passes the grenade straight on with a fixed 0.12 s delay.
	/// </summary>
	public void MixGrenade(SpriteStickGrenade stickGrenade, bool isPlayEffect)
	{
		stickGrenade.DelayMixGrenadeAnim(0.12f, isPlayEffect);
	}

	/// <summary>
	/// Resets every sprite in six layers (walls, balls, jelly, special tiles, covered tiles and
	/// living tiles) to unit scale and plays its Open animation. Every child of these nodes must
	/// carry a SpriteTile, because the component is used without a null check.
	/// </summary>
	public void ExtendAllSprite()
	{
		IEnumerator enumerator = this._sceneController.goNodeWall.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteTile component = transform.GetComponent<SpriteTile>();
				component.transform.localScale = Vector3.one;
				component.PlaySpriteAnimation(SpriteAnimationType.Open, 0f);
			}
		}
		IEnumerator enumerator2 = this._sceneController.goNodeBall.transform.GetEnumerator();
		{
			while (enumerator2.MoveNext())
			{
				object obj2 = enumerator2.Current;
				Transform transform2 = (Transform)obj2;
				SpriteTile component2 = transform2.GetComponent<SpriteTile>();
				component2.transform.localScale = Vector3.one;
				component2.PlaySpriteAnimation(SpriteAnimationType.Open, 0f);
			}
		}
		IEnumerator enumerator3 = this._sceneController.goNodeJellyTile.transform.GetEnumerator();
		{
			while (enumerator3.MoveNext())
			{
				object obj3 = enumerator3.Current;
				Transform transform3 = (Transform)obj3;
				SpriteTile component3 = transform3.GetComponent<SpriteTile>();
				component3.transform.localScale = Vector3.one;
				component3.PlaySpriteAnimation(SpriteAnimationType.Open, 0f);
			}
		}
		IEnumerator enumerator4 = this._sceneController.goNodeSpecialTile.transform.GetEnumerator();
		{
			while (enumerator4.MoveNext())
			{
				object obj4 = enumerator4.Current;
				Transform transform4 = (Transform)obj4;
				SpriteTile component4 = transform4.GetComponent<SpriteTile>();
				component4.transform.localScale = Vector3.one;
				component4.PlaySpriteAnimation(SpriteAnimationType.Open, 0f);
			}
		}
		IEnumerator enumerator5 = this._sceneController.goNodeCoveredTile.transform.GetEnumerator();
		{
			while (enumerator5.MoveNext())
			{
				object obj5 = enumerator5.Current;
				Transform transform5 = (Transform)obj5;
				SpriteTile component5 = transform5.GetComponent<SpriteTile>();
				component5.transform.localScale = Vector3.one;
				component5.PlaySpriteAnimation(SpriteAnimationType.Open, 0f);
			}
		}
		IEnumerator enumerator6 = this._sceneController.goNodeLivingTile.transform.GetEnumerator();
		{
			while (enumerator6.MoveNext())
			{
				object obj6 = enumerator6.Current;
				Transform transform6 = (Transform)obj6;
				SpriteTile component6 = transform6.GetComponent<SpriteTile>();
				component6.transform.localScale = Vector3.one;
				component6.PlaySpriteAnimation(SpriteAnimationType.Open, 0f);
			}
		}
	}

	/// <summary>
	/// For each ink bottle sprite, every list entry with the same coordinates shakes it and plays
	/// the "Ink" sound. There is no break, so duplicate entries repeat both.
	/// </summary>
	public void PlayInkBottleAnim(List<SpecialTile> lstAnimInkBottle)
	{
		IEnumerator enumerator = this._sceneController.goNodeSpecialTile.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteInkBottle component = transform.gameObject.GetComponent<SpriteInkBottle>();
				if (component == null)
				{
					continue;
				}
				TileBase tile = component.GetTile();
				foreach (SpecialTile current in lstAnimInkBottle)
				{
					if (tile.IsCoordEqualTo(current))
					{
						component.PlaySpriteAnimation(SpriteAnimationType.Shake, 0f);
						SoundEffectManager.sharedSoundManager().PlaySoundEffect("Ink", 0.6f, 0.1f);
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays the conveyor animation on floor children in order. The walk stops at the first child
	/// without a SpriteConveyorTile, so conveyors placed after such a child are not animated.
	/// </summary>
	public void PlayConveyorAnim()
	{
		IEnumerator enumerator = this._sceneController.goNodeFloorTile.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteConveyorTile component = transform.gameObject.GetComponent<SpriteConveyorTile>();
				if (component == null)
				{
					break;
				}
				component.PlayConveyorAnim();
			}
		}
	}

	/// <summary>
	/// Starts the looping shake on each listed ball. A null list does nothing, and each tile must
	/// still have a ball object.
	/// </summary>
	public void ShakeAheadDesBall(List<BallTile> lstBalls)
	{
		if (lstBalls == null)
		{
			return;
		}
		foreach (BallTile current in lstBalls)
		{
			GameObject ballByTile = this._sceneController.GetBallByTile(current);
			SpriteBall component = ballByTile.GetComponent<SpriteBall>();
			component.PlayShakeLoop();
		}
	}

	/// <summary>
	/// Draws the next idle interval. The base bounds shrink as the ball count grows. With 10 balls
	/// the "&lt; 15" branch gives 3.5 × 0.8 = 2.8 and 8 × 0.85 = 6.8, so the interval falls between
	/// 2.8 and 6.8 s. With 1 ball the "&lt; 4" branch gives 3.15 and 7.6. The method also restarts
	/// _totalTime.
	/// </summary>
	private void resetBoardIdle()
	{
		int childCount = this._sceneController.goNodeBall.transform.childCount;
		float num = this._minIdleInterval;
		float num2 = this._maxIdleInterval;
		if (childCount < 2)
		{
			num *= 1f;
			num2 *= 1f;
		}
		if (childCount < 4)
		{
			num *= 0.9f;
			num2 *= 0.95f;
		}
		else if (childCount < 9)
		{
			num *= 0.85f;
			num2 *= 0.9f;
		}
		else if (childCount < 15)
		{
			num *= 0.8f;
			num2 *= 0.85f;
		}
		else if (childCount < 35)
		{
			num *= 0.75f;
			num2 *= 0.8f;
		}
		else
		{
			num *= 0.7f;
			num2 *= 0.75f;
		}
		this._randInterval = UnityEngine.Random.Range(num, num2);
		this._totalTime = 0f;
	}

	/// <summary>
	/// Two independent frame timers. Past 8 s the suggested balls play their idle animation, and
	/// past 11 s the controller shakes the goals still remaining. Each timer resets to zero after
	/// it fires, so the actions repeat about every 8 and 11 s.
	/// </summary>
	private void Update()
	{
		this._totalTime += Time.deltaTime;
		this._shakeGoalsTime += Time.deltaTime;
		if ((double)this._totalTime > 8 )
		{
			this.playSuggestionIdle();
			this._totalTime = 0f;
		}
		if ((double)this._shakeGoalsTime > 11 )
		{
			this._sceneController.PlayShakeResidualGoals();
			this._shakeGoalsTime = 0f;
		}
	}

	/// <summary>
	/// Plays the idle animation on one random ball and draws a new interval. The random index runs
	/// from 0 to childCount − 1. Nothing happens while goCollider is active, when there are no
	/// balls, or when the chosen ball is the selected movable tile.
	/// </summary>
	private void playBoardIdle()
	{
		if (this._sceneController.goCollider.activeSelf)
		{
			return;
		}
		int childCount = this._sceneController.goNodeBall.transform.childCount;
		if (childCount > 0)
		{
			int index = UnityEngine.Random.Range(0, childCount);
			GameObject gameObject = this._sceneController.goNodeBall.transform.GetChild(index).gameObject;
			SpriteBall component = gameObject.GetComponent<SpriteBall>();
			if (this._sceneController._gameOperation.getSelectedMovableTile() != component.gameObject)
			{
				component.PlayIdle();
				this.resetBoardIdle();
			}
		}
	}

	/// <summary>
	/// Makes the suggested balls play their idle animation. Nothing happens while goCollider is
	/// active or when the controller returns no suggestions, and tiles without a ball object are
	/// skipped.
	/// </summary>
	private void playSuggestionIdle()
	{
		if (this._sceneController.goCollider.activeSelf)
		{
			return;
		}
		List<BallTile> suggestionBalls = this._sceneController.GetSuggestionBalls();
		if (suggestionBalls == null)
		{
			return;
		}
		foreach (BallTile current in suggestionBalls)
		{
			GameObject ballByTile = this._sceneController.GetBallByTile(current);
			if (ballByTile != null)
			{
				SpriteBall component = ballByTile.GetComponent<SpriteBall>();
				component.PlayIdle();
			}
		}
	}

	/// <summary>
	/// Puts the stopper sprite back at its fixed start position, shows it with its color reset to
	/// white, then moves it in local space to a fixed target over 0.22 s after a 0.1 s delay,
	/// easing in exponentially.
	/// </summary>
	public void StopperBlockAnim(Vector3 startPos)
	{
		Vector3 a = new Vector3(-25f, -243f, 0f);
		this._spStopper.transform.localPosition = new Vector3(-40f, -362f, 0f);
		this._spStopper.gameObject.SetActive(true);
		this._spStopper.color = Color.white;
		Hashtable args = iTween.Hash(new object[]
		{
			"position",
			a,
			"islocal",
			true,
			"time",
			0.22f,
			"delay",
			0.1f,
			"easetype",
			iTween.EaseType.easeInExpo
		});
		iTween.MoveTo(this._spStopper.gameObject, args);
	}

	public void StopperRemoveAnim()
	{
		// Plays the next-tile conduit animation, then hides the stopper 0.4 s later. Invoke finds
		// removeStopper by its name string, so renaming that method stops the stopper from being
		// hidden, with no compile error.
		this._sceneController.uiNextTileManager.PlayConduitAnim(this._sceneController.goEffectNode, true);
		base.Invoke("removeStopper", 0.4f);
	}

	private void removeStopper()
	{
		this._spStopper.gameObject.SetActive(false);
	}

	/// <summary>
	/// Spawns the shared jelly fade prefab at the jelly's world position.
	/// </summary>
	private void playJellyDisappearEffect(SpriteJellyTile jelly)
	{
		GameObject prefabFadeEffect_Jelly = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_Jelly;
		this.playJellyDisappearEffect(prefabFadeEffect_Jelly, jelly.gameObject.transform.position);
	}

	/// <summary>
	/// Walls use the bones effect with no delay and the prefab's default animation name.
	/// </summary>
	private void playWallDisappearEffect(SpriteWall wall)
	{
		GameObject prefabFadeEffect_Wall = WZLZSpriteFactory.sharedPrefabManager().prefabFadeEffect_Wall;
		this.playBonesDisappearEffect(prefabFadeEffect_Wall, wall.gameObject.transform.position, 0f, null);
	}

	/// <summary>
	/// Pooled variant: takes an instance from the pool under the effect node, places it and
	/// destroys it after 2 s. A null prefab does nothing.
	/// </summary>
	private void playDisappearEffect(GameObject prefab, Vector3 pos)
	{
		if (prefab == null)
		{
			return;
		}
		float lifeTime = 2f;
		GameObject goEffectNode = this._sceneController.goEffectNode;
		GameObject gameObject = ObjectPoolManager.CreatePooled(goEffectNode, prefab, true);
		gameObject.transform.position = pos;
		UnityEngine.Object.DestroyObject(gameObject, lifeTime);
	}

	/// <summary>
	/// Adds an instance of the prefab under the effect node, starts its JellyFadeAnim and destroys
	/// it after 1 s. The prefab must carry JellyFadeAnim, and a null prefab does nothing.
	/// </summary>
	private void playJellyDisappearEffect(GameObject prefab, Vector3 pos)
	{
		if (prefab == null)
		{
			return;
		}
		float num = 1f;
		GameObject goEffectNode = this._sceneController.goEffectNode;
		GameObject gameObject = NGUITools.AddChild(goEffectNode, prefab);
		gameObject.GetComponent<JellyFadeAnim>().Play();
		gameObject.transform.position = pos;
		UnityEngine.Object.Destroy(gameObject, num);
	}

	/// <summary>
	/// Like the jelly effect, but plays a DragonBonesAnimPlay animation, replacing its name only
	/// when animName is given. Destruction is scheduled 1 s from the call whatever the delay, so
	/// with a delay of 0.4 s the animation has 0.6 s to play.
	/// </summary>
	private void playBonesDisappearEffect(GameObject prefab, Vector3 pos, float delay = 0f, string animName = null)
	{
		if (prefab == null)
		{
			return;
		}
		float num = 1f;
		GameObject goEffectNode = this._sceneController.goEffectNode;
		GameObject gameObject = NGUITools.AddChild(goEffectNode, prefab);
		DragonBonesAnimPlay component = gameObject.GetComponent<DragonBonesAnimPlay>();
		if (animName != null)
		{
			component.boneAnimName = animName;
		}
		gameObject.GetComponent<DragonBonesAnimPlay>().Play(delay);
		gameObject.transform.position = pos;
		UnityEngine.Object.Destroy(gameObject, num);
	}

	/// <summary>
	/// Returns 0 for an empty list. Otherwise it returns the space-bomb sprite duration plus the
	/// explode animation duration, the same for one bomb or many and whatever their types, because
	/// the bombs explode together.
	/// </summary>
	public float GetBombExplodeTime(List<SpecialTile> lstExplodeBomb)
	{
		float num = 0f;
		if (lstExplodeBomb.Count > 0)
		{
			num = SpriteSpaceBomb.Duration + SpaceBombExplodeAnimMono.Duration;
		}
		return num;
	}

	/// <summary>
	/// Every ball sprite of the same color as the given ball plays the "victory" animation, the
	/// given ball included when it sits under goNodeBall.
	/// </summary>
	public void PlayWelcomeAnim(SpriteBall ball)
	{
		IEnumerator enumerator = this._sceneController.goNodeBall.transform.GetEnumerator();
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				Transform transform = (Transform)obj;
				SpriteBall component = transform.gameObject.GetComponent<SpriteBall>();
				if (component != null)
				{
					if (component.GetBall().GetColor() == ball.GetBall().GetColor())
					{
						component.PlayAnim("victory", 1);
					}
				}
			}
		}
	}
}
