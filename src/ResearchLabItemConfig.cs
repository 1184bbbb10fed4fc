/*
 * Holds one research-lab entry: an id, a tool id, up to four cost id and count pairs, a research
 * time and an unlock condition.
 */
using UnityEngine;

public class ResearchLabItemConfig
{
	public int _id;
	public int _itemToolsID;
	public string _nameNote;
	
	public int _costID1;
	public int _costCount1;
	
	public int _costID2;
	public int _costCount2;
	
	public int _costID3;
	public int _costCount3;
	
	public int _costID4;
	public int _costCount4;
	
	public int _researchTime; //研究需要花费的时间
	
	public int _unlockCondition;
}
