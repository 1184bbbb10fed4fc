/*
 * Lets a Nullable be used as a bool, true when not null.
 */
using UnityEngine;

public class Nullable
{
	public static implicit operator bool(Nullable o)
	{
		return !ReferenceEquals(o, null);
	}
}
