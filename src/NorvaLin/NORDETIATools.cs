using UnityEngine;

namespace NorvaLin
{
	/// <summary>
	/// The same tools under the name the newer scripts use: the delegates and helpers are
	/// TTPTools' own, so callbacks pass between the two names unchanged.
	/// </summary>
	public class NORDETIATools : TTPTools
	{
		/// <summary>
		/// A flying resource has landed at pos: its type (a WZLZResourceType) and amount.
		/// </summary>
		public delegate void commonCallbackResource(Vector3 pos, int type, int value);
	}
}
