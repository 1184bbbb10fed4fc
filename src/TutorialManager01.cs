/*
 * Loops a short finger-and-ball demonstration. Begin waits 0.3 s, then Play resets the pieces and
 * runs Step1 to Step7, each step scheduling the next with Invoke. Click steps wait for the length
 * returned by FingerAnim.PlayClickAnim plus 0.2 s. The ball's move along the path objects ends in
 * an iTween callback to Step7, which plays the gone animation on the five balls and restarts Play
 * after 1.2 s. The loop runs until Close calls the close callback and destroys the panel.
 */
using UnityEngine;
using WuZiLianZhu;
using System.Collections.Generic;

public class TutorialManager01 : MonoBehaviour {

	public GameObject goBall1;
	public GameObject goBall2;
	public GameObject goBall3;
	public GameObject goBall4;
	public GameObject goBall5;
	
	public GameObject effectDestination;
	
	public GameObject goFinger;
	
	public GameObject[] paths;
	
	public GameObject closeBtn;
	
	private System.Action _cbClosePanel;
	
	private SpriteBall spBall1;
	
	/// <summary>
	/// 播放完动画后，回调
	/// </summary>
	/// <param name='cbClosePanel'>
	/// Cb close panel.
	/// </param>
	public void Begin(System.Action cbClosePanel) {
		_cbClosePanel = cbClosePanel;
		Invoke("Play",0.3f);
	}	
	
	private void Play() {
		// Cached here rather than in Begin, so reset and every later step rely on Play having run
		// first.
		spBall1 = goBall1.GetComponent<SpriteBall>();
		reset();
		Step1();
	}
	
	public void Close() {
		if(_cbClosePanel != null) {
			_cbClosePanel();
		}
		
		GameObject.Destroy(gameObject);
	}
	
	private void reset() {
		
		//1. set all paths unactivited
		foreach(GameObject item in paths) {
			item.SetActive(false);
		}

		//2. reset all balls
		SetDefaultAnim(goBall1);
		SetDefaultAnim(goBall2);
		SetDefaultAnim(goBall3);
		SetDefaultAnim(goBall4);
		SetDefaultAnim(goBall5);
		
		//3. effectDestination
		effectDestination.SetActive(false);

		//4. Finger
		goFinger.SetActive(false);
		
		goBall1.SetActive(true);
		// Ball 1 returns to its start position because the previous loop moved it along the path.
		goBall1.transform.localPosition = new Vector3(-142.0f, -148.0f, -10);
		
		spBall1.SetBall(new BallTile(2, 4, BallColor.Red));
		spBall1.SetSelectedStat(false);
		spBall1.SetUnselectedStat();
	}
	
	private void Step1() {
		goFinger.transform.localPosition = new Vector3(-121, -192, 0f);
		goFinger.SetActive(true);
		// Waits for the click animation to finish plus a 0.2 s pause; Step3 and Step5 use the same
		// timing.
		float em = goFinger.GetComponent<FingerAnim>().PlayClickAnim() + 0.2f;
		Invoke("Step2",em);
	}
	
	private void Step2() {
		spBall1.SetSelectedStat(false);
		goFinger.SetActive(false);
		Invoke("Step3",0.8f);
	}
	
	private void Step3() {
		goFinger.SetActive(true);
		goFinger.transform.localPosition = new Vector3(163, -49, 0f);
		float em = goFinger.GetComponent<FingerAnim>().PlayClickAnim() + 0.2f;
		Invoke("Step4",em);
	}
	
	
	private void Step4() {
		//1. stop finger
		goFinger.SetActive(false);
		
		//2. show trace
		foreach(GameObject item in paths) {
			item.SetActive(true);
		}
		
		//3. show effect
		effectDestination.SetActive(true);
		
		Invoke("Step5", 0.5f);
	}
		
	
	private void Step5() {
		goFinger.SetActive(true);
		float em = goFinger.GetComponent<FingerAnim>().PlayClickAnim() + 0.2f;
		Invoke("Step6",em);
		
	}
	private void Step6() {
		//1. stop finger
		goFinger.SetActive(false);
		
		//2. hide effect
		effectDestination.SetActive(false);
		
		//3. hide path
		foreach(GameObject item in paths) {
			item.SetActive(false);
		}
		
		//4. trans bubble
		List<Vector3> lstPosition = new List<Vector3>();
		
		// The world positions of the path objects, in array order, become the waypoints, so paths
		// must list them from the start of the route to its end.
		foreach(GameObject item in paths) {
			Vector3 position = item.transform.position;
			lstPosition.Add(position);
		}

		Vector3[] paths2 = lstPosition.ToArray();
		
		// Stops tweens on the panel itself and resets its scale; the ball's own tween is started
		// separately on goBall1.
		iTween.Stop(gameObject);
		transform.localScale = new Vector3(1f, 1f, 1f);

		float time = 0.7f;

		// oncompletetarget names this panel because Step7 is defined here, not on the goBall1
		// being moved. islocal false matches the world positions collected above.
		iTween.MoveTo(goBall1, iTween.Hash(
							"path" , paths2,
							"movetopath", false,
							"islocal" , false,
							"time", time,
							"easetype", iTween.EaseType.linear,
							"oncomplete", "Step7",
							"oncompletetarget", gameObject));
		
	}
	
	private void Step7() {		
		spBall1.SetSelectedStat(false);
		spBall1.SetUnselectedStat();
		
		PlayGoneAnim(goBall1);
		PlayGoneAnim(goBall2);
		PlayGoneAnim(goBall3);
		PlayGoneAnim(goBall4);
		PlayGoneAnim(goBall5);

		Invoke("Play",1.2f);
		// reset never hides closeBtn, so it stays visible after the first loop; it appears 0.2 s
		// before the replay starts.
		Invoke("ShowCloseBtn",1.0f);
	}
	
	/// <summary>
	/// Plaies the gone anim.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	private void PlayGoneAnim(GameObject go) {
		
		
		if(go.GetComponent<Animator>()) {
			Animator animNext = go.GetComponent<Animator>();
			// Re-enabled because SetDefaultAnim leaves it disabled; objects without an Animator
			// are skipped.
			animNext.enabled = true;
			animNext.Play("Shake&Gone");
		}
	}
	
	/// <summary>
	/// Sets the default anim.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	private void SetDefaultAnim(GameObject go) {
		if(go.GetComponent<Animator>()) {
			Animator animNext = go.GetComponent<Animator>();
			animNext.Play("Default");		
			animNext.enabled = false;
		}
		
		go.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Shows the close button.
	/// </summary>
	private void ShowCloseBtn() {
		closeBtn.SetActive(true);
	}
}
