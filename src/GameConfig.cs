/*
 * Holds constants and tuning values shared across the game: Resources folder paths ending in a
 * slash so asset names can be appended, image names, and gameplay and ad settings.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameConfig
{
	public const string UIViewPath = "Prefab/UI/View/";
	public const string UIItemPath = "Prefab/UI/Item/";
	public const string GameObjPath = "Prefab/Game/";
	public const string UIImagePath = "Texture/UI/";
	public const string ImagePath = "Texture/";
	public const string DataModulePath = "DataModule/";
	public const string SoundPath = "Sound/";
	public const string FontPath = "Font/";
	public const string NationalFlagPath = "Texture/NationalFlag/";
	public const string ScenePath = "Prefab/Game/Scene/";
	public const string ObsPrefabPath = "Prefab/Game/Obs/";
	public const string ObsTexturePath = "Texture/Game/ObsRender/";
	public const string ObsMaterialPath = "Prefab/Game/Obs/Materials/";
	public const string BallRenderPath = "Prefab/Game/BallRender/";
	public const string EffectPath = "Prefab/Effect/";

	public const string BuffDataTemp = "BuffDataTemp";
	public const string GoldImage = "U_zhujiemian_018";
	public const string DiamondImage = "U_zhujiemian_019";

	public static int CloseTweenGroupIndex = 999;
	public static int CheckCheckSkillLevelUpGameNum = 10; //每隔几次游戏检测技能免费升级
	public static int FreeLevelUpCd = 30; //免费升级cd
	public static int CheckFingerGuideTime = 3; //检测升级引导手势

	public static bool IsInsertVideoOpen = true;//是否开启强推广告
	public static int InsertOpenNum = 1;//小于这个次数的不弹强推
	/// <summary>
	/// Each key holds the two bounds of a range. Arrays compare by reference, so a newly built
	/// int[] never matches a key, and lookups must enumerate the entries and test the bounds.
	/// </summary>
	public static Dictionary<int[], int> DicInsertVideoConfig = new Dictionary<int[], int>() {
		{ new int[]{0, 5}, 5 },
		{ new int[]{5, 30}, 3 },
		{ new int[]{30, int.MaxValue}, 2 }
	};//不同配置插屏触发概率
}
