/*
 * One row of the board skin CSV; BoardSkinManager.Init fills the fields in declaration order, one
 * per column.
 */
using UnityEngine;

public class BoardSkinConfig
{
	public int ID;
	public string Name;
	public string IconSpriteName;
	public string AtlasName;
	public string ConduitName;
	public int BoardType;
	public string BoardData;
	public string AvatarAtlasName;
	public string AvatarSpriteName;
	public int PreviewStageID;
	public int ItemID;
	public string ArrowColor;
	public int UnlockStage;
}
