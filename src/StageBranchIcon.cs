using UnityEngine;

/// <summary>
/// One level on a branch chapter's path: its number within the chapter, the cleared mark, the
/// mark of the level to play next, and the lock on the levels after it.
/// </summary>
public class StageBranchIcon : MonoBehaviour
{
	public UILabel lblLevel;
	public GameObject goPass;
	public GameObject goCurrent;
	public GameObject goLock;

	/// <summary>
	/// level is the branch stage id; from BranchStar each chapter holds ten ids, so the shown
	/// number is the place within the chapter (1 to 10).
	/// </summary>
	public void InitBranch(int level, bool isPass, bool isCurrent)
	{
		lblLevel.text = ((level - WZLZDefine.BranchStar - 1) % 10 + 1).ToString();
		goPass.SetActive(isPass);
		goCurrent.SetActive(isCurrent);
		goLock.SetActive(!isPass && !isCurrent);
	}
}
