/*
 * Plays a fourteen-step prologue over three pages, alternating scene slide-ins with pop-up speech
 * boxes; each step advances by itself after three seconds, or sooner when the next button is
 * clicked. Awake wires the button and starts step 1 at once. Each playStepN sets _progressIndex so
 * that setNextState knows which playStepNDone to call. Every Done method cancels all pending
 * Invoke timers before moving on, so a click and a timer cannot both advance the same step. Step
 * 14 sets no timer, so only a click reaches the final close.
 */
using System.Collections.Generic;
using WuZiLianZhu;
using UnityEngine;
using NorvaLin;
using KGFUtils.Settings;

public class DialogPrologue : NORDETIADialogBase {

	public GameObject _goPage1;
	public GameObject _goPage2;
	public GameObject _goPage3;
	public GameObject _btnNext;
	
	public List<UITweener> lstTweens1;
	public List<UITweener> lstTweens2;
	public List<UITweener> lstTweens3;
	
	public List<GameObject> lstDialogProgress;
	
	
	/// <summary>
	/// Number of the step now playing, from 1 to 14. It stays 0 only until init starts step 1, and
	/// setNextState ignores any other value.
	/// </summary>
	private int _progressIndex = 0;
	/// <summary>
	/// Read and advanced only by the pageNDone timers; the playStep chain never touches it.
	/// </summary>
	private PrologueProgress progress = PrologueProgress.Page1Open;
	
	public GameObject goScene1;
	public GameObject goScene2;
	public GameObject goScene3;
	public GameObject goScene4;
	public GameObject goScene5;
	public GameObject goScene6;
	public GameObject goScene7;

	public GameObject goDialog1;
	public GameObject goDialog2;
	public GameObject goDialog3;
	public GameObject goDialog4;
	public GameObject goDialog5;
	public GameObject goDialog6;
	public GameObject goRole;
	
	private float _interval1 = 4.2f;
	private float _interval2 = 3.5f;
	private float _interval3 = 2.5f;
	/// <summary>
	/// Delay in seconds used by every playStep timer; _interval1 to _interval3 are used only by the
	/// playPageN methods.
	/// </summary>
	private float _interval = 3.0f;

	protected override void Awake () {
		base.Awake();
        // Runs during Awake, so the prologue starts as soon as the component wakes, before
        // doShowDialog is reached.
        init();
	}
	
	protected override void doShowDialog () {
		base.doShowDialog ();
	}
	
	private void init() {
		// All pages start hidden; step 1 shows page 1, and steps 7 and 12 swap to pages 2 and 3.
		UIEventListener.Get(_btnNext).onClick = onClickNext;
		_goPage1.SetActive(false);
		_goPage2.SetActive(false);
		_goPage3.SetActive(false);
		_btnNext.SetActive(true);
		
		//Step 1
		playStep1();
	}
	
	private void onClickNext(GameObject button) {
		setNextState();
		return;
	}
	
	private void setNextState() {
		
		// Dispatches on the step playing now. For example, a click 1.5 s into step 3 calls
		// playStep3Done, which cancels the pending timer, snaps goScene2 to its end position and
		// starts step 4.
		if(_progressIndex == 1) {
			playStep1Done();
		} else if(_progressIndex == 2) {
			playStep2Done();
		}else if(_progressIndex == 3) {
			playStep3Done();
		}else if(_progressIndex == 4) {
			playStep4Done();
		}else if(_progressIndex == 5) {
			playStep5Done();
		}else if(_progressIndex == 6) {
			playStep6Done();
		}else if(_progressIndex == 7) {
			playStep7Done();
		}else if(_progressIndex == 8) {
			playStep8Done();
		}else if(_progressIndex == 9) {
			playStep9Done();
		}else if(_progressIndex == 10) {
			playStep10Done();
		}else if(_progressIndex == 11) {
			playStep11Done();
		}else if(_progressIndex == 12) {
			playStep12Done();
		}else if(_progressIndex == 13) {
			playStep13Done();
		}else if(_progressIndex == 14) {
			playStep14Done();
		}
		
	}
	
	private void showDialog(GameObject goDialog) {
		// Any running iTween is stopped first so an unfinished show or hide cannot fight the new
		// one. Scale is reset to zero so the box always grows from nothing to full size in 0.2 s.
		iTween.Stop(goDialog);
		goDialog.transform.localScale = Vector3.zero;
		iTween.ScaleTo(goDialog, iTween.Hash(
			"scale", Vector3.one,
			"islocal" , true,
			"looptype", iTween.LoopType.none,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeInSine));
	}
	
	private void hideDialog(GameObject goDialog) {
		// Same pattern in reverse: the box is forced to full size, then shrunk linearly to zero
		// over 0.5 s.
		iTween.Stop(goDialog);
		goDialog.transform.localScale = Vector3.one;
		iTween.ScaleTo(goDialog, iTween.Hash(
			"scale", Vector3.zero,
			"time", 0.5f ,
			"easetype", iTween.EaseType.linear));
	}
	
	private void showScene(GameObject goScene) {
		// Null scenes and scenes without a TweenPosition are skipped, so such a step just waits
		// out its timer.
		if(goScene != null) {
			TweenPosition tp = goScene.GetComponent<TweenPosition>();
			if(tp!=null) {
				tp.enabled = true;
				tp.Play();
			}
		}
	}
	
	private void showSceneDone(GameObject goScene) {
		if(goScene != null) {
			TweenPosition tp = goScene.GetComponent<TweenPosition>();
			if(tp!=null) {
				// Jumps straight to the tween's end value, so a step cut short by a click still
				// leaves the scene in its final place.
				Vector3 target = tp.to;				
				goScene.transform.localPosition = target;
			}
		}
	}
	
	private void playStep1() {
		Debug.Log("playStep1()");
		_progressIndex = 1;
		
		_goPage1.SetActive(true);
		showScene(goScene1);
		// Invoke finds the method by name, so renaming a step method without updating this string
		// stops the automatic advance.
		Invoke("playStep1Done", _interval);
	}
	
	private void playStep1Done() {
		Debug.Log("playStep1Done()");
		// CancelInvoke with no argument drops every pending timer on this component, not just this
		// step's.
		this.CancelInvoke();
		showSceneDone(goScene1);
		playStep2();
	}
	
	private void playStep2() {
		Debug.Log("playStep2()");
		_progressIndex = 2;
		showDialog(goDialog1);
		Invoke("playStep2Done", _interval);
	}
	
	private void playStep2Done() {
		Debug.Log("playStep2Done()");
		this.CancelInvoke();
		playStep3();
		
	}
	
	private void playStep3() {
		Debug.Log("playStep3()");
		_progressIndex = 3;
		showScene(goScene2);
		Invoke("playStep3Done", _interval);
	}
	
	private void playStep3Done(){
		Debug.Log("playStep3Done()");
		this.CancelInvoke();
		showSceneDone(goScene2);
		playStep4();
	}
	
	private void playStep4() {
		Debug.Log("playStep4()");
		_progressIndex = 4;
		showDialog(goDialog2);
		Invoke("playStep4Done", _interval);
	}
	
	private void playStep4Done() {
		Debug.Log("playStep4Done()");
		this.CancelInvoke();
		playStep5();
	}

	private void playStep5() {
		Debug.Log("playStep5()");
		_progressIndex = 5;
		showScene(goScene3);
		Invoke("playStep5Done", _interval);
	}

	
	private void playStep5Done() {
		Debug.Log("playStep5Done()");
		this.CancelInvoke();
		playStep6();
	}
	
	private void playStep6() {
		Debug.Log("playStep6()");
		_progressIndex = 6;
		showDialog(goDialog3);
		Invoke("playStep6Done", _interval);
	}
	
	private void playStep6Done() {
		Debug.Log("playStep6Done()");
		this.CancelInvoke();
		playStep7();
	}
	
	private void playStep7() {
		Debug.Log("playStep7()");
		_progressIndex = 7;
		// Steps 7 and 12 are the only page swaps; scenes and dialogs already shown are not hidden
		// one by one.
		_goPage1.SetActive(false);
		_goPage2.SetActive(true);
		showScene(goScene4);
		Invoke("playStep7Done", _interval);
	}

	private void playStep7Done() {
		this.CancelInvoke();
		showSceneDone(goScene4);
		playStep8();
	}
	
	private void playStep8() {
		_progressIndex = 8;
		showDialog(goDialog4);
		Invoke("playStep8Done", _interval);
	}
	
	private void playStep8Done() {
		this.CancelInvoke();
		playStep9();
	}
	
	private void playStep9() {
		_progressIndex = 9;
		showScene(goScene5);
		Invoke("playStep9Done", _interval);
	}
	
	private void playStep9Done() {
		this.CancelInvoke();
		playStep10();
	}

	private void playStep10() {
		_progressIndex = 10;
		showDialog(goDialog5);
		Invoke("playStep10Done", _interval);
	}
	
	private void playStep10Done() {
		this.CancelInvoke();
		playStep11();
	}
	
	private void playStep11() {
		_progressIndex = 11;
		showScene(goScene6);
		Invoke("playStep11Done", _interval);
	}
	
	private void playStep11Done() {
		this.CancelInvoke();
		playStep12();
	}
	
	private void playStep12() {
		_progressIndex = 12;
		_goPage2.SetActive(false);
		_goPage3.SetActive(true);
		showScene(goScene7);
		Invoke("playStep12Done", _interval);		
	}
	
	private void playStep12Done() {
		this.CancelInvoke();
		playStep13();
	}
	
	private void playStep13() {
		_progressIndex = 13;
		showScene(goRole);
		Invoke("playStep13Done", _interval);
	}
	
	private void playStep13Done() {
		this.CancelInvoke();
		playStep14();
	}

	private void playStep14() {
		_progressIndex = 14;
		// No Invoke here, so the last speech box stays until the player clicks; that click reaches
		// playStep14Done and then close.
		showDialog(goDialog6);
	}

	private void playStep14Done() {
		this.CancelInvoke();
		playStep15();
	}
	
	private void playStep15() {
		close();
	}


	private void playPage1() {
		_goPage1.SetActive(true);
		//set schedule
		Invoke("page1Done", _interval1);
	}
	
	private void page1Done() {
		// Comparing as int relies on the PrologueProgress members being declared in playback
		// order. The timer advances only if nothing has moved past Page1Open yet.
		if((int)progress <= (int)PrologueProgress.Page1Open) {
			progress = PrologueProgress.Page1Over;
			
			// Passing null works because onClickNext ignores its argument; the step chosen still
			// comes from _progressIndex, not from progress.
			onClickNext(null);
		}

	}
	
	private void playPage2() {
		_goPage1.SetActive(false);
		_goPage2.SetActive(true);
		//set schedule
		Invoke("page2Done", _interval2);
	}
	
	private void playPage3() {
		_goPage2.SetActive(false);
		_goPage3.SetActive(true);
		//set schedule
		Invoke("page3Done", _interval3);
	}

	private void page2Done() {
		if((int)progress <= (int)PrologueProgress.Page2Open) {
			progress = PrologueProgress.Page2Over;
			
			onClickNext(null);
		}
	}
	
	private void page3Done() {
		// Unlike the first two page timers, this one only records the state and does not advance.
		if((int)progress <= (int)PrologueProgress.Page3Open) {
			progress = PrologueProgress.Page3Over;
		}
	}
	
	private void skipPage1() {
		skipAnim(lstTweens1);
		
	}
	
	private void skipPage2() {
		skipAnim(lstTweens2);
	}
	
	private void skipPage3() {
		skipAnim(lstTweens3);
	}
	
	private void skipAnim(List<UITweener> lstTweens) {
		foreach(UITweener item in lstTweens) {
			// The type must match exactly: a subclass of TweenPosition is not caught, and tweens
			// of other kinds keep running.
			if(item.GetType() == typeof(TweenPosition)) {
				// The tween is disabled before the position is written so it cannot overwrite the
				// snapped value on its next update.
				item.enabled = false;
				
				TweenPosition tempTween = (TweenPosition)item;
				tempTween.transform.localPosition = tempTween.to;
			}
		}
	}

}
