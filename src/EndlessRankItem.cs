/*
 * Fills one row of an endless-mode leaderboard from a rank entry, highlighting the row when its
 * rank equals the player's own rank.
 */
using UnityEngine;

public class EndlessRankItem : MonoBehaviour {
	public UISprite spFlag;
	
	public UILabel lblRank;
	
	public UISprite spBG;
	
	public UISprite spHead;
	
	public UILabel lblName;
	
	public UILabel lblScore;
	
	public void Show(RankItemStruct item,int myRank) {
		SetRankBG(item.rankNum == myRank);
		setRankNum(item.rankNum);
		spHead.spriteName = item.headName;
		lblName.text = item.playerName;
		lblScore.text = item.endlessScore.ToString();
	}
	
	public void SetRankBG(bool isMyRank) {
		if(isMyRank) {
			// Pale yellow (255, 255, 153) marks the player's own row. Other rows are set back to
			// white, so a reused row loses the highlight.
			spBG.color = new Color(255 / 255f,255 / 255f,153 / 255f);
		}
		else
			spBG.color = Color.white;
	}
	
	void setRankNum(int rank) {
		// Ranks 1 to 3 show a flag sprite and hide the number label; every other rank shows its
		// number.
		if(rank == 1) {
			spFlag.spriteName = "Flag1";
			spFlag.gameObject.SetActive(true);
			lblRank.gameObject.SetActive(false);
		}
		else if(rank == 2) {
			spFlag.spriteName = "Flag2";
			spFlag.gameObject.SetActive(true);
			lblRank.gameObject.SetActive(false);
		}
		else if(rank == 3) {
			spFlag.spriteName = "Flag3";
			spFlag.gameObject.SetActive(true);
			lblRank.gameObject.SetActive(false);
		}
		else {
			lblRank.text = rank.ToString();
			spFlag.gameObject.SetActive(false);
			lblRank.gameObject.SetActive(true);
		}
	}
}
