/*
 * Plain data for one building's configuration: id, names, prerequisite building id, description
 * and level-up setting.
 */
using UnityEngine;
namespace WuZiLianZhu
{
    public class BuildingConfig
	{
		public int id;

		public string englishName;
		public string chineseName;

		/// <summary>
		/// 升级所需要先决建筑
		/// </summary>
		public int conditonalBuilding;

		public string desc;

		/// <summary>
		/// 升级配置
		/// </summary>
		public string levelUpFunction;
	}
}
