using UnityEngine;

/// <summary>
/// extension script of Anchor
/// </summary>
public class AnchoriPhoneXExt : MonoBehaviour
{
    /// <summary>
    /// OffsetY defaults to -80.
    /// </summary>
    public bool IsOnlyDisplayOnIphoneX;
    public int OffsetY = -80;

    void LateUpdate()
    {
    }
}
