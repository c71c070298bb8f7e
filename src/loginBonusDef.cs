/*
 * Holds the login-bonus screen settings: Live2D object, group and tap target names, voice asset
 * names, layout positions, popup texts and timing, icon depths and camera values. It also defines
 * the enums and structs for a bonus entry and for screen state. LoginBonusData describes one
 * reward, and BounsRewardType tells items from memories. Camera3DStruct bundles the same three
 * kinds of value held by CAMERA3D_LOCAL_POS, CAMERA3D_CLEAR_FLAG and CAMERA3D_FIELD_VIEW.
 */
using UnityEngine;

/// <summary>
///ログインボーナス定数定義
/// </summary>
public class LoginBonusDef {

	public const string		LIVE2D_GROUP					= "idle";
	public const string		TAP_UI_NAME_NEXT				= "touch_next";
	public const string		TAP_UI_NAME_CLOSE				= "touch_close";
	
	public const string		VOICE_ASSET_NAME1				= "s_kiyoko_011";	
	public const string		VOICE_ASSET_NAME2				= "s_kiyoko_012";	
	//無期限から復活した時のスペシャルボイス
	public const string		VOICE_ASSET_NAME_COME_BACK_TODAY= "ch03";
	public const string		VOICE_ASSET_NAME_COME_BACK_ITEM = "s_kiyoko_049";
	/// <summary>
	/// Names the same asset as VOICE_ASSET_NAME1.
	/// </summary>
	public const string		VOICE_ASSET_NAME_COME_BACK_NEXT = "s_kiyoko_011";
	
	//清潔子コード
	public const string LIVE2D_OBJECT_NAME = "live2D000";
	public const string LIVE2D_CHARA_NAME = "清水潔子";
	
	//土日用の報酬名
	public const string MEMORY_REWARD_NAME = "メモリー";

	/// <summary>
	/// Follows a day number, so 3 reads 3日目.
	/// </summary>
	public const string REWRAD_DAY_TXT = "日目";

	public static Vector3	LIVE2D_POSITION					= new Vector3(0f, 0f, 0f);
	public static Vector3	LIVE2D_LABEL_WINDOW_POS			= new Vector3(  0, -445, 0);
	
	public static Vector3	POPUP_WINDOW_POS					= new Vector3(  128, 0, 0);
	// 前回(今日)の説明ダイアログ遷移時までの時間
	public static float		POPUP_WAIT_TIME					= 0.3f;
	
	public static string	TODAY_POPUP_TITLE				= "本日のボーナス";
	public static string	NEXT_POPUP_TITLE				= "次回のボーナス";
	public static int		LIVE2D_ASSET_ID					= 15;
	public static string	ICON_SPRITE_NAME				= "bonus_bg_";
	public static Vector3	STAMP_MEMORY_SCALE				=	new Vector3( 0.85f, 0.85f, 1);

	/// <summary>
	/// Color built from three arguments gets alpha 1, so this grey is opaque.
	/// </summary>
	public static Color ACHIEVED_COLOR						= new Color(0.5f, 0.5f, 0.5f);
	
	/// <summary>
	/// There are seven depths, one per state named in the inline comments. Normal Today and Event
	/// share 15, and Check and Normal share 3, so each pair draws at the same depth.
	/// </summary>
	public static int[]	ICON_DEPTH							= new int[]{ 
		3, 	/*Normal*/		
		15,	/*Event*/		
		27,	/*Comeback*/	
		15,	/*Normal Today*/
		33,	/*Event Today*/	
		23, /*Comeback Today*/
		3 /*Check*/};

	public static string	BG_SPRITE_NAME_PREFFIX			= "login_board_texture";
	public static string	TITLE_SPRITE_NAME_PREFFIX		= "login_bonus_text";
	
	public enum IconColor
	{
		YELLOW,
		ORANGE,
	}

	public enum BounsIconState
	{
		PROGRESSION,	// 未獲得
		ACHIEVED,		// 獲得済	
	}

	public enum Camera3DType
	{
		HOME,			// HOME画面
		LOGIN_BONUS,	// ログインボーナス画面
	}
	/// <summary>
	/// ITEM starts at 1 and MEMORY follows as 2, so 0 is not a member and a default LoginBonusData
	/// has a rewardType that matches neither.
	/// </summary>
	public enum BounsRewardType  : int
	{
		ITEM = 1,		//アイテム
		MEMORY,		//メモリー
	}
	
	public struct LoginBonusData
	{
		public LoginBonusDef.BounsRewardType rewardType;
		public int		sprite_id;
		public string	item_name;
		public int		count;
		public int		memoryRrarity;
	}
	
	public enum LoginBonusState{
		NORMAL		= 0,	// 通常
		EVENT,				// イベント
		COMEBACK,			// カムバック
		/// <summary>
		/// Equals 3, the number of states declared above it.
		/// </summary>
		MAX					// MAX
	}
	
	public enum Live2DState
	{
		WAIT 	= 0,//通常
		TODAY,		//本日分
		NEXT,		//次回分
	}
	
	public enum Live2DMotionID
	{
		IDLE	=0,
		FIRST	=1,
		SECOND	=1,
	}
	
	public struct Camera3DStruct
	{
		public Vector3 position;
		public CameraClearFlags clearFlag;
		public float fieldView; // Fov
	}
	
	public static Vector3 CAMERA3D_LOCAL_POS = 
		new Vector3(0f, 0f, -1f);

	public static CameraClearFlags CAMERA3D_CLEAR_FLAG = CameraClearFlags.SolidColor;

	public static float CAMERA3D_FIELD_VIEW = 30f;

	public static string	STORY_PLAYER_PREFAB_NAME			= "LoginBonusPlayer";
	public static int    	PLAYER_PANEL_DEPTH					= 30;
}
