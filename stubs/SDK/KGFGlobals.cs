// Stand-in for the KGF toolkit's KGFGlobals (GetObjectPath).
using System.Collections.Generic;
using UnityEngine;

public class KGFGlobals
{
	/// <summary>
	/// The path of the object from its root, the names joined by '/' ("a/b/c").
	/// </summary>
	public static string GetObjectPath(GameObject theGameObject)
	{
		List<string> names = new List<string>();
		Transform t = theGameObject.transform;
		while (t != null)
		{
			names.Insert(0, t.name);
			t = t.parent;
		}
		return string.Join("/", names);
	}
}
