/*
 * Runs the post-battle result screen, from the server response through a chain of button-driven
 * panels to leaving the battle scene. set takes the response JSON, updates the player's exp and
 * ticket counts, sorts the event list into rank-up, training, area and drop records, and fills the
 * static event-point data. It then plays the win or lose sound, builds the result prefab and
 * starts initCoroutine, which loads textures, draws the per-set scores and picks the MVPs. Each
 * later step is wired to the previous panel's button: intro tween, point detail, team result,
 * action result, league or championship panel, reward popups and then the rank-up, friend offer or
 * exit. setBattleMgr must run before set, because set uses battleMgr at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleResult : MonoBehaviour
{
	/// <summary>
	/// Owner of sound, team, log and scene services; assigned only through setBattleMgr.
	/// </summary>
	private BattleMgr battleMgr;

	/// <summary>
	/// Root of the instantiated ResultWindow prefab; every FindChild path in this class except the
	/// popup ones is relative to it.
	/// </summary>
	public GameObject resultWindow;
	public GameObject scoreWindow;
	private TrainingProgressComplete rewardWindow = null;		/** 報酬画面 */
	/// <summary>
	/// Recreated by each setRankUpWindow call and hidden again by callbackTrainingOpenBtn.
	/// </summary>
	private PlayerLvUPWindow playerLvUpWindow = null;
	/// <summary>
	/// The "SearchResult" child, found in initCoroutine and filled by setFriendWindow.
	/// </summary>
	private GameObject friendWindow;
	/// <summary>
	/// Popup built in webCallBackApply to show the server's reply to a friend request.
	/// </summary>
	private GameObject friendResultWindow = null;

	/// <summary>
	/// Per set, true when my points beat the enemy's in that set; written by setPointView.
	/// </summary>
	private Dictionary<BattleDef.SetType, bool> ismySetPointList	= new Dictionary<BattleDef.SetType, bool>();
	/// <summary>
	/// Decided once in set from the team set counts; it picks the background, sound, MVP step,
	/// point colour and reward path.
	/// </summary>
	private bool winEnable	= false;
	/// <summary>
	/// At most one character per set, filled in initCoroutine only on a win and handed to
	/// battleResultMember in openTeamResult.
	/// </summary>
	private Dictionary<BattleDef.SetType, CharaData> mvpCharaList	= new Dictionary<BattleDef.SetType, CharaData>();

	/** 補正かかってない */
	private bool isNormaed									 		= false;
	/** セットポイント */
	private GameObject setPointObjParent			 		= null;
	/// <summary>
	/// Parent nodes for the score sprites; updateSetPoint puts the new prefab instances under them.
	/// </summary>
	private GameObject setPointObjEnemyParent				= null;
	/// <summary>
	/// Set-count sprite objects that updateSetPoint destroys and replaces.
	/// </summary>
	private GameObject setPointObj							= null;
	private GameObject setPointObjEnemy						= null;

	/// <summary>
	/// Action panel found in initCoroutine; openActionResult fills it and callbackBtn hides it.
	/// </summary>
	public BattleResultAction battleResultAction				= null;
	private BattleResultMember battleResultMember				= null;
	private BattleResultLeague battleResultLeague				= null;
	private BattleResultConvention battleResultConvention		= null;

	/// <summary>
	/// Parts of the win or lose window that openTeamResult switches off together when the member
	/// panel opens.
	/// </summary>
	private List<GameObject> effectObjList = new List<GameObject>();

	/// <summary>
	/// Whole server response from set, later passed to the league panel and read again for rank_exp
	/// in setRankUpWindow.
	/// </summary>
	private Dictionary<string, object> webCallBackJsonData		= new Dictionary<string, object>();

	/// <summary>
	/// Background, player leader and enemy leader textures loaded in loadTexture and cleared by
	/// backSceneRelease.
	/// </summary>
	private UITexture bgTexture		= null;
	private UITexture playerTexture	= null;
	private UITexture enemyTexture	= null;
	/// <summary>
	/// Exp gained in this battle; stays 0 when the response has no rank_exp.
	/// </summary>
	private int getExp				= 0;
	/// <summary>
	/// Exp before this battle, taken from lvExpNow before set overwrites it.
	/// </summary>
	private int pastExp				= 0;

	/// <summary>
	/// Digit sprites for each set row, keyed FIRST to FIFTH and read by setPointView.
	/// </summary>
	private Dictionary<BattleDef.SetType, structSetPointView> setPointProdList = new Dictionary<BattleDef.SetType, structSetPointView>();

	/** ランクアップ */
	private System.Collections.IDictionary rankUpData		= null;

	/** エリアクリア */
	private System.Collections.IDictionary areaClearData	= null;

	/** トレーニングクリア */
	private System.Collections.IDictionary trainingClearData	= null;

	/** リーグ */
	private System.Collections.IDictionary leagueData			= null;

	/** EventTrainingPlay版 */
	private System.Collections.IDictionary eventTrainingData = null;

	/** ドロップ報酬 */
	private System.Collections.IDictionary itemDropData = null;

	/// <summary>
	/// The intro object ("BattleEndProd") that initCoroutine shows and startPointDetail hides.
	/// </summary>
	private GameObject firstPrpbObj			= null;
	/// <summary>
	/// Main window ("BattleEnd") shown by startPointDetail.
	/// </summary>
	private GameObject secondPrpbObj		= null;
	private GameObject LogWindowObj			= null;
	private UIButton firstBtn				= null;
	private UIButton secondBtn				= null;
	/// <summary>
	/// Next button of the action panel; openActionResult binds it according to the previous scene.
	/// </summary>
	private UIButton thredBtn				= null;
	private UIButton leagueBtn				= null;
	private UIButton conventionBtn			= null;
	private UIButton logClose				= null;
	private UIButton logOpenBtn				= null;

	/// <summary>
	/// Seconds left to wait for textures in loadTexture; counts down by frame time.
	/// </summary>
	private float assetLoadWaitTimer		= 0f;

	/// <summary>
	/// Event point-roll view; createEventTrainingResult waits until this field compares equal to
	/// null.
	/// </summary>
	private EventTrainingBattleResult eventTrainingResult = null;

	/// <summary>
	/// Long-tap handler on the friend icon background, bound in setFriendWindow.
	/// </summary>
	private UIButtonLongTap friendWindowIconLongTap	= null;

	/// <summary>
	/// Bit flags of the reward screens already shown; every member is a distinct power of two from
	/// 2 to 32 and None is 0, so any combination can be ORed into ViewOrder, e.g. LeagueResult |
	/// DropReward = 16 | 8 = 24.
	/// </summary>
	private enum ViewWindowOrder
	{
		None					= 0x00,
		AreaClearReward			= 0x01 << 1,
		BattleClearReward		= 0x01 << 2,
		DropReward				= 0x01 << 3,
		LeagueResult			= 0x01 << 4,
		ChampionResult			= 0x01 << 5,
	}

	/// <summary>
	/// Grows as reward screens are shown; setRewardWindow reads it to choose the next popup and the
	/// Next button's target.
	/// </summary>
	private ViewWindowOrder ViewOrder = ViewWindowOrder.None;

	/// <summary>
	/// Two digit sprites per side for one set row: 01 takes the tens digit and 02 the ones digit,
	/// as setPointView assigns them.
	/// </summary>
	private struct structSetPointView
	{
		public UISprite playerPoint01;
		public UISprite playerPoint02;
		public UISprite enemyPoint01;
		public UISprite enemyPoint02;
	}

	/// <summary>
	/// Must be called before set.
	/// </summary>
	public void setBattleMgr(BattleMgr mgr)
	{
		battleMgr = mgr;
	}

	/// <summary>
	/// Entry point after the battle's server call. It must run only once per instance: the five
	/// setPointProdList.Add calls would throw on duplicate keys if it ran again.
	/// </summary>
	public void set(Dictionary<string, object> jsonData)
	{
		webCallBackJsonData = jsonData;

		// Keeps the old exp in pastExp before overwriting, because the exp gauge in
		// openActionResult animates from pastExp by getExp.
		if (webCallBackJsonData.ContainsKey("rank_exp"))
		{
			pastExp = AppMgr.userData.lvExpNow;
			AppMgr.userData.lvExpNow = System.Convert.ToInt32(webCallBackJsonData["rank_exp"]);

			getExp = System.Convert.ToInt32(webCallBackJsonData["get_exp"]);
			// totalExp only accumulates the gain, while lvExpNow is replaced by the server's value
			// above.
			AppMgr.userData.totalExp += getExp;
		}


		// Kept for the event point roll and for the event branch of setRewardWindow.
		if (webCallBackJsonData.ContainsKey("event_data"))
		{
			eventTrainingData = (System.Collections.IDictionary)webCallBackJsonData["event_data"];
		}

		if (webCallBackJsonData.ContainsKey("event_list") && (webCallBackJsonData["event_list"] != null))
		{
			// Only the last entry of each event type is kept; later duplicates overwrite earlier
			// ones, and unknown types are ignored.
			foreach (System.Collections.IDictionary data in (System.Collections.IList)webCallBackJsonData["event_list"])
			{
				// The numeric type is cast straight to the enum, so a number with no matching case
				// is skipped by the switch.
				TrainingDef.TrainingEventType eventType = (TrainingDef.TrainingEventType)System.Convert.ToInt32(data["type"]);
				switch (eventType)
				{
					case TrainingDef.TrainingEventType.RANK_UP:
						rankUpData = data;
						break;

					case TrainingDef.TrainingEventType.PROGRESS_COMPLETE:
						trainingClearData = data;
						break;

					case TrainingDef.TrainingEventType.AREA_CLEAR:
						areaClearData = data;
						break;

					case TrainingDef.TrainingEventType.ITEM_DROP:
						itemDropData = data;
						break;
				}
			}
		}
		// Static result data is cleared and refilled here so EventTrainingBattleResult.Create
		// later reads this battle's points, not a previous battle's.
		if (jsonData.ContainsKey("event_data") == true)
		{
			EventTrainingBattleResult.resultRewardList.Clear();
			System.Collections.IDictionary list = (System.Collections.IDictionary)jsonData["event_data"];
			// Each field is read with Convert.ToInt32, so a missing key throws here rather than
			// leaving an old value.
			EventTrainingBattleResult.resultPoint.beforePoint					= System.Convert.ToInt32(list["was_point"]);
			EventTrainingBattleResult.resultPoint.getPoint						= System.Convert.ToInt32(list["get_point"]);
			EventTrainingBattleResult.resultPoint.totalPoint					= System.Convert.ToInt32(list["total_point"]);
			EventTrainingBattleResult.resultPoint.nextPoint						= System.Convert.ToInt32(list["next_point"]);
			EventTrainingBattleResult.resultPoint.powerPoint					= System.Convert.ToInt32(list["power_point"]);
			EventTrainingBattleResult.resultPoint.powerPointSpecialUP			= System.Convert.ToInt32(list["special_up_point"]);
			EventTrainingBattleResult.resultPoint.totalPointNow					= System.Convert.ToInt32(list["total_point_now"]);
			// Any non-zero flag counts as true.
			EventTrainingBattleResult.resultPoint.isGuerrillaNow				= System.Convert.ToInt32(list["guerrilla_flag"]) != 0 ? true : false;
			EventTrainingBattleResult.resultPoint.isGuerrillaPointUP			= System.Convert.ToInt32(list["guerrilla_point_flag"]) != 0 ? true : false;
			// Rewards are keyed 0, 1, 2 in server order so the result screen can walk them by
			// index.
			int cnt = 0;
			foreach (System.Collections.IDictionary data in (System.Collections.IList)list["point_list"])
			{
				// Each server entry is converted on its own before being stored under its
				// position.
				TrainingDef.EventTrainingResultData resultData = TrainingDef.EventTrainingResultData.getConvertJsonData(data);
				EventTrainingBattleResult.resultRewardList.Add(cnt, resultData);
				cnt++;
			}
		}

		// Updates the league ticket count only when the server sends it.
		if (webCallBackJsonData.ContainsKey("ticket_now"))
		{
			AppMgr.userData.leagueTicketNow = System.Convert.ToInt32(webCallBackJsonData["ticket_now"]);
		}

		// The battle BGM is stopped before the win or lose sound so the two do not overlap.
		battleMgr.objSound.StopBGM();

		// 事後設定キャラの攻撃ログ全行表示(キャラ表示非アクティブ時も行われる)
		StartCoroutine(LogList.allLogDisplay());

		// A tie in set counts counts as a loss.
		winEnable = ( BattleMgr.myTeam.mySetCount > BattleMgr.enemyTeam.mySetCount );
		// E.g. my 3 sets against 1 gives true; 2 against 2 gives false and the lose sound.
		if(true == winEnable)
		{
			battleMgr.objSound.PlaySE (SurfDef.SE.BATTLE_WIN);
		}
		else
		{
			battleMgr.objSound.PlaySE (SurfDef.SE.BATTLE_LOSE);
		}

		// The prefab goes under the battle NGUI root with zero offset and unit scale so it keeps
		// its authored layout.
		resultWindow = (GameObject)Instantiate(Resources.Load("Prefab/Battle/Dynamic/ResultWindow"));
		resultWindow.transform.parent		 = BattleMgr.battleObjNGUI.transform;
		resultWindow.transform.localPosition = Vector3.zero;
		resultWindow.transform.localScale	 = Vector3.one;

		firstPrpbObj				= resultWindow.transform.FindChild ("BattleEndProd").gameObject;
		secondPrpbObj				= resultWindow.transform.FindChild ("BattleEnd").gameObject;

		// エフェクト対象
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/CharaGray").gameObject);
		// These lookups use .gameObject directly, so a renamed path in the prefab makes set throw
		// here.
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/PlayerChara").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/EnemyChara").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/PlayerSetPoint").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/WinPlayerSetPoint").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Bar").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/EnemySetPoint").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Win/Win_01").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Win/Win_02").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Win/LightEffect").gameObject);
		effectObjList.Add (resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Win/LoopKira").gameObject);

		// Log window toggled by openBattleLog and closeBattleLog.
		LogWindowObj				= resultWindow.transform.FindChild ("LogWindow").gameObject;

		// One view per set, FIRST to FIFTH; setPointView indexes this map, so every set type it
		// may receive must be added here.
		structSetPointView _setPointProd;
		// A fresh struct per row is needed because the struct is copied into the map on each Add.
		_setPointProd					= new structSetPointView ();
		_setPointProd.playerPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FirstSet/Player/PlayerPoint_01").GetComponent<UISprite>();
		_setPointProd.playerPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FirstSet/Player/PlayerPoint_02").GetComponent<UISprite>();
		_setPointProd.enemyPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FirstSet/Enemy/EnemyPoint_01").GetComponent<UISprite>();
		_setPointProd.enemyPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FirstSet/Enemy/EnemyPoint_02").GetComponent<UISprite>();
		setPointProdList.Add (BattleDef.SetType.FIRST, _setPointProd);
		_setPointProd					= new structSetPointView ();
		_setPointProd.playerPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/SecondSet/Player/PlayerPoint_01").GetComponent<UISprite>();
		_setPointProd.playerPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/SecondSet/Player/PlayerPoint_02").GetComponent<UISprite>();
		_setPointProd.enemyPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/SecondSet/Enemy/EnemyPoint_01").GetComponent<UISprite>();
		_setPointProd.enemyPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/SecondSet/Enemy/EnemyPoint_02").GetComponent<UISprite>();
		setPointProdList.Add (BattleDef.SetType.SECOND, _setPointProd);
		_setPointProd					= new structSetPointView ();
		_setPointProd.playerPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/ThirdSet/Player/PlayerPoint_01").GetComponent<UISprite>();
		_setPointProd.playerPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/ThirdSet/Player/PlayerPoint_02").GetComponent<UISprite>();
		_setPointProd.enemyPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/ThirdSet/Enemy/EnemyPoint_01").GetComponent<UISprite>();
		_setPointProd.enemyPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/ThirdSet/Enemy/EnemyPoint_02").GetComponent<UISprite>();
		setPointProdList.Add (BattleDef.SetType.THIRD, _setPointProd);
		_setPointProd					= new structSetPointView ();
		_setPointProd.playerPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FourtSet/Player/PlayerPoint_01").GetComponent<UISprite>();
		_setPointProd.playerPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FourtSet/Player/PlayerPoint_02").GetComponent<UISprite>();
		_setPointProd.enemyPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FourtSet/Enemy/EnemyPoint_01").GetComponent<UISprite>();
		_setPointProd.enemyPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FourtSet/Enemy/EnemyPoint_02").GetComponent<UISprite>();
		setPointProdList.Add (BattleDef.SetType.FOURTH, _setPointProd);
		_setPointProd					= new structSetPointView ();
		_setPointProd.playerPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FifthSet/Player/PlayerPoint_01").GetComponent<UISprite>();
		_setPointProd.playerPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FifthSet/Player/PlayerPoint_02").GetComponent<UISprite>();
		_setPointProd.enemyPoint01		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FifthSet/Enemy/EnemyPoint_01").GetComponent<UISprite>();
		_setPointProd.enemyPoint02		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FifthSet/Enemy/EnemyPoint_02").GetComponent<UISprite>();
		setPointProdList.Add (BattleDef.SetType.FIFTH, _setPointProd);

		var sceneMgr = AppMgr.getSceneBaseManager();
		sceneMgr.ixheaderEdit(true);
		sceneMgr.ixfooterEdit(true);

		// The rest of the setup runs as a coroutine, so set returns before textures, names and set
		// rows are ready.
		StartCoroutine(initCoroutine());
	}

	/// <summary>
	/// Chooses the win or lose background, finds both leaders' stand images, loads the three
	/// textures in turn and then waits for them with a time limit.
	/// </summary>
	IEnumerator loadTexture()
	{
		// リザルト背景
		// アクティベートされていない子も取得可能.
		if (true == winEnable)
		{
			// Both backgrounds can be found even while their parent is inactive; initCoroutine
			// activates the chosen one afterwards.
			bgTexture = resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Win/BG").GetComponent<UITexture> ();
		}
		else
		{
			bgTexture = resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Lose/BG").GetComponent<UITexture> ();
		}

		playerTexture	= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/PlayerChara/chara/chara").GetComponent<UITexture> ();		
		enemyTexture	= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/EnemyChara/chara/chara").GetComponent<UITexture> ();		

		string bgAssetName = "";
		// The asset name only depends on win or loss.
		if(true == winEnable)
		{
			// 勝利
			bgAssetName = "06";
		}
		else
		{
			// 敗北
			bgAssetName = "07";
		}

		ASSET assetBG		= Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, bgAssetName);
		ASSET assetPlayer	= default(ASSET);
		ASSET assetEnemy	= default(ASSET);

		//----

		assetPlayer				= default(ASSET);
		/** プレイヤーステータス */
		var myTeam		= battleMgr.getTeam (BattleDef.TeamType.MY_TEAM);
		// The stand asset id is the leader's master id padded to three digits, e.g. 7 becomes
		// "007".
		int     assetID			= AppMgr.charaDataList[myTeam.leaderCharaID].masterCharaId;

		//--- 2014/12/02 更新時エラー対応.
		assetPlayer				= Utility.packageAssetData (AssetBundleDef.BundleNameType.CHARA_STAND, assetID.ToString ("d3") );
		//---

		//----

		assetEnemy				= default(ASSET);
		CharaData leaderDataEnemy	= new CharaData ();
		// If no member matches the leader id, the empty CharaData stays and its default
		// masterCharaId picks the stand image.
		foreach (Character chara in BattleMgr.enemyTeam.members.Values)
		{
			if (chara.charaData.userCharaId == BattleMgr.enemyTeam.leaderCharaID)
			{
				leaderDataEnemy	= chara.charaData;
				break;
			}
		}
		// Uses the same three-digit naming as the player's stand image.
		int assetIDEnemy			= leaderDataEnemy.masterCharaId;

		//--- 2014/12/02 更新時エラー対応.
		assetEnemy					= Utility.packageAssetData (AssetBundleDef.BundleNameType.CHARA_STAND, assetIDEnemy.ToString ("d3"));
		//---

		//----

		//ロードして展開.
		yield return Utility.texture2DSetUITexture(bgTexture, assetBG, false, true);
		// Each texture load is awaited before the next starts, so they load one after another.
		yield return Utility.texture2DSetUITexture(playerTexture, assetPlayer, true, true);
		yield return Utility.texture2DSetUITexture(enemyTexture, assetEnemy, true, true);

		// アセットロードを待つ.
		assetLoadWaitTimer = BattleDef.RESULT_ASSET_LOAD_WAIT_MAX;
		// Waits at most RESULT_ASSET_LOAD_WAIT_MAX seconds, then goes on even if some textures are
		// still missing, so the screen never hangs on a failed load.
		while (
			   (bgTexture.mainTexture == null)
			|| (playerTexture.mainTexture == null)
			|| (enemyTexture.mainTexture == null)
			)
		{
			// Per frame the elapsed time is subtracted; the loop ends as soon as all three
			// textures are set or the timer reaches zero.
			assetLoadWaitTimer -= Time.deltaTime;
			if(assetLoadWaitTimer <= 0f)
			{
				break;
			}
			yield return 0;
		}

		// One more frame before initCoroutine continues.
		yield return 0;
	}


	/// <summary>
	/// Runs after loadTexture finishes: it shows the win or lose art, fills both team labels, draws
	/// the played set rows, refreshes the set count, picks MVPs on a win, finds the sub-panels and
	/// buttons, then shows the intro and hides the loading circle.
	/// </summary>
	IEnumerator initCoroutine()
	{
		yield return StartCoroutine (loadTexture());

		//--- 勝利/敗北表示切り替え.
		if(true == winEnable)
		{ 
			//勝利.
			GameObject winObj		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Win").gameObject;
			winObj.SetActive (true);
		}
		else
		{ 
			//敗北.
			GameObject loseObj		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Lose").gameObject;
			loseObj.SetActive (true);
		}
		//---

		// VS表示部
		setPointObjParent			= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/PlayerSetPoint").gameObject;
		setPointObjEnemyParent		= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/EnemySetPoint").gameObject;
		setPointObj					= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/PlayerSetPoint/Point").gameObject;
		setPointObjEnemy			= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/EnemySetPoint/Point").gameObject;

		resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/PlayerChara/PlayerNameLabel")
			.GetComponent<UILabel> ().text = AppMgr.userData.userName;
		resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/PlayerChara/TeamNameLabel")
			.GetComponent<UILabel> ().text = AppMgr.userData.teamName;

		resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/EnemyChara/PlayerNameLabel")
			.GetComponent<UILabel> ().text = BattleMgr.enemyTeam.playerName;
		resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/EnemyChara/TeamNameLabel")
			.GetComponent<UILabel> ().text = BattleMgr.enemyTeam.teamName;

		//--- 一勝.
		setPointView (BattleDef.SetType.FIRST);
		//---
		//--- 二勝.
		if (BattleDef.SetType.FIRST == battleMgr.nowSetCount)
		{
			resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/SecondSet").gameObject.SetActive (false);
		}
		else
		{
			setPointView (BattleDef.SetType.SECOND);
		}
		//---
		//--- 三勝.
		if (3 <= (int)battleMgr.nowSetCount)
		{
			setPointView (BattleDef.SetType.THIRD);
		}
		else
		{
			resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/ThirdSet").gameObject.SetActive (false);
		}
		//---
		GameObject	setCountObj					= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount").gameObject;
		//--- 四勝.
		if (4 <= (int)battleMgr.nowSetCount)
		{
			setPointView (BattleDef.SetType.FOURTH);
			// The set count block is moved to fit four or five rows; the fifth-set branch runs
			// after and overrides this position.
			setCountObj.transform.localPosition		= new Vector3 (0f, -23f, 0f);
		}
		else
		{
			resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FourtSet").gameObject.SetActive (false);
		}
		//---
		//--- 五勝.
		if (5 <= (int)battleMgr.nowSetCount)
		{
			setPointView (BattleDef.SetType.FIFTH);
			// With five sets the block ends at y 55, with four at y -23; with three or fewer it
			// keeps its prefab position.
			setCountObj.transform.localPosition		= new Vector3 (0f, 55f, 0f);
		}
		else
		{
			resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/SetCount/FifthSet").gameObject.SetActive (false);
		}
		//---

		updateSetPoint ();

		// Found now and filled only when callbackTrainingOpenBtn decides to offer a friend
		// request.
		friendWindow				= resultWindow.transform.FindChild ("SearchResult").gameObject;

		//--- 2014/03/03.
		//ベストダメージ計算.
		if (false == winEnable)
		{
		}
		else
		{
			// MVPs are picked only on a win, one per set, in set order.
			for (BattleDef.SetType setCnt = BattleDef.SetType.FIRST; setCnt <= BattleDef.SetType.FIFTH; ++setCnt)
			{
				// Sets without an action count get no MVP.
				if (false == battleMgr.actionCount.ContainsKey (setCnt))
				{
					//参照失敗.
					continue;
				}

				// Reset per set; since the test is strictly greater, a character whose
				// contribution is zero or less is never picked.
				float  nowMaxContrib = 0.0f;
				foreach (Character chara in battleMgr.getTeam (BattleDef.TeamType.MY_TEAM).members.Values)
				{
					float contrib = chara.getContribution (
						  battleMgr.actionCount[setCnt]
						, setCnt
					);

					// A character already MVP of an earlier set is skipped, so each set gets a
					// different player; a set stays without an entry if no unused player has
					// contribution above zero.
					if (nowMaxContrib < contrib)
					{
						// Example: set one gives A 5 and B 3, so A is picked; set two gives A 9
						// and B 4, so A is skipped and B wins with 4.
						bool isNewMVP = true;
						foreach (CharaData charaData in mvpCharaList.Values)
						{
							if (charaData.userCharaId == chara.charaData.userCharaId)
							{
								isNewMVP = false;
								break;
							}
						}

						if (false == isNewMVP)
						{
							continue;
						}
						nowMaxContrib = contrib;

						// The key is created first so the assignment below always has an entry to
						// replace.
						if (false == mvpCharaList.ContainsKey (setCnt))
						{
							mvpCharaList.Add (setCnt, new CharaData ());
						}

						mvpCharaList[setCnt] = chara.charaData;
					}
				}
			}
		}
		//---

		battleResultAction = resultWindow.transform.FindChild ("TeamActionResult").GetComponent<BattleResultAction> ();
		battleResultMember = resultWindow.transform.FindChild ("ActionResult").GetComponent<BattleResultMember> ();
		battleResultLeague = resultWindow.transform.FindChild ("LeagueActionResult").GetComponent<BattleResultLeague> ();
		battleResultConvention = resultWindow.transform.FindChild ("ConventionResult").GetComponent<BattleResultConvention> ();
		
		// firstBtn opens the team result, secondBtn the action result, thredBtn the league,
		// championship or reward step, and the league and convention buttons both lead to
		// callbackBtn.
		firstBtn					= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/Next").GetComponent<UIButton> ();
		secondBtn					= battleResultMember.transform.FindChild ("Next").GetComponent<UIButton> ();
		thredBtn					= battleResultAction.transform.FindChild ("BtnNext").GetComponent<UIButton> ();
		leagueBtn					= battleResultLeague.transform.FindChild("TopObject/BtnLeague").GetComponent<UIButton> ();
		conventionBtn					= battleResultConvention.transform.FindChild("TopObject/BtnLeague").GetComponent<UIButton> ();
		logClose					= resultWindow.transform.FindChild("LogWindow/LogCloseBtn").GetComponent<UIButton>();
		logOpenBtn					= battleResultAction.transform.FindChild("BtnLog").GetComponent<UIButton>();
		// The point detail step starts when the intro label tween ends, not on a timer.
		EventDelegate.Add (resultWindow.transform.FindChild("BattleEndProd/Label").GetComponent<TweenPosition>().onFinished,startPointDetail);

		// Showing the intro lets its label tween run; when that tween ends, startPointDetail is
		// called through the delegate added above.
		firstPrpbObj.SetActive (true);

		// The loading circle stays up until the whole screen has been built.
		battleMgr.hideCircleLoading();

		yield return 0;
	}

	/** 勝ったセットのみセットポイント表示 */
	private void setPointView(BattleDef.SetType _type)
	{
		// The enemy list is read with the same key, so both point lists must hold the set.
		if(true == battleMgr.battleLogInfo.myPointList.ContainsKey (_type))
		{
			// Splits a score into digit sprites, e.g. 25 gives high 2 and low 5; scores of 100 or
			// more would give a two-digit high part.
			int	lowPointNum		= battleMgr.battleLogInfo.myPointList [_type] % 10;
			int highPointNum	= battleMgr.battleLogInfo.myPointList [_type] / 10;
			int lowPointNumEnemy		= battleMgr.battleLogInfo.enemyPointList [_type] % 10;
			int highPointNumEnemy	= battleMgr.battleLogInfo.enemyPointList [_type] / 10;

			//--- 勝敗によって色設定変更.
			string combineNameWhite	= BattleDef.RESULT_POINT_WHITE;
			string combineNameGold	= BattleDef.RESULT_POINT_GOLD;

			// Set true only when my points beat the enemy's in that set; ties count as not won.
			ismySetPointList[_type] = false;

			if(battleMgr.battleLogInfo.myPointList[_type] > battleMgr.battleLogInfo.enemyPointList[_type])
			{
				//--- 勝ち数比較は別メソッド内で行われてるので、ここではセット単位.
				combineNameWhite = BattleDef.RESULT_POINT_GOLD;
				combineNameGold = BattleDef.RESULT_POINT_WHITE;

				ismySetPointList[_type] = true;
			}
			//---

			setPointProdList[_type].playerPoint02.spriteName	= combineNameWhite + lowPointNum;
			setPointProdList[_type].playerPoint01.spriteName	= combineNameWhite + highPointNum;
			setPointProdList[_type].enemyPoint02.spriteName		= combineNameGold + lowPointNumEnemy;
			setPointProdList[_type].enemyPoint01.spriteName		= combineNameGold + highPointNumEnemy;
		}
	}

	/** セットポイント表示更新 */
	private void updateSetPoint()
	{
		string preLabel		= "Prefab/Battle/"+BattleDef.RESULT_SET_POINT_NORMAL;
		string imgPath		= BattleDef.RESULT_POINT_WHITE;
		string imgPathEnemy		= BattleDef.RESULT_POINT_WHITE;

		if(BattleMgr.myTeam.mySetCount > BattleMgr.enemyTeam.mySetCount)
		{
			imgPath = BattleDef.RESULT_POINT_GOLD;
		}
		else
		{
			imgPathEnemy = BattleDef.RESULT_POINT_GOLD;

		}

		// The prefab child is destroyed and re-instantiated each time, so sprites are set on a
		// fresh object.
		Destroy (setPointObj);
		//--- 2014/12/02 更新時エラー対応.
		setPointObj			= (GameObject)Instantiate (Resources.Load <GameObject>(preLabel));
		//---
		setPointObj.transform.parent		 = setPointObjParent.transform;
		setPointObj.transform.localPosition	 = Vector3.zero;
		setPointObj.transform.localScale	 = Vector3.one;

		// The number of sets won is appended to the prefix, e.g. 3 sets gives prefix + "3"; both
		// sprites of the pair get the same name.
		imgPath			+= BattleMgr.myTeam.mySetCount.ToString ();
		setPointObj.transform.FindChild ("SetPoint_01").GetComponent<ABSprite>().spriteName		= imgPath;
		setPointObj.transform.FindChild ("SetPoint_02").GetComponent<ABSprite>().spriteName		= imgPath;

		// The enemy side is rebuilt in the same way under its own parent.
		Destroy (setPointObjEnemy);
		//--- 2014/12/02 更新時エラー対応.
		setPointObjEnemy			= (GameObject)Instantiate (Resources.Load <GameObject>(preLabel));
		//---
		setPointObjEnemy.transform.parent		 = setPointObjEnemyParent.transform;
		setPointObjEnemy.transform.localPosition = Vector3.zero;
		setPointObjEnemy.transform.localScale	 = Vector3.one;
		imgPathEnemy			+= BattleMgr.enemyTeam.mySetCount.ToString ();
		setPointObjEnemy.transform.FindChild ("SetPoint_01").GetComponent<ABSprite>().spriteName		= imgPathEnemy;
		setPointObjEnemy.transform.FindChild ("SetPoint_02").GetComponent<ABSprite>().spriteName		= imgPathEnemy;

	}

	/** ポイント詳細表示処理へ */
	public void startPointDetail()
	{
		firstPrpbObj.SetActive (false);
		//--- 2014/03/22 勝ったセット数ではなく、セットポイント取得セット数になるように仕様変更.
		ABSprite	winSetPoint					= resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/WinPlayerSetPoint/Point").GetComponent<ABSprite> ();
		// Counts sets with more points than the enemy, from the point lists, instead of the team
		// set counts.
		int		getSetPointCnt				= 0;
		// Example: set points 25-20, 18-25 and 25-23 give a count of 2.
		for(BattleDef.SetType setCnt = BattleDef.SetType.FIRST; setCnt <= BattleDef.SetType.FIFTH; ++setCnt)
		{
			if (true == battleMgr.battleLogInfo.myPointList.ContainsKey (setCnt))
			{
				if(battleMgr.battleLogInfo.myPointList[setCnt] > battleMgr.battleLogInfo.enemyPointList[setCnt])
				{
					++getSetPointCnt;
				}
			}
		}

		//--- 2014/09/02 敗北時セット数非表示対応.
		string imgPath			= string.Empty;
		// Gold on a win, white on a loss; on a loss the number is hidden just below anyway.
		if (true == winEnable)
		{
			imgPath			= BattleDef.RESULT_POINT_GOLD;
		}
		else
		{
			imgPath			= BattleDef.RESULT_POINT_WHITE;
		}
		winSetPoint.spriteName	= imgPath + getSetPointCnt.ToString ();
		//---
		//---

		if (false == winEnable)
		{
			resultWindow.transform.FindChild ("BattleEnd/BattleEnd/Window/WinPlayerSetPoint").gameObject.SetActive (false);
		}

		secondPrpbObj.SetActive (true);

		// The team result opens only after this button is bound and shown.
		EventDelegate.Add (firstBtn.onClick, openTeamResult);
		firstBtn.gameObject.SetActive (true);
	}

	/** 戻るボタン */
	public void callbackBtn()
	{
		battleResultAction.gameObject.SetActive (false);

		// The log close button is hidden unless the league panel is still active.
		if(false == battleResultLeague.gameObject.activeSelf)
		{
			logClose.gameObject.SetActive(false);
		}

		//リザルト画面後初回のみリワード画面表示.
		//--- 2014/02/05 リワード時のメモリ抑制対応のため修正.
		if (winEnable == true)
		{
			// The reward sequence runs for area or event battles, and for league or championship
			// battles only if an item dropped; otherwise it goes straight to rank-up, friend or
			// leaving.
			if (   (AppMgr.battleData.nowAreaID != 0)
				|| (AppMgr.battleData.nowEventID != 0)
				|| (
					   (   (AppMgr.preScene == SurfDef.Scene.SCENE_LEAGUE)
						|| (AppMgr.preScene == SurfDef.Scene.SCENE_CONVENTION))
					&& (itemDropData != null)
				   )
				)
			{
				StartCoroutine(createEventTrainingResult());
			}
			else
			{
				callbackTrainingOpenBtn();
			}
		}
		else
		{
			callbackTrainingOpenBtn();
		}
	}

	/// <summary>
	/// If the response carried event_data, the event point roll is created and the coroutine waits
	/// frame by frame until it is gone; in every case the reward popups then start with
	/// setRewardWindow.
	/// </summary>
	private IEnumerator createEventTrainingResult()
	{
		if (eventTrainingData != null)
		{
			eventTrainingResult = EventTrainingBattleResult.Create(battleMgr.objNGUIRoot.transform, Vector3.zero, AppMgr.nowSelectedEventId, SurfDef.Scene.SCENE_BATTLE, true, EventData.EventType.TRAINIG);
			eventTrainingResult.StartPointRoll();
			while (eventTrainingResult != null) yield return 0;
		}
		// Reached with or without event data, so league and championship drops also get their
		// popup.
		setRewardWindow();
		yield return 0;
	}

	/** アクション詳細 */
	public void openActionResult()
	{
		secondBtn.gameObject.SetActive (false);
		battleResultMember.gameObject.SetActive (false);

		battleResultAction.gameObject.SetActive (true);

		//--- 2014/12/05 リーグ戦終了時対応.
		switch (AppMgr.preScene)
		{
		case SurfDef.Scene.SCENE_LEAGUE:
			{
				EventDelegate.Add (thredBtn.onClick, openLeagueWindow);
			}
			break;
		case SurfDef.Scene.SCENE_CONVENTION:
			{
				EventDelegate.Add (thredBtn.onClick, openConventionWindow);
			}
			break;
		default:
			{
				EventDelegate.Add (thredBtn.onClick, callbackBtn);
			}
			break;
		}
		//---

		// 行動回数のリザルトへログを表示するボタンを追加
		EventDelegate.Add (logOpenBtn.onClick,openBattleLog);

		battleResultAction.setTeamActionResult (battleMgr.actionPercentList);

		// 経験値ゲージ用
		int[] rankExp = {getExp, AppMgr.battleData.cheerPlayerData.gashaPoint, pastExp };
		// Number of ranks gained, e.g. was_lv 12 and new_lv 14 give 2; it stays 0 without rank-up
		// data.
		int newLv = 0;
		int maxExp = AppMgr.userData.lvExpMax;	// ランクアップ前の必要経験値
		if (null != rankUpData)
		{
			// NEWランク - ランク = ランクアップ発生の目安?
			newLv = System.Convert.ToInt32 (rankUpData["new_lv"]) - System.Convert.ToInt32 (rankUpData["was_lv"]);
			// ランク変動発生時は新ランクの必要経験値を格納
			if (rankUpData.Contains("new_max_exp")) maxExp = System.Convert.ToInt32(rankUpData["new_max_exp"]);
		}
		
		// maxExp is the old requirement unless the rank-up data sends new_max_exp.
		battleResultAction.setRewardValue (rankExp, newLv, maxExp);
	}

	// 行動回数のリザルトへログを表示するボタンを追加
	public void openBattleLog()
	{
		// Shows the log window, binds its close button and switches LogList into its log view.
		LogWindowObj.SetActive (true);
		EventDelegate.Add(logClose.onClick, closeBattleLog);
		LogList.changeLogView ( true );
	}
	private void closeBattleLog()
	{
		LogWindowObj.SetActive (false);
		// Also hides the log view shown by openBattleLog; EventDelegate.Add runs on each open, and
		// a handler already listed is not added twice.
		LogList.changeLogView ( false );
	}

	/** チーム結果 */
	public void openTeamResult()
	{
		foreach(GameObject effectObj in effectObjList)
		{
			effectObj.SetActive (false);
		}

		firstBtn.gameObject.SetActive (false);
		battleResultMember.gameObject.SetActive (true);

		EventDelegate.Add(secondBtn.onClick, openActionResult);
		battleResultMember.setMemberListData(battleMgr.actionPercentList,battleMgr.getTeam (BattleDef.TeamType.MY_TEAM).members,	mvpCharaList);
	}

	/** リーグarema詳細　勝敗のみ報酬画面に表示 */
	public void openLeagueWindow()
	{	
		battleResultLeague.gameObject.SetActive(true);

		battleResultLeague.setData(battleMgr.actionPercentList,webCallBackJsonData,winEnable,BattleMgr.myTeam.mySetCount,BattleMgr.enemyTeam.mySetCount);
		
		// Marks the league screen as shown so setRewardWindow skips the normal clear reward and
		// moves to a drop reward.
		ViewOrder |= ViewWindowOrder.LeagueResult;
		// The league button joins the common path through callbackBtn.
		EventDelegate.Add(leagueBtn.onClick, callbackBtn);
	}

	/// <summary>
	/// Like the league panel but records ChampionResult, so setRewardWindow again skips the normal
	/// clear reward.
	/// </summary>
	public void openConventionWindow()
	{
		battleResultConvention.gameObject.SetActive(true);
		
		battleResultConvention.setData(battleMgr.actionPercentList, webCallBackJsonData);
		
		ViewOrder |= ViewWindowOrder.ChampionResult;
		EventDelegate.Add(conventionBtn.onClick, callbackBtn);
	}

	/// <summary>
	/// Final step after the rewards: it hides the reward and rank-up windows, then shows a pending
	/// rank-up, else a friend offer, else leaves the battle. Example: support player id 55, not yet
	/// a friend, with 29 of 30 friends gives the friend offer; with 30 of 30 it leaves.
	/// </summary>
	public void callbackTrainingOpenBtn()
	{
		if(rewardWindow != null)
		{
			rewardWindow.gameObject.SetActive (false);
		}
		if(playerLvUpWindow != null)
		{
			playerLvUpWindow.gameObject.SetActive (false);
		}
		//ランクアップがある場合表示.
		if (rankUpData != null)
		{
			setRankUpWindow();
			
		}
		//既にサポートメンバーがいる可能性がある場合
		else if ((AppMgr.battleData.cheerPlayerData.id != 0) && (AppMgr.battleData.cheerPlayerData.friendEnable == false) && (AppMgr.userData.nowFriend < AppMgr.userData.maxFriend))
		{
			setFriendWindow();
		}
		else
		{
			// Textures are released before the scene change.
			backSceneRelease();
			battleMgr.backScene(false);
		}
	}

	

	/** フレンド申請画面の戻るボタンコールバック */
	public void callbackFriendBtn()
	{
		friendWindow.gameObject.SetActive (false);
		backSceneRelease();
		battleMgr.backScene(false);
	}

	/** フレンドリスト->検索->申請ボタン */
	public void callbackFriendAppBtn()
	{
		friendWindow.gameObject.SetActive(false);

		//--- 2014/06/30.
		WWWForm appIF = new WWWForm ();
		appIF.AddField ("friend_id",  AppMgr.battleData.cheerPlayerData.id);
		battleMgr.webClient.callWebApi ( 
			  AppMgr.GetWebServerApiAddr () + "friend/search/approach"
			, webCallBackApply
			, appIF
		);
		//---
	}

	/// <summary>
	/// Expects a JSON object with a result_message string and shows it in a one-button popup whose
	/// OK button leaves the battle.
	/// </summary>
	public void webCallBackApply(string text)
	{
		Dictionary<string,object> data = (MiniJSON.Json.Deserialize (text) as Dictionary <string,object>);
		friendResultWindow								= Instantiate (Resources.Load("Prefab/Common/PopUpWindow")) as GameObject;
		friendResultWindow.transform.parent				= resultWindow.transform;
		friendResultWindow.transform.localScale			= Vector3.one;
		friendResultWindow.transform.FindChild	("Window/OKBtn").gameObject.transform.localPosition = new Vector3(0.0f,-184.7f,0.0f);
		friendResultWindow.transform.FindChild	("Window/OKBtn").gameObject.AddComponent<BackButton>();
		// The popup keeps only its OK button.
		friendResultWindow.transform.FindChild	("Window/CancelBtn").gameObject.SetActive(false);
		friendResultWindow.transform.FindChild	("Window/ExplanatoryLabel").GetComponent<UILabel>().text	= (string)data["result_message"];
		friendResultWindow.transform.FindChild	("Window/TitleLabel").GetComponent<UILabel>().text			= "確認";
		EventDelegate.Add(friendResultWindow.transform.FindChild("Window/OKBtn").GetComponent<UIButton>().onClick, callbackFriendAppResultBtn);
	}

	/** フレンド戻るボタンコールバック*/
	public void callbackFriendAppResultBtn()
	{
		backSceneRelease();	
		battleMgr.backScene(false);
	}

	/** 戦闘報酬画面作成 */
	public void setRewardWindow()
	{
		// Only one reward popup exists at a time; the previous one is destroyed first.
		if(rewardWindow != null)
		{
			Destroy (rewardWindow.gameObject);
		}

		rewardWindow = Instantiate (Resources.Load<TrainingProgressComplete>("Prefab/Training/AchievementWindow")) as TrainingProgressComplete;
		rewardWindow.transform.parent			= (resultWindow.transform.FindChild("Achieve")).gameObject.transform;
		rewardWindow.transform.localPosition	= Vector3.zero;
		rewardWindow.transform.localScale		= Vector3.one;
		rewardWindow.gameObject.SetActive(true);
		
		UIButton nextBtn = rewardWindow.transform.FindChild("Window/ProgressComplete/Window/NextTrainingBtn").GetComponent<UIButton>();
		// The league and championship panels are hidden so the popup is not shown over them.
		resultWindow.transform.FindChild ("LeagueActionResult").gameObject.SetActive (false);
		resultWindow.transform.FindChild ("ConventionResult").gameObject.SetActive (false);

		//報酬設定.
		TrainingData nowAreaData		= null;
		TrainingData.TrainingMenuInfo	nowTrainingData = new TrainingData.TrainingMenuInfo();
		bool clearType					= false;
		string nextAreaName				= null;
		int	rewardItemID				= 0;
		int	rewardValue					= 0;
		MemoryData memoryData = new MemoryData ();
		string	rewardItemName			= string.Empty;
		TrainingDef.RewardType rewardType	= TrainingDef.RewardType.ITEM;
		bool progressComplete			= false;
		TrainingDef.AchievementType achievementType = TrainingDef.AchievementType.NORMA_CLEAR;


		// ViewOrder makes this method a small state machine: each call shows the next pending
		// reward, and the Next button re-enters setRewardWindow until the last one, then goes to
		// callbackTrainingOpenBtn.
		if ((eventTrainingData != null) && (AlreadyView(ViewWindowOrder.BattleClearReward) != true))
		{ 
			//--- EventTrainingから来た.
			ViewOrder |= ViewWindowOrder.BattleClearReward;

			// The event reward is taken wholly from the server's event_data.
			rewardItemID			= System.Convert.ToInt32(eventTrainingData["reward_item_id"]);
			rewardType				= (TrainingDef.RewardType)System.Convert.ToInt32(eventTrainingData["reward_type"]);
			rewardValue				= System.Convert.ToInt32(eventTrainingData["reward_value"]);
			rewardItemName			= (string)eventTrainingData["reward_name"];

			if (eventTrainingData["memory_reward_data"] != null)
			{
				System.Collections.IDictionary memoryRewardData = (System.Collections.IDictionary) eventTrainingData["memory_reward_data"];
				memoryData.setRewardJsonData (memoryRewardData);
			}

			achievementType = TrainingDef.AchievementType.EVENT_CLEAR;

			//ローカル処理.
			AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].totalPoint = EventTrainingBattleResult.resultPoint.totalPoint;
			AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].nextPoint = EventTrainingBattleResult.resultPoint.nextPoint;

			// The entry is read into a local, marked clear and stored back into the list.
			EventTrainingData.EventTrainingMenuInfo nowEvent = AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList[AppMgr.battleData.nowEventID];
			nowEvent.trainingData.isClear =  true;
			AppMgr.eventTrainingDataList[AppMgr.nowSelectedEventId].eventTrainingList[AppMgr.battleData.nowEventID] = nowEvent;
			//---
		}
		else if ((eventTrainingData == null) && (AlreadyView (ViewWindowOrder.BattleClearReward) != true)
			&&  (AlreadyView(ViewWindowOrder.LeagueResult) != true) && (AlreadyView(ViewWindowOrder.ChampionResult) != true))
		{ 
			//--- TrainingListから来た.
			ViewOrder |= ViewWindowOrder.BattleClearReward;

			//現在の訓練場の情報を取得.
			if (AppMgr.trainingDataList.TryGetValue (AppMgr.battleData.nowAreaID, out nowAreaData) != true)
			{
				//参照に失敗.
				return;
			} 
			TrainingData nextAreaData	= null;
			// A null nextAreaData means there is no following area, so no advance happens below.
			AppMgr.trainingDataList.TryGetValue (AppMgr.battleData.nowAreaID + 1, out nextAreaData);

			//現在のトレーニング情報を取得.
			foreach(TrainingData.TrainingMenuInfo training in nowAreaData.trainingList.Values)
			{
				// Falls back to the first training in the list when none matches the current
				// trainingID, so reward fields are never left from the empty default.
				if (nowTrainingData.trainingID == 0)
				{
					nowTrainingData = training;
				}

				// An exact match of the battle's trainingID replaces the fallback.
				if (training.trainingID == AppMgr.battleData.trainingData.trainingID)
				{
					nowTrainingData = training;
				}
			}

			rewardItemID			= nowTrainingData.rewardItemID;
			rewardType				= nowTrainingData.rewardType;
			rewardValue				= nowTrainingData.rewardValue;
			rewardItemName			= nowTrainingData.rewardName;
			memoryData				= nowTrainingData.rewardMemoryData;

			// The server's reward id overrides the local master data while type, value and name
			// still come from local data.
			if (trainingClearData != null)
			{
				rewardItemID			= System.Convert.ToInt32(trainingClearData["reward_id"]);
			}
						
			//本体へ報酬エリアであるフラグを送る.
			progressComplete = true;
			
			// Progress counts only the first clear of a training, e.g. progressNow 4 of
			// progressMax 5 becomes 5 and the area counts as cleared.
			if (nowTrainingData.isClear != true)
			{
				//トレーニングクリア + エリアクリア判定.
				nowAreaData.progressNow += 1;
				nowTrainingData.isClear = true;
				nowTrainingData.progressNow = nowTrainingData.progressMax;
				
				//現在のエリアデータを代入.
				nowAreaData.trainingList[AppMgr.userData.trainingIDNow] = nowTrainingData;
								
				//エリアがクリアしていたら.
				if (nowAreaData.progressNow == nowAreaData.progressMax)
				{
					// The area clear swaps the BattleClearReward bit for AreaClearReward, so the
					// next call runs this branch again and shows the training's own reward.
					ViewOrder &= ~ViewWindowOrder.BattleClearReward;
					ViewOrder |= ViewWindowOrder.AreaClearReward;

					achievementType = TrainingDef.AchievementType.AREA_CLEAR;
								
					//エリアクリアのフラグを立てる.
					nowAreaData.isClear						= true;
					//現在のTrainingデータに代入.
					AppMgr.trainingDataList[AppMgr.battleData.nowAreaID]		= nowAreaData;
					// On an area clear the area's own reward replaces the training reward for this
					// popup.
					rewardItemID		= nowAreaData.rewardItemID;
					rewardType			= nowAreaData.rewardType;
					rewardValue			= nowAreaData.rewardValue;
					rewardItemName		= nowAreaData.rewardName;
					memoryData			= nowAreaData.rewardMemoryData;
					
					if (areaClearData != null)
					{
						rewardItemID			= System.Convert.ToInt32(areaClearData["reward_id"]);
					}
										
					//次がある.
					if (nextAreaData != null)
					{
						//次のエリアへ進行を行う.
						AppMgr.userData.trainingIDNow += 1;
						clearType = true;
						nextAreaName = nextAreaData.areaName;
					}
				}
			}
		}
		//--- 2014/09/02 ドロップ報酬対応.
		//2014/09/03修正.
		else if (itemDropData != null)
		{
			// A drop reward is shown only after the clear, league or championship screen has been
			// recorded, so it always comes second in the sequence.
			if ((AlreadyView (ViewWindowOrder.BattleClearReward) == true)
			||  (AlreadyView (ViewWindowOrder.LeagueResult) == true) || (AlreadyView(ViewWindowOrder.ChampionResult) == true))
			{
				ViewOrder |= ViewWindowOrder.DropReward;
				rewardItemID			= System.Convert.ToInt32(itemDropData["reward_id"]);
				rewardValue				= System.Convert.ToInt32(itemDropData["reward_num"]);
				rewardType				= TrainingDef.RewardType.ITEM;
				achievementType = TrainingDef.AchievementType.EVENT_CLEAR;
				rewardItemName			= itemDropData["item_name"].ToString(); 
				// A null memoryData tells setInfo there is no memory reward for a drop; the other
				// branches pass an instance.
				memoryData				= null;

				// rewardWindow here is the instance just created at the top of this method, so the
				// title applies to the current popup.
				rewardWindow.SetPopUpNameText ("報酬を獲得しました");
			}
		}
		//---

		//ドロップが無いとき、あるはずだったが終わってる場合　
		//ドロップがあるとき、あるはずだった且つ終わっている場合
		if (((itemDropData == null) && (AlreadyView (ViewWindowOrder.BattleClearReward) == true))
		    || ((itemDropData != null) && (AlreadyView (ViewWindowOrder.DropReward) == true)))
		{
			EventDelegate.Add (nextBtn.onClick, callbackTrainingOpenBtn);
		}else
		{
			EventDelegate.Add (nextBtn.onClick, setRewardWindow);
		}
		//---

		rewardWindow.setInfo(
			  rewardItemID
			, rewardValue
			, achievementType
			, nextAreaName
			, clearType
			, progressComplete
			, rewardType
			, rewardItemName
			, memoryData
		);
	}

	/** ランクアップ *************************************/
	public void setRankUpWindow()
	{
		if(playerLvUpWindow != null)
		{
			Destroy (playerLvUpWindow.gameObject);
		}
		playerLvUpWindow = Instantiate (Resources.Load<PlayerLvUPWindow>("Prefab/Training/RankUpWindow")) as PlayerLvUPWindow;
		playerLvUpWindow.transform.parent			= (resultWindow.transform.FindChild("Achieve")).gameObject.transform;
		playerLvUpWindow.transform.localPosition	= Vector3.zero;
		playerLvUpWindow.transform.localScale		= Vector3.one;
		playerLvUpWindow.gameObject.SetActive(true);

		// 背景画像適用.
		ASSET asset		= Utility.packageAssetData(AssetBundleDef.BundleNameType.BG,10.ToString ("d2"));
		// The background loads in a coroutine, so the window may open before its texture is set.
		StartCoroutine(Utility.texture2DSetUITexture(playerLvUpWindow.bgTexture, asset, false, false));

		//JSON保存.
		int befLv		= System.Convert.ToInt32 (rankUpData["was_lv"]);
		int nowLv		= System.Convert.ToInt32 (rankUpData["new_lv"]);
		int befApMax		= System.Convert.ToInt32 (rankUpData["was_ap"]);
		int nowApMax		= System.Convert.ToInt32 (rankUpData["new_ap"]);
		int nowMaxApMax		= System.Convert.ToInt32 (rankUpData["new_max_ap"]);
		int befSuportNum	= System.Convert.ToInt32 (rankUpData["was_support_now"]);
		int nowSuportNum	= System.Convert.ToInt32 (rankUpData["new_support_now"]);
		// The friend counts are only passed to the window; userData friend limits are not changed
		// here.
		int befFriend	= System.Convert.ToInt32 (rankUpData["was_friend"]);
		int newFriend		= System.Convert.ToInt32 (rankUpData["new_friend"]);

		//--- プレイヤーデータ更新.
		AppMgr.userData.apNow			= nowApMax;
		AppMgr.userData.apMax			= nowMaxApMax;
		AppMgr.userData.rank			= nowLv;
		// The server-sent exp and the new max are stored together so the gauge and rank stay in
		// step.
		AppMgr.userData.lvExpNow		= System.Convert.ToInt32(webCallBackJsonData["rank_exp"]);
		AppMgr.userData.lvExpMax		= System.Convert.ToInt32(rankUpData["new_max_exp"]);
		AppMgr.userData.supportUnLockCount	= nowSuportNum;
		//---


		playerLvUpWindow.setInfo(befLv, nowLv, befApMax, nowApMax, befSuportNum, nowSuportNum,befFriend,newFriend);
		playerLvUpWindow.openWindow();

		// Cleared so the next call of callbackTrainingOpenBtn goes to the friend window or leaves,
		// instead of showing the rank-up again.
		rankUpData = null;
	}

	/** フレンド ****************************************/
	public void setFriendWindow()
	{
		friendWindow.transform.FindChild ("Window/FriendIcon/NameLabel").GetComponent<UILabel>().text		= AppMgr.battleData.cheerPlayerData.name;
		// The icon sprite name is the master id padded to three digits, e.g. 7 becomes "007".
		friendWindow.transform.FindChild ("Window/FriendIcon/CharacterIcon").GetComponent<UISprite>().spriteName	= string.Format("{0:000}", AppMgr.battleData.cheerPlayerData.charaData.masterCharaId);
		friendWindow.transform.FindChild ("Window/FriendIcon/RankLabel").GetComponent<UILabel>().text			= "[FFF100]ランク[-]    "	+ AppMgr.battleData.cheerPlayerData.rank.ToString();
		friendWindow.transform.FindChild ("Window/FriendIcon/LoginLabel").GetComponent<UILabel>().text			= "[FFF100]ログイン[-]\u3000" + FriendIcon.lastLoginText(AppMgr.battleData.cheerPlayerData.login);
		friendWindow.transform.FindChild ("Window/FriendIcon/IDLabel").GetComponent<UILabel>().text			= "[FFF100]ID[-]         " + AppMgr.battleData.cheerPlayerData.id.ToString();
	
		// Close leaves the battle and apply sends the request.
		EventDelegate.Add(friendWindow.transform.FindChild	("Window/HitCloseBtn").GetComponent<UIButton>().onClick, callbackFriendBtn);
		EventDelegate.Add(friendWindow.transform.FindChild	("Window/HitAppBtn").GetComponent<UIButton>().onClick, callbackFriendAppBtn);

		// The icon's own collider is turned off so taps reach the long-tap handler on the
		// background.
		friendWindow.transform.FindChild ("Window/FriendIcon/CharacterIcon").GetComponent<BoxCollider>().enabled = false;

		friendWindowIconLongTap = friendWindow.transform.FindChild ("Window/FriendIcon/BG").GetComponent<UIButtonLongTap>();
		// This delegate finds its method by name, so renaming friendWindowLongTapEvent would stop
		// the long tap from reaching it.
		friendWindowIconLongTap.onLongTap		= new EventDelegate (this, "friendWindowLongTapEvent");

		friendWindow.SetActive(true);
	}

	/// <summary>
	/// Drops the three result textures' mainTexture references before the scene is left.
	/// </summary>
	public void backSceneRelease()
	{
		// enemyTexture is set in loadTexture; if it is still null none of the three textures were
		// looked up, so there is nothing to release.
		if(enemyTexture == null)
		{
			return;
		}
		enemyTexture.mainTexture		= null;
		playerTexture.mainTexture		= null;
		bgTexture.mainTexture			= null;
	}

	/** ロングタップイベント */
	private void friendWindowLongTapEvent()
	{
		ProfileMgr.setUserData (AppMgr.battleData.cheerPlayerData.id);	//フレンド一覧データ登録.
		var sceneMgr = AppMgr.getSceneBaseManager();	//プロフィール画面遷移.
		sceneMgr.objSound.PlaySE( SurfDef.SE.BUTTON_OK ) ;
		sceneMgr.changeSceneBackNone (SurfDef.Scene.SCENE_PROFILE);
	}

	/** 既に開いたType殻の画面かどうか確認 */
	private bool AlreadyView(ViewWindowOrder type)
	{
		// True only when every bit of type is set; with None (0) it is always true, so callers
		// pass single flags only.
		return ((ViewOrder & type) == type);
	}
}
