/*
 * Empty MonoBehaviour; Start and Update do nothing.
 */
using UnityEngine;

public class SpriteEdge : MonoBehaviour

{
	public SpriteEdge()
	{

	}

	void Start ()
	{
        
	}
	
	void Update ()
	{
	}
}
