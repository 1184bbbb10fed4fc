/*
 * Sets the earth object's local Z rotation to the given angle in degrees.
 */
using UnityEngine;

public class BigMapEarth : MonoBehaviour 
{
	public GameObject goEarth;
	public void UpdateEarthAngle(float angle)
	{
		goEarth.transform.localRotation = Quaternion.Euler(0,0,angle);
	}
	public void SelectArea(int chapter)
	{
	}
}
