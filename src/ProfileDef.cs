/*
 * Constants, UI layout data and text for the profile screen and its name and message input popups.
 * Several arrays run parallel to enums. PROFILE_TITLE_TXT and PROFILE_EXPLANATORY_TXT have one
 * entry per SceneType, LABEL_TEXT has one per LabelTextID, and POPUP_INPUT_VIEW and
 * POPUP_INPUT_LABEL have one per InputPopUpType. An added enum member therefore needs a matching
 * array entry at the same position.
 */
using UnityEngine;

public class ProfileDef
{
	public const int RANKING_TYPE_COUNT = 5;
	public const int MEMORY_ERROR_MASTER_ID = -1;
	public const string POPUP_TITLE = "確認";
	public const int POPUP_DEPTH = 50;
	public const string FRIEND_BATTLE_TEXT = "対戦";

	public enum SceneType
	{
		TOP,
		BATTLE_PREP_FRIEND,
		BATTLE_PREP_TEAM,
		MAIN_MEMORY_DETAIL,
		PRESENT_BOX
	}

	public enum ProfileType
	{
		MY,
		OTHER
	}

	public static string[] PROFILE_TITLE_TXT = new string[]
	{
		"プロフィール",
		"応援選択",
		"試合準備",
		"メインメモリー詳細",
		"プレゼント"
	};
	public static string[] PROFILE_EXPLANATORY_TXT = new string[]
	{
		"プロフィールを編集してアピールしよう",
		"応援してくれるユーザーを選択しよう！",
		"試合に挑むチームを選択しよう！",
		string.Empty,
		string.Empty
	};
	/// <summary>
	/// Two entries, the same count as ProfileType and MenuButton; RIGHT_BUTTON_LABEL and
	/// LEFT_EXPLANATORY_BUTTON_LABEL also have two.
	/// </summary>
	public static string[] LEFT_BUTTON_LABEL = new string[]
	{
		"名前変更",
		"握手"
	};
	public static string[] RIGHT_BUTTON_LABEL = new string[]
	{
		"ひとこと編集",
		"フレンド申請"
	};
	public static string[] LEFT_EXPLANATORY_BUTTON_LABEL = new string[]
	{
		string.Empty,
		"報酬をゲット!"
	};
	public static string RIGHT_EXPLANATORY_BUTTON_LABEL = "AP消費ゼロ!";


	public enum MenuButton
	{
		LEFT,
		RIGHT
	}

	public static string[] POPUP_WINDOW_LABEL = new string[]
	{
		"名前を入力してください",
		"ひとこと編集"
	};

	public static string[] LABEL_TEXT = new string[]
	{
		"メッセージ変更を許可できません",
		"不適切な文言は入力できません",
		"このユーザーにフレンド申請しますか？"
	};


	public static UnityEngine.Vector3 MEMORY_RARITY_SIZE = new Vector3(1f, 1f, 1f);
    public static UnityEngine.Vector3 LIVE2D_POSITION = new Vector3(1350f,45f,0f);


    /// <summary>
    /// References to the labels, sprites and textures the profile screen fills, along with the ids
    /// and data for the main memory and the leader character.
    /// </summary>
    public struct ProfileUI
    {
		public UILabel id;
		public UILabel name;
		public UILabel rank;
		public UILabel friendNum;
		public UILabel leagueRank;
		public UISprite leagueClass;
		public UILabel teamPower;
		public UILabel teamBonds;
		public UILabel guildName;
		public UILabel guildRank;
		public UILabel message;
		public int mainMemoryMasterID;
		public UITexture mainMemoryTexture;
		public UILabel mainMemorySkill;
		public UILabel mainMemorySkillName;
		public int leaderMasterID;
		public int leaderDressID;
		public CharaData leaderChara;
		public ASSET live2dAsset;
		public AdditionEffect additionEffect;
    }

	/// <summary>
	/// Runs parallel to POPUP_INPUT_VIEW and POPUP_INPUT_LABEL; INPUT_RENAME is pinned to 0, so the
	/// other two members follow as 1 and 2.
	/// </summary>
	public enum InputPopUpType
	{
		INPUT_RENAME = 0,

		INPUT_MESSAGE_4_LINES,
		INPUT_MESSAGE_1_LINE
	}

	public struct InputPopUpView
	{
		public Vector3 collSize;
		public Vector3 collPos;

		public Vector2 bgScale;
		public Vector3 bgPos;

		public Vector2 labelScale;
		public Vector3 labelPos;
	}

	public struct InputPopUpLabel
	{
		public string title;
		public string content;
		public int maxString;
		public int maxLine;
	}

	/// <summary>
	/// Each bgPos.x is minus half of bgScale.x, so 400 gives -200 and 500 gives -250. The two
	/// message entries are identical, so 4-line and 1-line input differ only in POPUP_INPUT_LABEL.
	/// </summary>
	public static InputPopUpView[] POPUP_INPUT_VIEW = new InputPopUpView[]
	{
		new InputPopUpView(){
			collSize = new UnityEngine.Vector3( 400f, 35f, 0f),
			collPos = new UnityEngine.Vector3( 0f, -20f, 0f),

			bgScale = new UnityEngine.Vector2( 400f, 40f),
			bgPos = new UnityEngine.Vector3( -200f, 0f, 0f),

			labelScale = new UnityEngine.Vector2( 385f, 34f),
			labelPos = new UnityEngine.Vector3( -186f, -3f, 0f)
		},
		new InputPopUpView(){
			collSize = new UnityEngine.Vector3( 500f, 140f, 0f),
			collPos = new UnityEngine.Vector3( 13f, -42f, 0f),

			bgScale = new UnityEngine.Vector2( 500f, 145f),
			bgPos = new UnityEngine.Vector3( -250f, 30f, 0f),

			labelScale = new UnityEngine.Vector2( 470f, 124f),
			labelPos = new UnityEngine.Vector3( -235f, 20f, 0f)
		},
		new InputPopUpView(){
			collSize = new UnityEngine.Vector3( 500f, 140f, 0f),
			collPos = new UnityEngine.Vector3( 13f, -42f, 0f),

			bgScale = new UnityEngine.Vector2( 500f, 145f),
			bgPos = new UnityEngine.Vector3( -250f, 30f, 0f),

			labelScale = new UnityEngine.Vector2( 470f, 124f),
			labelPos = new UnityEngine.Vector3( -235f, 20f, 0f)
		}
	};

	/// <summary>
	/// Each content text leaves the character count as {0}. maxString is 12 for rename and 50 for
	/// the two message entries, and maxLine is 1 except for the 4-line message entry.
	/// </summary>
	public static InputPopUpLabel[] POPUP_INPUT_LABEL = new InputPopUpLabel[]
	{
		new InputPopUpLabel(){
			title = "名前変更",
			content = "名前を入力してください。\n{0}文字まで入力できます。",
			maxString = 12,
			maxLine = 1
		},
		new InputPopUpLabel(){
			title = "ひとこと編集",
			content = "ひとことを入力してください。\n{0}文字まで入力できます。",
			maxString = 50,
			maxLine = 4
		},
		new InputPopUpLabel(){
			title = "ひとこと編集",
			content = "ひとことを入力してください。\n{0}文字まで入力できます。",
			maxString = 50,
			maxLine = 1
		}
	};

	/// <summary>
	/// Runs parallel to LABEL_TEXT: TABOO_TITLE selects the message-change refusal, TABOO_TEXT the
	/// inappropriate-wording notice, and ADD_FRIEND_TEXT the friend-request question.
	/// </summary>
	public enum LabelTextID
	{
		TABOO_TITLE,
		TABOO_TEXT,
		ADD_FRIEND_TEXT
	}
}
