// Stands in for UnityEngine.GUI (immediate-mode debug buttons): nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static void Label(Rect position, string text)
		{
		}
	}
}
