// Stands in for the namespace UnityEngine.UI, which the game only imports (it uses none of its types).
namespace UnityEngine.UI
{
	internal static class Namespace
	{
	}
}
