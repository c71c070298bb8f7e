/*
 * Holds one player's league data in charaData and draws it into labels, both as a list row and as
 * the popup detail. Awake uses inspector-assigned references where present, otherwise finds
 * children by name, and creates the character icon. Data arrives three ways: setIconData reads a
 * flat list payload, SetInfo reads a payload with a nested "chara" dictionary, and setData copies
 * another instance. Each path ends in updateData, and convention mode also fills the separate
 * convention labels through conventionViewChange. The user ID is stored on charaIcon.userId; when
 * it matches the logged-in user, the background effect is shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// リーグの選手詳細クラス
/// </summary>
public class LeagueCharaDetail : MonoBehaviour
{
	private UISprite				bgSprite;				// 背景
	private UISprite				effectSprite;			// 背景エフェクト
	private UILabel					nameLabel;				// 名前
	public UISprite					leagueRankSprite;		// リーグランク
	public UILabel					rankingRankLabel;		// ランキング順位
	public UILabel					ptLabel;				// リーグポイント
	public UILabel					statusLabel;			// 総合力
	public UILabel					courtMemberStatusLabel;	// コート選抜メンバーの総合力
	public CharacterIcon			charaIcon;				// キャラクターアイコン
	public UILabel					winLoseCntLabel;		// 勝敗数
	public GameObject				battleConfirmBtn;		// 対戦確認ウィンドウ
	public LeagueDef.CharaData		charaData;				// キャラデータ
	public UILabel					ptNameLabel;			// ポイント名
	public GameObject				leaguePtObj;
	public GameObject				teamObj;
	public GameObject				playerResultObj;
	public GameObject				leagueClassObj;
	public GameObject				conventionObj;
	public UILabel					conventionPtNameLabel;
	public UILabel					conventionPtLabel;
	public UILabel					conventionTotalParamLabel;
	public UILabel					conventionCourtStatusLabel;
	public UILabel					conventionGetPointNameLabel;
	public UILabel					conventionGetPointLabel;
	public UILabel					conventionResultLabel;
	public ABSprite					conventionLeagueClassSprite;
	public UILabel					conventionLeagueClassLabel;
	public UILabel					conventionNameLabel;
	public UILabel					conventionRankLabel;
	/// <summary>
	/// Found in Awake on this same object; setLongTapEvent needs it to be present.
	/// </summary>
	UIButtonLongTap					longTapButton;
	/// <summary>
	/// Points this opponent is worth in a convention; BattleCharaList copies it into AppMgr when
	/// the opponent is chosen.
	/// </summary>
	public int						conventionGetPointValue;
	/// <summary>
	/// The opponent's total convention points, shown by conventionViewChange.
	/// </summary>
	int								conventionPointValue;
	/// <summary>
	/// Only setIconData sets this, to true, and nothing here sets it back.
	/// </summary>
	public bool						isConventionView;


	// Use this for initialization
	void Awake()
	{
		// 背景
		bgSprite = gameObject.transform.FindChild("BG").GetComponent<UISprite>();
		// The effect child is optional; setBGPickUP checks it for null.
		if (gameObject.transform.FindChild ("PlayerEffect") != null) 
		{
			// エフェクト
			effectSprite = gameObject.transform.FindChild("PlayerEffect").GetComponent<UISprite>();
		}
		// 名前
		nameLabel = gameObject.transform.FindChild("NameLabel").GetComponent<UILabel>();
		// Inspector assignments take priority; otherwise a child with that exact name has to
		// exist.
		if (leagueRankSprite == null) 
		{
			// 選手の基本情報
			// ランク
			leagueRankSprite = gameObject.transform.FindChild("LeagueRankSprite").GetComponent<UISprite>();
		}
		if (rankingRankLabel == null) 
		{
			// 順位
			rankingRankLabel = gameObject.transform.FindChild("RankLabel").GetComponent<UILabel>();
		}
		if (ptLabel == null) 
		{
			// ポイント
			ptLabel = gameObject.transform.FindChild ("PtLabel").GetComponent<UILabel> ();
		}
		if (statusLabel == null) 
		{
			// 総合力
			statusLabel = gameObject.transform.FindChild ("StatusLabel").GetComponent<UILabel> ();
		}
		// The confirm button is optional and is looked up only when the child exists.
		if (gameObject.transform.FindChild ("BattleConfirmBtn") != null) 
		{
			battleConfirmBtn = gameObject.transform.FindChild ("BattleConfirmBtn").gameObject;
		}
		GameObject iconObj = gameObject.transform.FindChild ("CharacterIcon").gameObject;
		// The icon is built under the "CharacterIcon" child and also stored as
		// charaData.mainChara; the set methods write the chara's IDs and stats through that field.
		charaIcon = CharacterIcon.createCharacterIcon (iconObj.transform);
		// キャラの基本情報
		charaData.mainChara = charaIcon;
		longTapButton = GetComponent<UIButtonLongTap>();
	}

	#region プロパティ

	#endregion

	#region メソッド
	/// <summary>
	/// 初期化
	/// </summary>
	public void setIconData(IDictionary _iconData, bool isConvention = false)
	{
		// ログインユーザーのid
		charaIcon.userId = Convert.ToInt32 (_iconData ["user_id"]);
		// 名前
		charaData.playerName = (string)_iconData ["user_name"];
		// 総合力
		charaData.status = Convert.ToInt32 (_iconData ["total_param"]);
		// The court-member total is optional; when the key is missing, the previous value stays.
		if (_iconData.Contains("court_member_total_param"))
		{
			charaData.courtMemberStatus = Convert.ToInt32 (_iconData ["court_member_total_param"]);
		}
		// リーグランク
		charaData.leagueRank = Convert.ToInt32 (_iconData ["league_class"]);
		// ランキング順位
		charaData.rankingRank = Convert.ToInt32 (_iconData ["league_rank"]);
		// リーグポイント
		charaData.leaguePt = Convert.ToInt32 (_iconData ["league_point"]);
		// マスターid
		charaData.mainChara.charaData.masterCharaId = Convert.ToInt32 (_iconData ["master_chara_id"]);
		// 勝敗数
		charaData.winCnt = Convert.ToInt32 (_iconData ["win_count"]);
		charaData.loseCnt = Convert.ToInt32 (_iconData ["lose_count"]);
		// 表示更新
		updateData();
		// Convention data adds rank, get_point and point, each read only if present, and then
		// switches the layout.
		if( isConvention )
		{
			isConventionView = true;
			if (_iconData.Contains ("rank")) 
			{
				conventionRankLabel.text = System.Convert.ToString (_iconData ["rank"]);
			}
			if (_iconData.Contains ("get_point")) 
			{
				conventionGetPointValue = System.Convert.ToInt32 (_iconData ["get_point"]);
			}
			if (_iconData.Contains ("point")) 
			{
				conventionPointValue = System.Convert.ToInt32 (_iconData ["point"]);
			}
			// Called after updateData, so the league labels are filled and then hidden by the
			// convention layout.
			conventionViewChange ();
		}
	}

	/// <summary>
	/// コンベンションの時の見た目変更
	/// </summary>
	public void conventionViewChange()
	{
		// Each league-only part is hidden only if it was assigned.
		if (leaguePtObj != null) 
		{
			leaguePtObj.gameObject.SetActive (false);
		}

		if (teamObj != null) 
		{
			teamObj.gameObject.SetActive (false);
		}

		if (playerResultObj != null) 
		{
			playerResultObj.gameObject.SetActive (false);
		}
		if (nameLabel != null) 
		{
			nameLabel.gameObject.SetActive (false);
		}
		if (leagueClassObj != null) 
		{
			leagueClassObj.gameObject.SetActive (false);
		}
		// The convention labels, unlike the league parts above, are used without null checks, so
		// all of them must be assigned.
		conventionNameLabel.text = charaData.playerName;
		// The league rank is padded to two digits, so rank 3 becomes RANK_SPRITE_NAME + "03".
		conventionLeagueClassSprite.spriteName = LeagueDef.RANK_SPRITE_NAME + charaData.leagueRank.ToString("d2");
		conventionPtNameLabel.text = ConventionDef.BATTLE_TOTAL_POINT_NAME;
		// "N0" adds digit grouping with no decimals; under an en-US culture 12345 shows as
		// "12,345".
		conventionPtLabel.text = conventionPointValue.ToString ("N0");
		conventionTotalParamLabel.text = charaData.status.ToString ();
		// A court status of 1500 shows "(1500)"; zero or less clears the text and sets x scale to
		// 0 so the label takes no width.
		if (charaData.courtMemberStatus > 0) 
		{
			conventionCourtStatusLabel.text = "(" + charaData.courtMemberStatus.ToString() + ")";
			conventionCourtStatusLabel.transform.localScale = Vector3.one;
		}
		else
		{
			conventionCourtStatusLabel.text = string.Empty;
			conventionCourtStatusLabel.transform.localScale = new Vector3(0f, 1f);
		}
		conventionGetPointNameLabel.text = ConventionDef.BATTLE_BASE_POINT_NAME;
		conventionGetPointLabel.text = conventionGetPointValue.ToString("N0");
		conventionResultLabel.text = charaData.winCnt + "勝 " + charaData.loseCnt + "敗";
		conventionObj.gameObject.SetActive (true);
	}

	/// <summary>
	/// プレイヤーデータをセットするメソッド
	/// </summary>
	/// <param name="charaData">Chara data.</param>
	public void SetInfo (IDictionary charaData)
	{
		// ユーザーid
		charaIcon.userId = Convert.ToInt32(charaData["user_id"]);
		// キャラステータス
		this.charaData.status = Convert.ToInt32 (charaData ["status"]);
		// This payload uses different keys from setIconData: "status", "league_rank" for the class
		// and "ranking_rank" for the placing.
		if (charaData.Contains("court_member_total_param"))
		{
			this.charaData.courtMemberStatus = Convert.ToInt32 (charaData ["court_member_total_param"]);
		}
		this.charaData.leagueRank = Convert.ToInt32 (charaData ["league_rank"]);
		// 実際のランキング結果
		this.charaData.rankingRank = Convert.ToInt32 (charaData ["ranking_rank"]);
		// プレイヤー名
		this.charaData.playerName = (string)charaData ["player_name"];
		// プレイヤーのリーグポイント
		this.charaData.leaguePt = Convert.ToInt32 (charaData ["league_pt"]);
		// 勝敗数
		this.charaData.winCnt = Convert.ToInt32 (charaData ["win_count"]);
		this.charaData.loseCnt = Convert.ToInt32 (charaData ["lose_count"]);
		if (charaData.Contains ("get_point")) 
		{
			conventionGetPointValue = System.Convert.ToInt32 (charaData ["get_point"]);
		}
		if (charaData.Contains ("point")) 
		{
			conventionPointValue = System.Convert.ToInt32 (charaData ["point"]);
		}

		// 選手情報辞書
		IDictionary player = (IDictionary)charaData ["chara"];
		// ユーザー選手id
		this.charaData.mainChara.charaData.userCharaId = Convert.ToInt32(player["id"]);
		// マスター選手id
		this.charaData.mainChara.charaData.masterCharaId = Convert.ToInt32(player["master_id"]);
		// 名字
		this.charaData.mainChara.charaData.familyName = (string)player["family_name"];
		// 名前
		this.charaData.mainChara.charaData.firstName = (string)player["first_name"];
		// レベル
		this.charaData.mainChara.charaData.totalStatus.lv = Convert.ToInt32(player["lv"]);
		// レベルマックス
		this.charaData.mainChara.charaData.totalStatus.lvMax = Convert.ToInt32(player["lv_max"]);
		// パワー
		this.charaData.mainChara.charaData.totalStatus.power = Convert.ToInt32(player["pow"]);
		// ジャンプ
		this.charaData.mainChara.charaData.totalStatus.jump = Convert.ToInt32(player["jmp"]);
		// テクニック
		this.charaData.mainChara.charaData.totalStatus.technique = Convert.ToInt32(player["tec"]);
		// 知力
		this.charaData.mainChara.charaData.totalStatus.brain = Convert.ToInt32(player["brn"]);
		// スピード
		this.charaData.mainChara.charaData.totalStatus.speed = Convert.ToInt32(player["spd"]);
		// スタミナ
		this.charaData.mainChara.charaData.totalStatus.staminaMax = Convert.ToInt32(player["stm"]);
		// The "chara" entry above must be present, and it fills the main character's IDs, names
		// and stats before redraw.
		updateData ();
	}

	/// <summary>
	/// ポジションデータ更新
	/// </summary>
	/// <param name="chara">Chara.</param>
	public void setData(LeagueCharaDetail chara, bool isConventionData = false)
	{
		// キャラステータス
		charaData.status = chara.charaData.status;
		// Every field is copied, so the court-member total of 0 carries over as well.
		charaData.courtMemberStatus = chara.charaData.courtMemberStatus;
		charaData.leagueRank = chara.charaData.leagueRank;
		// 実際のランキング結果
		charaData.rankingRank = chara.charaData.rankingRank;
		// プレイヤー名
		charaData.playerName = chara.charaData.playerName;
		// プレイヤーのリーグポイント
		charaData.leaguePt = chara.charaData.leaguePt;
		// 勝敗数
		charaData.winCnt = chara.charaData.winCnt;
		charaData.loseCnt = chara.charaData.loseCnt;
		charaData.mainChara.charaData = chara.charaData.mainChara.charaData;
		// Both convention values are copied, so the popup can show them and BattleCharaList can
		// read the get-point value.
		conventionGetPointValue = chara.conventionGetPointValue;
		conventionPointValue = chara.conventionPointValue;

		// 表示更新
		if (isConventionData)
		{
			// This does not set isConventionView; only the argument chooses the convention layout
			// here.
			conventionViewChange();
		}
		
		// Runs in both modes, so the league labels are refreshed even when the convention layout
		// is shown.
		updateData();
	}

	/// <summary>
	/// ユーザーID設定
	/// </summary>
	/// <param name="_userID">User ID.</param>
	public void setUserID (int _userID)
	{
		// Redrawing after the ID changes lets the own-user effect check use the new ID.
		charaIcon.userId = _userID;
		updateData ();
	}

	/// <summary>
	/// ポイントの名前を設定するメソッド
	/// </summary>
	/// <param name="ptName">Pt name.</param>
	public void setPtName (string ptName)
	{
		// Only prefabs that have a point-name label show it.
		if (ptNameLabel != null) 
		{
			ptNameLabel.text = ptName;
		}
	}

	/// <summary>
	/// ユーザーID取得
	/// </summary>
	/// <returns>The user ID.</returns>
	public int getUserID ()
	{
		return charaIcon.userId;
	}

	// Update is called once per frame
	public void Update ()
	{
		// Checked every frame, so the effect reappears for the user's own row; nothing here hides
		// it again.
		if (charaIcon.userId == AppMgr.userData.userID) 
		{
			// 自分ならエフェクトをを見えるようにする
			setBGPickUP ();
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public void updateData ()
	{
		// キャラクターアイコン
		charaIcon.updateView ();
		// プレイヤー名
		nameLabel.text = charaData.playerName;
		// リーグランク
		leagueRankSprite.spriteName = LeagueDef.RANK_SPRITE_NAME + charaData.leagueRank.ToString("d2");
		// ランキング順位
		rankingRankLabel.text = 
			charaData.rankingRank == 0 ? "-位" : charaData.rankingRank.ToString () + "位";
		// リーグポイント
		ptLabel.text = charaData.leaguePt.ToString ();
		// 総合力
		statusLabel.text = charaData.status.ToString ();
		// The ranking line above shows "-位" for a placing of 0 and "12位" for 12. The court-member
		// label is optional and follows the same positive-or-collapse rule as the convention one.
		if (courtMemberStatusLabel != null) 
		{
			if (charaData.courtMemberStatus > 0) 
			{
				courtMemberStatusLabel.text = "(" + charaData.courtMemberStatus.ToString() + ")";
				courtMemberStatusLabel.transform.localScale = Vector3.one;
			}
			else
			{
				courtMemberStatusLabel.text = string.Empty;
				courtMemberStatusLabel.transform.localScale = new Vector3(0f, 1f);
			}
		}
		// 勝敗数
		if (winLoseCntLabel != null) 
		{
			winLoseCntLabel.text = charaData.winCnt + "勝 " + charaData.loseCnt + "敗";
		}
		// The same own-user check as Update, so the effect shows right after data is set.
		if (charaIcon.userId == AppMgr.userData.userID) 
		{
			// 自分ならエフェクトをを見えるようにする
			setBGPickUP ();
		}
	}

	/// <summary>
	/// ピックアップ
	/// </summary>
	public void setBGPickUP ()
	{
		// Rows without the optional effect child just skip it.
		if (effectSprite != null) 
		{
			effectSprite.gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// 背景サイズ拡張
	/// </summary>
	public void setBGSizeRanking ()
	{
		// 左寄せにする
		bgSprite.pivot = UIWidget.Pivot.Left;
		// 大きいサイズにする
		bgSprite.width = LeagueDef.BG_SIZE_RANKING;
	}

	/// <summary>
	/// ロングタップイベントを設定するメソッド
	/// </summary>
	/// <param name="_param">Parameter.</param>
	public void setLongTapEvent (UnityEngine.Object _param)
	{
		// Replaces any earlier delegate; the long tap calls eventlongTapCharaList on the current
		// scene manager.
		longTapButton.onLongTap = new EventDelegate ((MonoBehaviour)AppMgr.getSceneBaseManager (), "eventlongTapCharaList");
		// The target method must declare at least one parameter, since parameters[0] receives the
		// object.
		EventDelegate.Parameter param = longTapButton.onLongTap.parameters [0];
		param.obj = _param;
	}
	#endregion
}
