/*
 * Holds a single static CreateNumber method taking a parent, a position and a number; its body is
 * empty.
 */
using UnityEngine;

public class WZLZBubbleAtlasNumber : MonoBehaviour {

    public static void CreateNumber(GameObject parent, Vector3 pos, int number)
    {
    }
}
