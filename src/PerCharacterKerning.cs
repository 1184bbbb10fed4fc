using System;
using UnityEngine;

[Serializable]
public class PerCharacterKerning
{
	// Character and float are public so that they can be assigned from within the Inspector
	public string First = string.Empty;
	public float Second;
	
	public PerCharacterKerning(string character, float kerning)
	{
		First = character;
		Second = kerning;
	}
	
	public PerCharacterKerning(char character, float kerning)
	{
		First = string.Empty + character;
		Second = kerning;
	}
	
	public char GetChar()
	{
		// Throws when First is empty, which is the default value. Only the first character is
		// used; any others are ignored.
		return First[0];
	}
	
	public float GetKerningValue()
	{
		return Second;
	}
}
