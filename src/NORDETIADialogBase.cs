/// <summary>
/// The dialog base under the name the newer dialogs use: all of it is TTPDialogBase's.
/// </summary>
public class NORDETIADialogBase : TTPDialogBase
{
}
