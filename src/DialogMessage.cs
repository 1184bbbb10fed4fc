using UnityEngine;

/// <summary>
/// Has no members of its own; all behaviour comes from NORDETIADialogBase.
/// </summary>
public class DialogMessage : NORDETIADialogBase {
}
