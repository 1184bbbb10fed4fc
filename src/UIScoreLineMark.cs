/*
 * Shows a score label and moves it in a straight line to a local position with iTween, either
 * reporting arrival through a callback that receives this GameObject or destroying the object on
 * arrival.
 */
using UnityEngine;

public class UIScoreLineMark : MonoBehaviour {

	public UILabel lblScore;

	NorvaLin.TTPTools.commonCallbackGameObject _cbMoveToDone;
	
	public void SetScore(int score) {
		if (lblScore != null) {
			lblScore.text = "" + score;
		}
	}
	
	public void MoveTo(Vector3 pos, float duration = 0.5f, NorvaLin.TTPTools.commonCallbackGameObject cb = null)
	{
		// Only one callback is kept; a new call replaces it and iTween.Stop cancels the earlier
		// tween.
		_cbMoveToDone = cb;

		iTween.Stop (gameObject);
		iTween.MoveTo (gameObject, iTween.Hash(
			"position", pos,
			"islocal",true,
			"time", duration,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "moveToDone",
			"oncompletetarget", this.gameObject));
	}

	void moveToDone()
	{
		if (_cbMoveToDone != null) {
			_cbMoveToDone (gameObject);
		}
	}

	public void MoveToAndDestroy(Vector3 pos, float duration = 0.5f)
	{
		iTween.Stop (gameObject);
		iTween.MoveTo (gameObject, iTween.Hash(
			"position", pos,
			"islocal",true,
			"time", duration,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "moveToDoneAndDestroy",
			"oncompletetarget", this.gameObject));
	}

	void moveToDoneAndDestroy()
	{
		// Destroyed outright rather than returned to a pool.
		Destroy (this.gameObject);
	}
}
