/*
 * Component with an empty LateUpdate, so it changes nothing per frame.
 */
using UnityEngine;

public class ChapterBgiPhoneXSizeAdjust : MonoBehaviour {

    void LateUpdate()
    {
    }
}
