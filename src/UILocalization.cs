using UnityEngine;

/// <summary>
/// Localize widgets by allowing them to reference keys instead of hard-coding text.
/// </summary>

[RequireComponent(typeof(UILabel))]
[AddComponentMenu("UILocalization")]
public class UILocalization : MonoBehaviour
{
    public int textId;
    
    void OnEnable()
    {
        // On the first enable the config may not be loaded yet; Start localizes again later.
        if (WuZiLianZhu.WZLZConfigManager.sharedConfigManager() != null)
            OnLocalize();
    }

	// Use this for initialization
	void Start () {
        OnLocalize();
    }

    void OnLocalize()
    {
        // An id of 0 means no text is assigned, and the label keeps its current text.
        if (textId == 0) return;
        string value = LocalTextManager.SharedTextManager().GetText(textId);

        UILabel lbl = GetComponent<UILabel>();
        if (lbl != null && value != null)
        {
            lbl.text = value;
            return;
        }
    }
	
}
