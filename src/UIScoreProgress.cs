/*
 * Maps a score onto a three-star progress bar. Init stores the three thresholds and resets the
 * stars, tips and bar. UpdateScore then picks the segment the score falls in, sets the fill and
 * marks reached stars. starClick shows the threshold tips for 1.5 seconds.
 */
using UnityEngine;

public class UIScoreProgress : MonoBehaviour {

	public UISprite spriteProgress;

	public GameObject goStar1;
	public GameObject goStar2;
	public GameObject goStar3;
	public GameObject goEmptyStar1;
	public GameObject goEmptyStar2;
	public GameObject goEmptyStar3;

	public UILabel lblStar1Tip;
	public UILabel lblStar2Tip;
	public UILabel lblStar3Tip;

	public AnimNumLabel lblAnimScore;

	int star1Score = 0;
	int star2Score = 0;
	int star3Score = 0;

	int crtLv = 0;

	/// <summary>
	/// The fill amount only spans 0.33 to 0.89 of the sprite.
	/// </summary>
	const float startRatio = 0.33f;
	const float endRatio = 0.89f;
	// Use this for initialization
	void Start () {
		
	}
	
	public void Init(int score1, int score2, int score3) {
		crtLv = 0;

		star1Score = score1;
		star2Score = score2;
		star3Score = score3;

		goEmptyStar1.SetActive (true);
		goEmptyStar2.SetActive (true);
		goEmptyStar3.SetActive (true);

		lblStar1Tip.text = "" + star1Score;
		lblStar1Tip.gameObject.SetActive(false);
		lblStar2Tip.text = "" + star2Score;
		lblStar2Tip.gameObject.SetActive(false);
		lblStar3Tip.text = "" + star3Score;
		lblStar3Tip.gameObject.SetActive(false);

		setProgress (0);
	}

	public void UpdateScore(int score) {
		// Segments cover 0-5%, 5-50% and 50-100% of the bar; with thresholds 1000/2000/3000, a
		// score of 1500 gives 500/1000*0.45+0.05 = 0.275, a fill of 0.33+0.56*0.275 ≈ 0.484.
		if (score < star1Score) {
			float per = (float)score / (float)star1Score * 0.05f;
			setProgress(per);

		}else if (score < star2Score) {
			float per = (float)(score - star1Score)/ (float)(star2Score - star1Score) * 0.45f + 0.05f;
			setProgress(per);

			completeLevel(1);
		}else if (score < star3Score) {
			float per = (float)(score - star2Score)/ (float)(star3Score - star2Score) * 0.5f + 0.5f;
			setProgress(per);

			completeLevel(2);
		}else {
			setProgress(1);
			completeLevel(3);
		}

		// Zero is written directly instead of animated.
		if (score == 0) {
			lblAnimScore.lblNum.text = "0";
		}else{
			lblAnimScore.setAnimNum (score);
		}
	}

	void setProgress(float percent) {
		spriteProgress.fillAmount = getAmoutByPercent (percent);
	}

	float getAmoutByPercent(float percent) {
		float range = endRatio - startRatio;
		float offset = range * percent;
		return startRatio + offset;
	}

	void completeLevel(int lv) {
		// crtLv only rises, so each star animation plays once and a lower score never removes
		// stars until Init resets it.
		if (crtLv < lv) {
			if (lv == 1)
			{
				goEmptyStar1.SetActive(false);
				goStar1.GetComponent<Animator>().Play("AnimAchieve");
			}
			else if (lv == 2)
			{
				goEmptyStar1.SetActive(false);
				goEmptyStar2.SetActive(false);
				goStar1.GetComponent<Animator>().Play("AnimAchieve");
				goStar2.GetComponent<Animator>().Play("AnimAchieve");
			}
			else if (lv == 3)
			{
				goEmptyStar1.SetActive(false);
				goEmptyStar2.SetActive(false);
				goEmptyStar3.SetActive(false);
				goStar1.GetComponent<Animator>().Play("AnimAchieve");
				goStar2.GetComponent<Animator>().Play("AnimAchieve");
				goStar3.GetComponent<Animator>().Play("AnimAchieve");
			}
			crtLv = lv;
		}
	}

	public void starClick() {
		showTip();
		// Each click schedules another hide, so tips disappear 1.5 s after the first pending
		// click.
		Invoke ("hideTip", 1.5f);
	}

	void showTip() {
		lblStar1Tip.gameObject.SetActive(true);
		lblStar2Tip.gameObject.SetActive(true);
		lblStar3Tip.gameObject.SetActive(true);
	}

	void hideTip() { 
		lblStar1Tip.gameObject.SetActive(false);
		lblStar2Tip.gameObject.SetActive(false);
		lblStar3Tip.gameObject.SetActive(false);
	}
}
