/*
 * Plays a one-shot disappear animation for a ball. CreateEffect makes an empty GameObject under
 * the given parent at a world position and attaches BallDissppearEffectMono. Play then picks a
 * DragonBones animation by the ball's color, builds the armature as a child, and schedules the
 * holder's own destruction after _duration seconds. OnDestroy then disposes the armature.
 */
using UnityEngine;
using WuZiLianZhu;

public class BallDisppearEffect
{
	public BallDisppearEffect()
	{
	}

	public static void CreateEffect(BallTile ball,GameObject parent,Vector3 pos)
	{
		GameObject eff = new GameObject();
		eff.transform.parent = parent.transform;
		eff.transform.localScale = new Vector3(1f,1f,1f);
		eff.transform.position = pos;
		BallDissppearEffectMono effMono = eff.AddComponent<BallDissppearEffectMono>();
		effMono.Play(ball);
	}
}

public class BallDissppearEffectMono : MonoBehaviour
{
	private BallTile _ball;
	private DragonBones.UnityArmatureComponent _armature;
	
	/// <summary>
	/// Armature x and y scale; z keeps the built object's own scale.
	/// </summary>
	private float _size = 125f;
	private float _duration = 0.72f;


	public void Play(BallTile ball)
	{
		_ball = ball;
		BallColor color = ball.GetColor();
		switch (color) 
		{
		case BallColor.Black:
		{
			createEffect("disappear_angry");
			break;
		}
		case BallColor.Yellow:
		{
			createEffect("disappear_smile");
			break;
		}
		case BallColor.Blue:
		{
			createEffect("disappear_sad");
			break;
		}
		case BallColor.Green:
		{
			createEffect("disappear_hate");
			break;
		}
		case BallColor.CadetBlue:
		{
			createEffect("disappear_determined");
			break;
		}
		case BallColor.RosyBrown:
		{
			createEffect("disappear_love");
			break;
		}
		case BallColor.Salmon:
		{
			createEffect("disappear_coward");
			break;
		}
		}

		// Runs even for colors without a case, so the holder is still removed after 0.72 s. Invoke
		// finds the method by its string name, so renaming destorySelf breaks this call.
		Invoke("destorySelf",_duration);
	}

	private void createEffect(string animName)
	{
		// Disposes any armature built earlier, so repeated calls keep only one.
		if(_armature != null)
		{
			_armature.Dispose(true);
		}
		
		_armature = DragonBones.UnityFactory.factory.BuildArmatureComponent("disppear");
		_armature.sortingLayerName = WZLZDefine.SpriteBallLayer;
		_armature.sortingOrder = 0;
		
		GameObject self = _armature.gameObject;
		self.transform.parent = this.gameObject.transform;
		self.transform.localPosition = Vector3.zero;
		Vector3 scale = self.transform.localScale;
		self.transform.localScale = new Vector3(_size,_size,scale.z);
		
		_armature.animation.Play(animName, 1);
	}
	
	private void destorySelf()
	{
		Destroy(this.gameObject);
	}
	
	private void OnDestroy()
	{
		if(_armature != null)
		{
			_armature.Dispose(true);
		}
	}
}
