/*
 * Lays out children in rows of maxPerLine. Each column steps right by colGap and up by rowGap, and
 * rows step by rowHight upward from −rows × rowHight. It then refreshes any parent scroll view.
 */
using UnityEngine;


public class WZLZStageGrid : MonoBehaviour 
{

    public int rowHight = 30;

	public int colGap = 20;
	public int rowGap = 25;
	public int maxPerLine = 3;    

	public void Reposition()
	{
		Transform mTrans = transform;

		// Example: 7 children with maxPerLine 3 gives 3 rows and a start of −90. Child 4 is in row
		// 1, column 1, so x = 20 and y = −90 + 30 + 25 = −35.
		int rows = Mathf.CeilToInt((float)mTrans.childCount / maxPerLine);
		
		float negativeTop = -rows * rowHight;

		Vector2 start = new Vector2(-colGap, negativeTop);

		int count = mTrans.childCount;
		for(int i=0; i<count; i++)
		{
			Transform t = mTrans.GetChild(i);

			int row = i/maxPerLine;

			float top = start.y + row * (float)rowHight;
			float ly = (float)(i%maxPerLine) * colGap;

			float ty =  top + (i % maxPerLine) * rowGap;
			float z = t.localPosition.z;

			t.localPosition = new Vector3(ly, ty, z);;
		}

		UIScrollView So = NGUITools.FindInParents<UIScrollView>(gameObject);
		if(So != null)  So.UpdateScrollbars(true);
	}
}
