/************************************************************
 フレンド情報UI管理クラス
************************************************************/

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

/// <summary>
/// Holds one player's FriendData and draws it onto labels. SetInfoJson fills the data from a server
/// record, the setInfo methods copy it from other sources, and updateData renders it.
/// </summary>
public class FriendIcon : MonoBehaviour {
	// UI変数
	private UILabel nameLabel;
	public UILabel rankLabel;
	public UILabel loginLabel;
	public UILabel totalPowerLabel;
	public UILabel guildLabel;
	private UILabel idLabel;
	public UILabel freeWordLabel;
	public CharacterIcon charaIcon;
	private UITexture memoryTexture;
	public GameObject listBtn;
	public UIButton greetingBtn;
	public bool isGreeted;
	public GameObject decision;								// 承認リスト用
	/// <summary>
	/// Static, so it is shared by every icon and set by the first Awake that finds it null.
	/// </summary>
	private static SceneMgr mgr;
	private ABSprite charaFaceSprite;

	public UIButton battleBtn;
	public UIButton guildBtn;
	public UIButtonLongTap longTapBtn;
	public BoxCollider boxCollider;
	public FriendDef.FriendData friendData = new FriendDef.FriendData();
	/// <summary>
	/// When true, each label gets a colored caption before its value; when false, only the bare
	/// value is shown.
	/// </summary>
	public bool UseFormatFlag = true;

	// パラメータの初期化
	private void Awake()
	{
		nameLabel = gameObject.transform.FindChild("NameLabel").GetComponent<UILabel>();

		if (rankLabel == null)                                         //ジャンプで使用するので、NULLチェック付き
		{
			rankLabel = gameObject.transform.FindChild("RankLabel").GetComponent<UILabel>();
		}
		if (loginLabel == null)                                         //ジャンプで使用するので、NULLチェック付き
		{
			loginLabel = gameObject.transform.FindChild("LoginLabel").GetComponent<UILabel>();
		}

		idLabel = gameObject.transform.FindChild("IDLabel").GetComponent<UILabel>();
		memoryTexture = gameObject.transform.FindChild("MemorySprite").GetComponent<UITexture>();
		GameObject charaObj = gameObject.transform.FindChild("CharacterIcon").gameObject;
		charaIcon = CharacterIcon.createCharacterIcon(charaObj.transform);
		charaFaceSprite = charaObj.GetComponent<ABSprite>();
		listBtn = gameObject.transform.FindChild("List").gameObject;
		decision = gameObject.transform.FindChild("Decision").gameObject;
		// The data's main character is this icon's own CharacterIcon, so character data written
		// through friendData appears in this icon.
		friendData.mainChara = charaIcon;
		longTapBtn = GetComponent<UIButtonLongTap>();

		if (mgr == null)
		{
			mgr = AppMgr.getSceneBaseManager();
		}
	}

	public void SetProfileData(int _id, int _rank, string _name) {
		friendData.playerName = _name;
		friendData.playerID = _id;
		friendData.rank = _rank;
	}

	public void SetInfoJson(IDictionary friend) {
		// Numbers go through Convert.ToInt32, so a value parsed from JSON as a long or as a
		// numeric string converts, while a non-numeric string throws FormatException.
		friendData.uniqueID = Convert.ToInt32(friend["unique_id"]);
		friendData.playerID = Convert.ToInt32(friend["user_id"]);
		friendData.rank = Convert.ToInt32(friend["lv"]);
		friendData.totalPower = Convert.ToInt32(friend["total_param"]);
		friendData.courtMemberPower = Convert.ToInt32(friend["court_member_total_param"]);
		friendData.playerName = (string)friend["name"];
		friendData.freeWord = (string)friend["free_word"];
		// Convert.ToDateTime parses the text using the current culture.
		DateTime lastLogin = Convert.ToDateTime(friend["last_login_date"]);
		friendData.lastLogin = lastLogin;

		IDictionary mainChara = (IDictionary)friend["chara"];
		if(friendData.mainChara == null) {
			friendData.mainChara = new CharacterIcon();
		}
		friendData.mainChara.charaData.userCharaId = Convert.ToInt32(mainChara["id"]);
		friendData.mainChara.charaData.masterCharaId = Convert.ToInt32(mainChara["master_chara_id"]);
		friendData.mainChara.charaData.familyName = (string)mainChara["family_name"];
		friendData.mainChara.charaData.firstName = (string)mainChara["first_name"];
		// Level and experience are written only outside the friend scene; inside it they keep
		// whatever values they had.
		if(AppMgr.nowScene != SurfDef.Scene.SCENE_FRIEND) {
			friendData.mainChara.charaData.totalStatus.lv = Convert.ToInt32(mainChara["lv"]);
			friendData.mainChara.charaData.totalStatus.lvMax = Convert.ToInt32(mainChara["lv_max"]);
			friendData.mainChara.charaData.totalStatus.exp = Convert.ToInt32(mainChara["exp"]);
			friendData.mainChara.charaData.totalStatus.expMax = Convert.ToInt32(mainChara["next_exp"]);
		}
		friendData.mainChara.charaData.totalStatus.power = Convert.ToInt32(mainChara["pow"]);
		friendData.mainChara.charaData.totalStatus.jump = Convert.ToInt32(mainChara["jmp"]);
		friendData.mainChara.charaData.totalStatus.technique = Convert.ToInt32(mainChara["tec"]);
		friendData.mainChara.charaData.totalStatus.brain = Convert.ToInt32(mainChara["brn"]);
		friendData.mainChara.charaData.totalStatus.speed = Convert.ToInt32(mainChara["spd"]);
		friendData.mainChara.charaData.totalStatus.staminaMax = Convert.ToInt32(mainChara["stm"]);
		friendData.mainChara.charaData.position = (BattleDef.CharaPos)Convert.ToInt32(mainChara["position"]);
		MemoryData memoryData = new MemoryData();
		memoryData.masterMemoryID = Convert.ToInt32(mainChara["master_memory_id"]);
		memoryData.rarity = Convert.ToInt32(mainChara["rarity"]);
		memoryData.addition = Convert.ToInt32(mainChara["addition"]);
		friendData.mainMemoryData = memoryData;
		friendData.mainChara.charaData.MemoryIDList.Add(memoryData.userMemoryID);
		friendData.mainChara.changeCharaInfo(friendData.mainChara.charaData);
		if(charaFaceSprite != null) {
			// The sprite name is the master ID padded to three digits, so 7 becomes "007", the
			// same form setCharaFaceIcon produces with "d3".
			charaFaceSprite.spriteName = friendData.mainChara.charaData.masterCharaId.ToString("000");
		}
		friendData.guildID = Convert.ToInt32(friend["guild_id"]);
		// With a guild, the labels are drawn only after the guild/top reply arrives in
		// webCallBackGuildTop; without one, they are drawn at once with the unaffiliated name and
		// a grayed guild button.
		if(friendData.guildID > 0) {
			WWWForm guildForm = new WWWForm();
			guildForm.AddField("guild_id", friendData.guildID);
			mgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "guild/top", webCallBackGuildTop, guildForm);
		} else {
			friendData.guildName = "未所属";
			if(guildBtn != null) {
				guildBtn.setBtnColorInChild(Color.gray, true);
			}
			updateData();
		}
	}

	private void webCallBackGuildTop(string text) {
		Dictionary<string, object> jsonDec = Json.Deserialize(text) as Dictionary<string, object>;
		// Expects the reply to be a JSON object with a string "name", then redraws with that name.
		friendData.guildName = (string)jsonDec["name"];
		updateData();
	}

	public void setInfoFriendData(FriendDef.FriendData data, CharaData charaData) {
		friendData = data;
		updateData();
		if(charaData != null) {
			// Applied after updateData, so the character passed in replaces what the redraw
			// showed.
			charaIcon.changeCharaInfo(charaData);
		}
	}

	public void setInfoFriend(FriendIcon friend) {
		// Copies only these fields, so totalPower, guild and freeWord keep this icon's previous
		// values.
		friendData.uniqueID = friend.friendData.uniqueID;
		friendData.playerID = friend.friendData.playerID;
		friendData.rank = friend.friendData.rank;
		friendData.playerName = friend.friendData.playerName;
		friendData.lastLogin = friend.friendData.lastLogin;
		friendData.mainChara.charaData = friend.friendData.mainChara.charaData;
		friendData.mainMemoryData = friend.friendData.mainMemoryData;
		updateData();
	}

	public void setCharaFaceIcon(int _charaMaster) {
		charaFaceSprite.spriteName = _charaMaster.ToString("d3");
	}

	// 承認リストに指定したID
	public int getFriendId() {
		return friendData.playerID;
	}

	/// <summary>
	/// グリーティングボタンを押し指定IDに対してグリーティングを送った場合
	/// 送信済みフラグON、ボタン押下不可
	/// </summary>
	public void updateGreetingBtn() {
		if(greetingBtn == null) {
			// The button is looked up only on first use.
			greetingBtn = gameObject.transform.FindChild("List/GreetingBtn").GetComponent<UIButton>();
		}
		greetingBtn.setBtnColorInChild(Color.gray, true);
		isGreeted = true;
	}

	public void charaCollideOff() {
		charaIcon.iconCollideOff();
	}

	public void setBattleBtnEvent(EventDelegate eDelegate) {
		if(battleBtn == null) {
			return;
		}
		EventDelegate.Add(battleBtn.onClick, eDelegate);
		// Binds this icon to the first parameter of the first onClick delegate, which is an
		// earlier entry if onClick already had one.
		EventDelegate.Parameter param = battleBtn.onClick[0].parameters[0];
		param.obj = this;
	}

	public void updateData() {
		if(charaIcon == null) {
			// Calling Awake lets updateData run before Unity has awakened the object.
			Awake();
		}
		charaIcon.updateView();
		// The memory texture loads only when the memory list is not empty and the master memory ID
		// is non-zero, and the texture is applied later by the coroutine.
		if(friendData.mainChara != null && friendData.mainChara.charaData.MemoryIDList.Count > 0 && friendData.mainMemoryData.masterMemoryID != 0) {
			ASSET memoryAsset;
			memoryAsset = new ASSET();
			memoryAsset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_CUT, friendData.mainMemoryData);
			StartCoroutine(Utility.texture2DSetUITexture( memoryTexture, memoryAsset));
		}
		nameLabel.text = friendData.playerName;
		string login = lastLoginText(friendData.lastLogin);
		if(UseFormatFlag) {
			// Ranks above 999 are capped in the display, so a rank of 1200 shows as "999+".
			if(friendData.rank > 999) {
				rankLabel.text = "[FFF100]ランク[-]\u3000" + 999.ToString() + "+";
			} else {
				rankLabel.text = "[FFF100]ランク[-]\u3000" + friendData.rank;
			}
			if(totalPowerLabel != null) {
				totalPowerLabel.text = "[FFF100]総合力[-]\u3000" + friendData.totalPower.ToString();
			}
			loginLabel.text = "[FFF100]ログイン[-]\u3000" + login;
			// The ID is padded to nine digits, so 42 shows as "000000042".
			idLabel.text = "[FFF100]ID[-]\u3000" + friendData.playerID.ToString("000000000");
			if(guildLabel != null) {
				if(friendData.guildID > 0) {
					guildLabel.text = "[FFF100]部室[-]\u3000" + friendData.guildName;
				} else {
					guildLabel.text = "[FFF100]部室[-]\u3000" + "未所属";
				}
			}
		} else {
			// In the plain format the guild label is left untouched.
			if(friendData.rank > 999) {
				rankLabel.text = 999.ToString() + "+";
			} else {
				rankLabel.text = friendData.rank.ToString();
			}
			if(totalPowerLabel != null) {
				totalPowerLabel.text = friendData.totalPower.ToString();
			}
			loginLabel.text = login;
			idLabel.text = friendData.playerID.ToString("000000000");
		}

		// The memory texture is switched on only when there is a free word to show.
		if(freeWordLabel != null && friendData.freeWord != null) {
			freeWordLabel.text = ellipsisFreeWord(friendData.freeWord);
			memoryTexture.gameObject.SetActive(true);
		}
	}
	/// <summary>
	/// フリーワードの文字数が多いときは省略処理を入れる
	/// </summary>
	/// <param name="freeWord">Free word.</param>
	private static string ellipsisFreeWord(string freeWord) {
		// checkWords keeps the original text, so the indexes below are measured before any insert.
		string checkWords = freeWord;
		string[] words = checkWords.Split('\n');
		// Below the line limit, if the whole text, newlines included, is longer than the first-row
		// limit, a break is inserted at that limit.
		if(words.Length < FriendDef.DISPLAY_ROW_LIMIT) {
			int wordsLength = checkWords.Length;
			if(wordsLength > FriendDef.FIRST_ROW_LIMIT) {
				freeWord = freeWord.Insert(FriendDef.FIRST_ROW_LIMIT, "\n");
			}
		}
		if(words.Length == FriendDef.DISPLAY_ROW_LIMIT) {
			int returnIndex = checkWords.IndexOf(FriendDef.START_A_NEW_LINE);
			int wordsLength = checkWords.Length;
			// If the first line fits and the text runs past keyPoint, everything from keyPoint on
			// is cut and an ellipsis is added; for example, with the break at index 10 and a
			// second-row limit of 20, keyPoint is 31 and a 40-character text keeps 31 characters.
			int keyPoint = returnIndex + FriendDef.SECOND_ROW_LIMIT + 1;
			if(returnIndex <= FriendDef.FIRST_ROW_LIMIT + 1 &&
				wordsLength > keyPoint) {
				if(keyPoint >= 0) {
					freeWord = freeWord.Remove(keyPoint) + FriendDef.CONTENT_ELLIPSIS;
				}
			} else if(returnIndex > FriendDef.FIRST_ROW_LIMIT + 1 && wordsLength > FriendDef.FIRST_ROW_LIMIT) {
				freeWord = freeWord.Insert(FriendDef.FIRST_ROW_LIMIT, "\n");
				// The first insert shifts the text right by one, so returnIndex + 1 places the
				// ellipsis just before the original line break.
				freeWord = freeWord.Insert(returnIndex + 1, FriendDef.CONTENT_ELLIPSIS);
			}
		}
		// Above the line limit, the text is cut at the second line-break marker and an ellipsis is
		// added; if there is no second marker, the text is left unchanged.
		if(words.Length > FriendDef.DISPLAY_ROW_LIMIT) {
			int firstIndex = checkWords.IndexOf(FriendDef.START_A_NEW_LINE);
			int secondIndex = checkWords.IndexOf(FriendDef.START_A_NEW_LINE, firstIndex + 1);
			if(secondIndex >= 0) {
				freeWord = freeWord.Remove(secondIndex) + FriendDef.CONTENT_ELLIPSIS;
			}
		}
		return freeWord;
	}

	public static string lastLoginText(DateTime lastLogin) {
		string result = string.Empty;
		// sa is the time elapsed since the last login; 3 days 5 hours gives "3日前", 5 hours 20
		// minutes gives "5時間前", and 12 minutes gives "12分前".
		TimeSpan sa = AppMgr.nowDateTime - lastLogin;
		if(sa.Days > FriendDef.FRIEND_MAX_LAST_LOGIN) {
			result = FriendDef.FRIEND_MAX_LAST_LOGIN + "日以上前";
		} else if(sa.Days > 0) {
			result = sa.Days.ToString() + "日前";
		} else if(sa.Hours > 0) {
			result = sa.Hours.ToString() + "時間前";
		} else {
			// A login time in the future makes sa negative, and a negative minute value is shown
			// as "0分前".
			result = sa.Minutes.ToString() + "分前";
			if(sa.Minutes < 0) {
				result = "0分前";
			}
		}
		// Until the tutorial is cleared, every icon shows "1分前", whatever the real time.
		if(TutorialMgr.Instance.isCleared() == false) {
			result = "1分前";
		}
		return result;
	}

	public void setDateTimeView(DateTime time) {
		if(UseFormatFlag) {
			loginLabel.text = "[FFF100]ログイン[-]\u3000" + lastLoginText(time);
		} else {
			loginLabel.text = lastLoginText(time);
		}
	}

	public void setLongTapEvent(UnityEngine.Object _param) {
		// A long press calls eventlongTapCharaList on the scene manager with _param as its first
		// argument.
		longTapBtn.onLongTap = new EventDelegate(AppMgr.getSceneBaseManager(), "eventlongTapCharaList");
		EventDelegate.Parameter param = longTapBtn.onLongTap.parameters[0];
		param.obj = _param;
	}
}
