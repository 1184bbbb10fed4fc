/*
 * A MonoBehaviour with only an empty constructor.
 */
using UnityEngine;
using WuZiLianZhu;

public class WZLZGameSceneItemPanel : MonoBehaviour {
    public WZLZGameSceneItemPanel()
    {
        
    }
}
