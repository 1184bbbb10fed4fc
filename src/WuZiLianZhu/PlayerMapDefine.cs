using UnityEngine;
using DeviceSupportSetting;
using SimpleJSON;
using NorvaLin;

namespace WuZiLianZhu
{
    /// <summary>
    /// 玩家大本营相关的define
    /// </summary>
    public class PlayerMapDefine
    {
        /// <summary>
        /// 地图大小
        /// </summary>
        public static int MAP_SIZE = 30;

        /// <summary>
        /// 地图上每个格子的宽度
        /// </summary>
        public static float MAP_TILE_WIDTH = 20f;

        /// <summary>
        /// 大本营最大等级
        /// </summary>
        public static int BUILDING_MAX_LEVEL = 10;




        #region 3D地图相关参数
        /// <summary>
        /// 地图左定点的位置
        /// </summary>
        public static Vector3 MAP_3D_LEFT_BOTTOM_POS = new Vector3(2.3f, 0, 1.3f);

        /// <summary>
        /// 地图上每个格子的长度（this.gridLenghth = this.gridWidth = 512 * Y坐标下模型的缩放 * yFloorScale/当前模型的总格子数）
        /// </summary>
        public static float MAP_3D_GRID_LENGTH = -0.11f;



        /// <summary>
        /// 弹出窗口的深度，显示在建筑访问的上面
        /// </summary>
        public static int DIALOG_ZPOS = -300;

        #region 建筑3D位置+=

        //建筑中心向量
        public static Vector3 MAP_3D_TOWN_HALL_POS = new Vector3(0, 0, 0);
        /// <summary>
        /// 普通关卡
        /// </summary>
        public static Vector3 MAP_3D_STAGE_CENTER_POS = new Vector3(0.4f, 0, -4.96f);
        /// <summary>
        /// 体力房
        /// </summary>
        public static Vector3 MAP_3D_STAMINA_ROOM_POS = new Vector3(1.037f, 0, -0.936f);
        /// <summary>
        /// 金矿（彩虹建造）
        /// </summary>
        public static Vector3 MAP_3D_GOLD_MINE_POS = new Vector3(-1.5f, 0, -0.95f);
        /// <summary>
        /// 仓库
        /// </summary>
        public static Vector3 MAP_3D_WARE_HOUSE_POS = new Vector3(-1.17f, 0, -2.93f);
        /// <summary>
        /// 广告屋
        /// </summary>
        public static Vector3 MAP_3D_AD_HOUSE_POS = new Vector3(-0.15f, 0f, 3.36f);
        /// <summary>
        /// 成就岛
        /// </summary>
        public static Vector3 MAP_3D_ACHIEVEMENTISLAND_POS = new Vector3(0.06f, 0f, -2.35f);
        /// <summary>
        /// 排行中心
        /// </summary>
        public static Vector3 MAP_3D_RANKCENTER_POS = new Vector3(-1.3f, 0f, 0.6f);
        /// <summary>
        /// 科技单元放置
        /// </summary>
        public static Vector3 MAP_3D_RESEARCHLAB_POS = new Vector3(-1f, 0f, 1.6f);
        /// <summary>
        /// 升级入口
        /// </summary>
        public static Vector3 MAP_3D_ENTRANCE_POS = new Vector3(0.55f, 0f, 1.85F);
        /// <summary>
        /// 邮局
        /// </summary>
        public static Vector3 MAP_3D_POSTOFFICE_POS = new Vector3(-0.22f, 0, 1.4f);


        #endregion --end
        #endregion --end
    }
}
