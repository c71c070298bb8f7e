/*
 * Runs the pre-battle presentation as a chain of NGUI tweens: a leader dialogue with both leaders'
 * voice clips, then a face-off screen of both rosters, then a court view where each side's players
 * tween in, then a start caption, and finally a second prefab whose tween ends by calling
 * battleMgr.gameStart(). Awake builds the UI from a prefab. start() fills every label and sprite
 * from BattleMgr's two teams, collects the tweens and wires the first callbacks. Each step then
 * adds the next step to some tween's onFinished list, and prodState records the current step so
 * Update can skip ahead on a key press by calling the next step directly. start() must run before
 * any step method, since they all read the lists and tween fields it fills.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleStartProd : MonoBehaviour {

	/// <summary>
	/// Chooses which leader's clip voiceStartCortine plays first; both always play, and false swaps
	/// the order. Being static, the value is shared by every instance.
	/// </summary>
	public static bool isVoiceStartMyTeam = true;
	/// <summary>
	/// Steps of the presentation in the order they run; Update picks its skip action from the
	/// current value, and START and END ignore input.
	/// </summary>
	private enum ProdState
	{
		START,		//開始前
		TALK,		//会話
		FACE,		//顔合わせ
		COURT,		//集合
		BATTLE_START,	//バトルスタートまでのテロップ
		END,		//終了
	}
	
	/// <summary>
	/// Starts at START, the enum's first value and so its default, and becomes TALK only at the end
	/// of start(), so key presses before then do nothing.
	/// </summary>
	private ProdState prodState;
	/// <summary>
	/// Root of the instantiated BattleStartProd prefab; every other UI object here is found under
	/// it, and hiding it hides the whole presentation.
	/// </summary>
	private GameObject prefabObj;
	BattleMgr battleMgr;
	
	/// <summary>
	/// The "VS" child holding both leaders' cut-ins and shouts; shown by startProd and hidden by
	/// faceStart.
	/// </summary>
	private GameObject dialogueObj;
	
	/// <summary>
	/// The "FaceUp" child showing both rosters; its TweenAlpha finishing leads to courtStart.
	/// </summary>
	private GameObject faceObj;
	
	/// <summary>
	/// The "Court" child where the players tween in; it also carries the TweenPosition that
	/// courtMove plays to shift the whole court.
	/// </summary>
	private GameObject courtObj;
	/// <summary>
	/// Fade on the court's "BG": courtStart fades it in and its finish begins courtMyTeam, and
	/// courtLast later fades it out.
	/// </summary>
	private TweenAlpha courtTweenAlpha;
	private TweenAlpha courtTweenAlphaEnemy;
	/// <summary>
	/// Fade on the prefab's own "BG"; its finish, wired in courtLast, moves on to battleStartTxt.
	/// </summary>
	private TweenAlpha BGTweenAlpha;
	
	/// <summary>
	/// Position tweens for my team's six court positions plus the libero, filled in start() and
	/// sorted by target y, so the last entry is the one whose finish triggers the next step.
	/// </summary>
	private List<TweenPosition> courtMyTeamCharaList = new List<TweenPosition>();
	private List<TweenPosition> courtMyTeamLabelList = new List<TweenPosition>();
	
	/// <summary>
	/// Enemy counterparts of the two lists above, filled and sorted the same way and driven by
	/// courtEnemyTeam.
	/// </summary>
	private List<TweenPosition> courtEnemyTeamCharaList = new List<TweenPosition>();
	private List<TweenPosition> courtEnemyTeamLabelList = new List<TweenPosition>();
	
	/// <summary>
	/// Enemy-side fades that courtLast runs from 1 to 0: four per court position and libero plus
	/// the two enemy name labels, so 30 entries after one start() call.
	/// </summary>
	private List<TweenAlpha> courtTweenAlphaList = new List<TweenAlpha>();

	//セリフ読み上げ用のクリップ
	public AudioClip myLeaderClip;
	public AudioClip enemyLeaderClip;
	
	//BG
	UITexture bgTexture;
	
	/// <summary>
	/// Seconds voiceStartCortine holds the dialogue after both shouts; set to 4 in start() and
	/// counted down by frame time.
	/// </summary>
	float leaderVoiceWaitTimer;
	/// <summary>
	/// Instance of the SetStartProd prefab, made by setStartTxt and destroyed in destory.
	/// </summary>
	GameObject setObj;

	/// <summary>
	/// Handle to the running voice sequence so Update can stop it when the talk step is skipped.
	/// </summary>
	private Coroutine voiceCoroutine;
	
	/// <summary>
	/// Shows the dialogue cut-in and returns true, or returns false when the "VS" child has not
	/// been found; the null object converts to false through UnityEngine.Object's bool operator.
	/// </summary>
	public bool startProd()
	{
		if (dialogueObj == null)
		{
			return dialogueObj;
		}
		dialogueObj.SetActive(true);
		
		return true;
	}

	/// <summary>
	/// Finds BattleMgr by name, builds the prefab under BattleMgr.battleObjNGUI at zero local
	/// position and unit scale, and caches the child objects the steps use. FindChild yields null
	/// for a missing child, so a path absent from the prefab makes the .gameObject access throw.
	/// </summary>
	void Awake()
	{
		battleMgr = GameObject.Find("BattleMgr").GetComponent<BattleMgr>();
		
		prefabObj = (GameObject)Instantiate(Resources.Load("Prefab/Battle/BattleStartProd"));
		prefabObj.transform.parent = BattleMgr.battleObjNGUI.transform;
		prefabObj.transform.localPosition = Vector3.zero;
		prefabObj.transform.localScale = Vector3.one;
		
		
		dialogueObj = prefabObj.transform.FindChild("VS").gameObject;
		
		faceObj = prefabObj.transform.FindChild("FaceUp").gameObject;
		
		courtObj = prefabObj.transform.FindChild("Court").gameObject;
		
		bgTexture = prefabObj.transform.FindChild("BG").GetComponent<UITexture>();

		// When the first UIRoot fits by width, the background is scaled to 1.2 in x and y; the
		// bgTexture check covers a BG child without a UITexture.
		if (UIRoot.list.Count > 0 && UIRoot.list[0].fitWidth && bgTexture != null) {
			bgTexture.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1);
		}
	}

	// Update is called once per frame
	void Update () {
		
		// Input is ignored until BattleMgr is found and while its fade runs, so a key press during
		// a screen fade cannot skip a step.
		if(battleMgr == null) return;
		if(battleMgr.objFade.isFading) return;

		// Any key press jumps straight to the next step, doing by hand what the tween callbacks
		// would do: hide the current screen, stop its sounds, and call the next step method, which
		// updates prodState.
		if(Input.anyKeyDown)
		{
			switch(prodState)
			{
			case ProdState.START:
				break;
			// Stops the voice sequence before it reaches its dialogue fade, silences both clips,
			// and goes straight to the face-off.
			case ProdState.TALK:
				if(voiceCoroutine != null)
					StopCoroutine(voiceCoroutine);
				battleMgr.objSound.StopVOAll();
				battleMgr.objSound.StopSEAll();
				faceStart();
				break;
			case ProdState.FACE:
				faceObj.SetActive(false);
				courtStart ();
				battleMgr.objSound.StopSEAll();			
				break;
			// Hides the court and background and shows the start caption, passing over the tweens
			// of courtMove, courtEnemyTeam and courtLast.
			case ProdState.COURT:
				courtObj.SetActive(false);
				bgTexture.gameObject.SetActive(false);
				battleStartTxt();
				battleMgr.objSound.StopSEAll();
				break;
			// Skips the caption and goes to the set-start prefab, whose tween ends the
			// presentation.
			case ProdState.BATTLE_START:
				if(prefabObj != null)
				{
					prefabObj.SetActive(false);
				}
				setStartTxt();
				
				battleMgr.objSound.StopSEAll();
				break;
			case ProdState.END:
				break;
			}
		}
	}
	
	/// <summary>
	/// Fills every label and sprite of the three screens from BattleMgr.myTeam and
	/// BattleMgr.enemyTeam, collects the court tweens into the lists, and registers the first two
	/// callbacks. It needs Awake to have run, and it ends by setting TALK so that Update and
	/// voiceStart start to act.
	/// </summary>
	public void start()
	{
		// The background loads as a coroutine and may finish after the rest of start() has run.
		StartCoroutine(loadTexture());

		leaderVoiceWaitTimer = 4F;

		// 台詞
		this.dialogueObj.transform.FindChild("Player/Cutin/PlayerName").GetComponent<UILabel>().text = BattleMgr.myTeam.playerName;
		this.dialogueObj.transform.FindChild("Player/Cutin/PlayerTeamName").GetComponent<UILabel>().text = BattleMgr.myTeam.teamName;
		CharaData myLeaderCharaData = new CharaData();
		// Finds my leader by matching leaderCharaID against the CharaData of each member ID; an ID
		// of 0 is not looked up in AppMgr.charaDataList and gets a fresh CharaData. If no member
		// matches, myLeaderCharaData stays a fresh CharaData.
		foreach(int charaUserID in BattleMgr.myTeam.memberIDList.Values)
		{
			CharaData charaData = new CharaData();

			if (charaUserID != 0){
				charaData = AppMgr.charaDataList[charaUserID];
			}

			if(charaData.userCharaId == BattleMgr.myTeam.leaderCharaID)
			{
				myLeaderCharaData = charaData;
				break;
			}
		}

		CharaData enemyLeaderCharaData = new CharaData();
		// Enemy members already carry their CharaData, so the leader is matched directly; with no
		// match a fresh CharaData is used.
		foreach(Character character in BattleMgr.enemyTeam.members.Values)
		{
			CharaData charaData = new CharaData();
			if(character.charaData.userCharaId == BattleMgr.enemyTeam.leaderCharaID)
			{
				enemyLeaderCharaData  = character.charaData;
				break;
			}
		}
		this.dialogueObj.transform.FindChild("Player/Cutin/CharaLabel/CharaLabel").GetComponent<UILabel>().text = BattleMgr.myTeam.leaderShout;
		this.dialogueObj.transform.FindChild("Player/Cutin/CharaLabel/TotalParam/TotalParam").GetComponent<UILabel>().text = AppMgr.userData.totalPower.ToString();
		ABSprite sprite = this.dialogueObj.transform.FindChild("Player/mask/chara").GetComponent<ABSprite>();
		// Sprite names are the master chara ID padded to three digits, so 7 gives "007"; the "000"
		// format used further down gives the same text.
		sprite.spriteName = myLeaderCharaData.masterCharaId.ToString("d3");
		
		this.dialogueObj.transform.FindChild("Enemy/Cutin/EnemyName").GetComponent<UILabel>().text = BattleMgr.enemyTeam.playerName;
		this.dialogueObj.transform.FindChild("Enemy/Cutin/EnemyTeamName").GetComponent<UILabel>().text = BattleMgr.enemyTeam.teamName;

		// Both shout clips download asynchronously and are stored only when their callbacks run;
		// until then the fields stay null, and voiceStartCortine then plays a null clip without
		// taking its length.
		AssetLoader.Instance.Download<AudioClip>(BattleMgr.myTeam.leaderShoutAsset.bundleName, BattleMgr.myTeam.leaderShoutAsset.name, delegate(AudioClip temp) {
			myLeaderClip = temp;
		});
		AssetLoader.Instance.Download<AudioClip>(BattleMgr.enemyTeam.leaderShoutAsset.bundleName, BattleMgr.enemyTeam.leaderShoutAsset.name, delegate(AudioClip temp) {
			enemyLeaderClip 	= temp;
		});
		
		int leaderID = battleMgr.getTeam(BattleDef.TeamType.ENEMY_TEAM).leaderCharaID;
		this.dialogueObj.transform.FindChild("Enemy/Cutin/CharaLabel/CharaLabel").GetComponent<UILabel>().text = BattleMgr.enemyTeam.leaderShout;
		this.dialogueObj.transform.FindChild("Enemy/Cutin/CharaLabel/TotalParam/TotalParam").GetComponent<UILabel>().text = BattleMgr.enemyTeam.teamStatus.totalPower.ToString();
		sprite = this.dialogueObj.transform.FindChild("Enemy/mask/chara").GetComponent<ABSprite>();
		sprite.spriteName = enemyLeaderCharaData.masterCharaId.ToString("d3");
		
		// GameObject取得
		GameObject myTeam = this.faceObj.transform.FindChild("MyTeam").gameObject;
		GameObject enemyTeam = this.faceObj.transform.FindChild("EnemyTeam").gameObject;
		
		// イベント名
		this.faceObj.transform.FindChild("BattleName").GetComponent<UILabel>().text = battleMgr.battleName;
		this.faceObj.transform.FindChild("BattleSubName").GetComponent<UILabel>().text = battleMgr.battleSubName;
		
		// 自分のチーム
		myTeam.transform.FindChild("PlayerNameLabel").GetComponent<UILabel>().text = BattleMgr.myTeam.playerName;
		myTeam.transform.FindChild("TeamNameLabel").GetComponent<UILabel>().text = BattleMgr.myTeam.teamName;
		myTeam.transform.FindChild("TotalParam/TotalParamLabel").GetComponent<UILabel>().text = AppMgr.userData.totalPower.ToString();
		
		// 相手のチーム
		enemyTeam.transform.FindChild("PlayerNameLabel").GetComponent<UILabel>().text = BattleMgr.enemyTeam.playerName;
		enemyTeam.transform.FindChild("TeamNameLabel").GetComponent<UILabel>().text = BattleMgr.enemyTeam.teamName;
		enemyTeam.transform.FindChild("TotalParam/TotalParamLabel").GetComponent<UILabel>().text = BattleMgr.enemyTeam.teamStatus.totalPower.ToString();
		
		// 対戦相手
		this.courtObj.transform.FindChild("MyTeam/PlayerNameLabel").GetComponent<UILabel>().text = BattleMgr.myTeam.playerName;
		this.courtObj.transform.FindChild("MyTeam/TeamNameLabel").GetComponent<UILabel>().text = BattleMgr.myTeam.teamName;
		this.courtObj.transform.FindChild("EnemyTeam/PlayerNameLabel").GetComponent<UILabel>().text = BattleMgr.enemyTeam.playerName;
		this.courtObj.transform.FindChild("EnemyTeam/TeamNameLabel").GetComponent<UILabel>().text = BattleMgr.enemyTeam.teamName;
		
		// ポジション1~6
		for(int i = 1; i <= 6; ++i)
		{
			// Court positions 1 to 6 read StandCharaPosType values 0 to 5, and these members are
			// dereferenced without a null check, so both teams must have all six. Each pass sets
			// the face-off and court sprites and labels, marks the leader's slot, and collects the
			// tweens.
			Character myPositionData = BattleMgr.myTeam.getMember((BattleDef.StandCharaPosType)(i-1));
			Character enemyPositionData = BattleMgr.enemyTeam.getMember((BattleDef.StandCharaPosType)(i-1));
			
			//キャプテンの場合はキャプテンマークを表示
			
			if(myPositionData.charaData.userCharaId == BattleMgr.myTeam.leaderCharaID )
			{
				// Only the leader's slot has its CaptainLabel activated; other slots keep the
				// prefab's state.
				this.courtObj.transform.FindChild("MyTeam/Position"+i.ToString()+"/Labels/CaptainLabel").gameObject.SetActive(true);
			}
			if(enemyPositionData.charaData.userCharaId == BattleMgr.enemyTeam.leaderCharaID) 
			{
				this.courtObj.transform.FindChild("EnemyTeam/Position"+i.ToString()+"/Labels/CaptainLabel").gameObject.SetActive(true);
			}
			// キャラ設定
			myTeam.transform.FindChild("mask/MemberAll/Member1/Position"+i.ToString()+"/Face").GetComponent<UISprite>().spriteName = myPositionData.charaData.masterCharaId.ToString("000");
			myTeam.transform.FindChild("mask/MemberAll/Member1/Position"+i.ToString()+"/PositionLabel").GetComponent<UILabel>().text = myPositionData.charaData.position.ToString();

			enemyTeam.transform.FindChild("mask/MemberAll/Member1/Position"+i.ToString()+"/Face").GetComponent<UISprite>().spriteName = enemyPositionData.charaData.masterCharaId.ToString("000");
			enemyTeam.transform.FindChild("mask/MemberAll/Member1/Position"+i.ToString()+"/PositionLabel").GetComponent<UILabel>().text = enemyPositionData.charaData.position.ToString();
		
			GameObject courtMyTeamObj    = this.courtObj.transform.FindChild("MyTeam/Position"+i.ToString()).gameObject;
			GameObject courtEnemyTeamObj = this.courtObj.transform.FindChild("EnemyTeam/Position"+i.ToString()).gameObject;
			
			courtMyTeamCharaList.Add(			courtMyTeamObj.transform.FindChild("Chara").GetComponent<TweenPosition>() );
			courtMyTeamLabelList.Add(			courtMyTeamObj.transform.FindChild("Labels").GetComponent<TweenPosition>() );
			courtEnemyTeamCharaList.Add(	 courtEnemyTeamObj.transform.FindChild("Chara").GetComponent<TweenPosition>() );
			courtEnemyTeamLabelList.Add( courtEnemyTeamObj.transform.FindChild("Labels").GetComponent<TweenPosition>() );
			
			//Tween対象アニメーション
			courtMyTeamObj.gameObject.transform.FindChild("Labels/PositionLabel").GetComponent<UILabel>().text = myPositionData.charaData.position.ToString();
			// Names show family name and first name on two lines, the second starting with a
			// full-width space.
			courtMyTeamObj.gameObject.transform.FindChild("Labels/NameLabel").GetComponent<UILabel>().text = myPositionData.charaData.familyName +  "\n　"  + myPositionData.charaData.firstName;
			courtMyTeamObj.gameObject.transform.FindChild("Chara").GetComponent<UISprite>().spriteName = myPositionData.charaData.masterCharaId.ToString("000");
			courtEnemyTeamObj.gameObject.transform.FindChild("Labels/PositionLabel").GetComponent<UILabel>().text = enemyPositionData.charaData.position.ToString();
			courtEnemyTeamObj.gameObject.transform.FindChild("Labels/NameLabel").GetComponent<UILabel>().text = enemyPositionData.charaData.familyName + "\n　"  + enemyPositionData.charaData.firstName;
			courtEnemyTeamObj.gameObject.transform.FindChild("Chara").GetComponent<UISprite>().spriteName = enemyPositionData.charaData.masterCharaId.ToString("000");
							
			// Only enemy-side fades are kept here, because courtLast fades the enemy side out but
			// switches my team's objects off directly.
			courtTweenAlphaList.Add( courtEnemyTeamObj.gameObject.transform.FindChild("Labels/PositionLabel").GetComponent<TweenAlpha>());
			courtTweenAlphaList.Add( courtEnemyTeamObj.gameObject.transform.FindChild("Labels/NameLabel").GetComponent<TweenAlpha>());
			courtTweenAlphaList.Add( courtEnemyTeamObj.gameObject.transform.FindChild("Chara").GetComponent<TweenAlpha>());
			courtTweenAlphaList.Add( courtEnemyTeamObj.gameObject.transform.FindChild("Labels/CaptainLabel").GetComponent<TweenAlpha>());
		}
		
		// ポジション7～9
		for(int i = 8; i <= 10; ++i)
		{
			// Bench slots are named Bench8 to Bench10 and read StandCharaPosType values 7 to 9; a
			// missing member, or one with position 0, leaves the prefab's slot untouched.
			Character myPositionData = BattleMgr.myTeam.getMember((BattleDef.StandCharaPosType)(i-1));
			Character enemyPositionData = BattleMgr.enemyTeam.getMember((BattleDef.StandCharaPosType)(i-1));
			if(myPositionData != null)
			{
				if(myPositionData.charaData.position !=0)
				{
					myTeam.transform.FindChild("mask/MemberAll/Member2/Bench"+i.ToString()+"/Face").GetComponent<UISprite>().spriteName = myPositionData.charaData.masterCharaId.ToString("000");
					myTeam.transform.FindChild("mask/MemberAll/Member2/Bench"+i.ToString()+"/PositionLabel").GetComponent<UILabel>().text = myPositionData.charaData.position.ToString();
				}
			}
			if(enemyPositionData != null)
			{
				if(enemyPositionData.charaData.position !=0)
				{
					enemyTeam.transform.FindChild("mask/MemberAll/Member2/Bench"+i.ToString()+"/Face").GetComponent<UISprite>().spriteName = enemyPositionData.charaData.masterCharaId.ToString("000");
					enemyTeam.transform.FindChild("mask/MemberAll/Member2/Bench"+i.ToString()+"/PositionLabel").GetComponent<UILabel>().text = enemyPositionData.charaData.position.ToString();
				}
			}
		}
		
		// ポジション10～13
		for(int i = 11; i <= 13; ++i)
		{
			// Support slots Support11 to Support13 read StandCharaPosType values 10 to 12,
			// skipping a missing member or position 0 as the bench loop does.
			Character myPositionData = BattleMgr.myTeam.getMember((BattleDef.StandCharaPosType)(i-1));
			Character enemyPositionData = BattleMgr.enemyTeam.getMember((BattleDef.StandCharaPosType)(i-1));
			
			if(myPositionData != null)
			{
				if(myPositionData.charaData.position !=0)
				{
					myTeam.transform.FindChild("mask/MemberAll/Member2/Support"+i.ToString()+"/Face").GetComponent<UISprite>().spriteName = myPositionData.charaData.masterCharaId.ToString("000");
					myTeam.transform.FindChild("mask/MemberAll/Member2/Support"+i.ToString()+"/PositionLabel").GetComponent<UILabel>().text = myPositionData.charaData.position.ToString();
				}
			}
			if(enemyPositionData != null)
			{
				if(enemyPositionData.charaData.position !=0)
				{
					enemyTeam.transform.FindChild("mask/MemberAll/Member2/Support"+i.ToString()+"/Face").GetComponent<UISprite>().spriteName = enemyPositionData.charaData.masterCharaId.ToString("000");
					enemyTeam.transform.FindChild("mask/MemberAll/Member2/Support"+i.ToString()+"/PositionLabel").GetComponent<UILabel>().text = enemyPositionData.charaData.position.ToString();
				}
			}			
		}
		
		// The libero slots are looked up whether or not a libero exists, because their tweens join
		// the lists below in every case.
		GameObject courtMyTeamLiberoObj    = this.courtObj.transform.FindChild("MyTeam/Libero").gameObject;
		GameObject courtEnemyTeamLiberoObj = this.courtObj.transform.FindChild("EnemyTeam/Libero").gameObject;
		
		// リベロ
		Character myLiberoData    = BattleMgr.myTeam.getMember(BattleDef.StandCharaPosType.LIBERO);
		Character enemyLiberoData = BattleMgr.enemyTeam.getMember(BattleDef.StandCharaPosType.LIBERO);
		
		// A libero is filled only when present with a non-zero userCharaId; a position of 0 leaves
		// the court labels as in the prefab but still sets the sprite.
		if (myLiberoData != null)
		{
			if(myLiberoData.charaData.userCharaId != 0)
			{
				myTeam.transform.FindChild("mask/MemberAll/Member1/Libero/Face").GetComponent<UISprite>().spriteName	= myLiberoData.charaData.masterCharaId.ToString("000");
				myTeam.transform.FindChild("mask/MemberAll/Member1/Libero/PositionLabel").GetComponent<UILabel>().text	= myLiberoData.charaData.position.ToString();
				if (myLiberoData.charaData.position != 0)
				{
					courtMyTeamLiberoObj.gameObject.transform.FindChild("Labels/PositionLabel").GetComponent<UILabel>().text	= myLiberoData.charaData.position.ToString();
					courtMyTeamLiberoObj.gameObject.transform.FindChild("Labels/NameLabel").GetComponent<UILabel>().text 		= myLiberoData.charaData.familyName +  "\n　" + myLiberoData.charaData.firstName;
				}
				courtMyTeamLiberoObj.gameObject.transform.FindChild("Chara").GetComponent<UISprite>().spriteName 	= myLiberoData.charaData.masterCharaId.ToString("000");
				
				if(myLiberoData.charaData.userCharaId == BattleMgr.myTeam.leaderCharaID )
				{
					this.courtObj.transform.FindChild("MyTeam/Libero/Labels/CaptainLabel").gameObject.SetActive(true);
				}
			}
		}
		
		if (enemyLiberoData != null)
		{
			if(enemyLiberoData.charaData.userCharaId != 0)
			{
				enemyTeam.transform.FindChild("mask/MemberAll/Member1/Libero/Face").GetComponent<UISprite>().spriteName	= enemyLiberoData.charaData.masterCharaId.ToString("000");
				enemyTeam.transform.FindChild("mask/MemberAll/Member1/Libero/PositionLabel").GetComponent<UILabel>().text	= enemyLiberoData.charaData.position.ToString();
				if (enemyLiberoData.charaData.position != 0)
				{
					courtEnemyTeamLiberoObj.gameObject.transform.FindChild("Labels/PositionLabel").GetComponent<UILabel>().text	= enemyLiberoData.charaData.position.ToString();
					courtEnemyTeamLiberoObj.gameObject.transform.FindChild("Labels/NameLabel").GetComponent<UILabel>().text		= enemyLiberoData.charaData.familyName + "\n　" + enemyLiberoData.charaData.firstName;
				}
				courtEnemyTeamLiberoObj.gameObject.transform.FindChild("Chara").GetComponent<UISprite>().spriteName 	= enemyLiberoData.charaData.masterCharaId.ToString("000");
				if(enemyLiberoData.charaData.userCharaId == BattleMgr.enemyTeam.leaderCharaID) 
				{
					this.courtObj.transform.FindChild("EnemyTeam/Libero/Labels/CaptainLabel").gameObject.SetActive(true);
				}
			}
		}
			
		// Libero tweens are added in every case, so each position list holds seven entries: six
		// positions plus the libero.
		courtMyTeamCharaList.Add(			courtMyTeamLiberoObj.transform.FindChild("Chara").GetComponent<TweenPosition>() );
		courtMyTeamLabelList.Add(			courtMyTeamLiberoObj.transform.FindChild("Labels").GetComponent<TweenPosition>() );
		courtEnemyTeamCharaList.Add(		courtEnemyTeamLiberoObj.transform.FindChild("Chara").GetComponent<TweenPosition>() );
		courtEnemyTeamLabelList.Add(		courtEnemyTeamLiberoObj.transform.FindChild("Labels").GetComponent<TweenPosition>() );
		
		courtTweenAlphaList.Add( courtEnemyTeamLiberoObj.gameObject.transform.FindChild("Labels/PositionLabel").GetComponent<TweenAlpha>());
		courtTweenAlphaList.Add( courtEnemyTeamLiberoObj.gameObject.transform.FindChild("Labels/NameLabel").GetComponent<TweenAlpha>());
		courtTweenAlphaList.Add( courtEnemyTeamLiberoObj.gameObject.transform.FindChild("Chara").GetComponent<TweenAlpha>());
		courtTweenAlphaList.Add( courtEnemyTeamLiberoObj.gameObject.transform.FindChild("Labels/CaptainLabel").GetComponent<TweenAlpha>());
		
		//Tween対象アニメーション
		courtTweenAlphaList.Add( this.courtObj.transform.FindChild("EnemyTeam/PlayerNameLabel").GetComponent<TweenAlpha>());
		// The enemy name labels fade out with the rest of the enemy side in courtLast, while my
		// team's name labels are faded by courtStart and courtMove.
		courtTweenAlphaList.Add( this.courtObj.transform.FindChild("EnemyTeam/TeamNameLabel").GetComponent<TweenAlpha>());
		
		courtTweenAlpha      = this.courtObj.transform.FindChild("BG").GetComponent<TweenAlpha>();
		courtTweenAlphaEnemy = this.courtObj.transform.FindChild("BGEnemy").GetComponent<TweenAlpha>();
		BGTweenAlpha		 = this.prefabObj.transform.FindChild("BG").GetComponent<TweenAlpha>();
		
		//位置をソート---------------------------------------------------
		courtMyTeamLabelList.Sort(ComparePosX);
		// The lists end ordered by descending target y, because the y pass runs last. The
		// comparators truncate the difference to int, so targets less than one unit apart count as
		// equal. The order matters because courtMyTeam and courtEnemyTeam attach the next step to
		// the last entry, the one with the lowest target y.
		courtMyTeamCharaList.Sort(ComparePosX);
		
		courtEnemyTeamLabelList.Sort(ComparePosX);
		courtEnemyTeamCharaList.Sort(ComparePosX);
		
		courtMyTeamLabelList.Sort(ComparePosY);
		courtMyTeamCharaList.Sort(ComparePosY);
		
		courtEnemyTeamLabelList.Sort(ComparePosY);
		courtEnemyTeamCharaList.Sort(ComparePosY);
		//--------------------------------------------------------------
		
		EventDelegate.Add(faceObj.GetComponent<TweenAlpha>().onFinished, courtStart);
		
		// The shout label's scale tween finishing starts the voices.
		EventDelegate.Add(dialogueObj.transform.FindChild("Player/Cutin/CharaLabel/CharaLabel")
					.GetComponent<TweenScale>().onFinished, voiceStart);
		
		// TALK is set only after the face-off fade has been tied to courtStart and the shout tween
		// to voiceStart, so skipping and the voices are both live from here on.
		prodState = ProdState.TALK;
	}

	/// <summary>
	/// Loads the background texture into bgTexture: BG bundle asset "03" when the previous scene
	/// was the league scene, and "02" otherwise, formatted by "d2".
	/// </summary>
	private IEnumerator loadTexture()
	{
		ASSET assetData = new ASSET();
		SurfDef.Scene scene = AppMgr.preScene;
		int assetNo = scene == SurfDef.Scene.SCENE_LEAGUE ? 3 : 2;
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, assetNo.ToString("d2"));
		
		yield return Utility.texture2DSetUITexture(bgTexture, assetData);

	}

	/// <summary>
	/// Orders by descending target y: with first at y 40 and second at y 120 the result is 120 - 40
	/// = 80, positive, so the entry at 120 comes first.
	/// </summary>
	private static int ComparePosY(TweenPosition first, TweenPosition second)
	{
	    	return (int)(second.to.y - first.to.y);
	}
	
	/// <summary>
	/// Orders by descending target x, with the difference truncated to int as in ComparePosY.
	/// </summary>
	private static int ComparePosX(TweenPosition first, TweenPosition second)
	{
		return (int)(second.to.x - first.to.x);
	}
	
	private static int ComparePosXReverse(TweenPosition first, TweenPosition second)
	{
		return (int)(first.to.x - second.to.x);
	}
	
	//台詞ボイスをここで確実に鳴らす（上だと台詞さん読まないので
	public void voiceStart()
	{
		// Starts the voice sequence only in the TALK state, so a scale tween that finishes after
		// the talk step was skipped has no effect.
		if(prodState != ProdState.TALK) return;

		voiceCoroutine = StartCoroutine(voiceStartCortine());
	}

	/// <summary>
	/// Plays the first leader's clip and waits its length plus 0.5 seconds, plays the other
	/// leader's clip and waits its length, then holds the dialogue for up to leaderVoiceWaitTimer
	/// seconds. Last, it fades the dialogue out and hands over to faceStart when that fade
	/// finishes.
	/// </summary>
	public IEnumerator voiceStartCortine()
	{
		float voiceTime = 0F;
		if (isVoiceStartMyTeam) {
			battleMgr.objSound.PlaySE(myLeaderClip, true, 1.0F);
			if(myLeaderClip != null)
				voiceTime = myLeaderClip.length;
		} else {
			battleMgr.objSound.PlaySE(enemyLeaderClip, true, 1.0F);
			if(enemyLeaderClip != null)
				voiceTime = enemyLeaderClip.length;
		}

		// A 2.0 second clip gives a 2.5 second wait; with a null clip the wait is just 0.5
		// seconds.
		yield return new WaitForSeconds(voiceTime + 0.5F);

		if (!isVoiceStartMyTeam) {
			battleMgr.objSound.PlaySE(myLeaderClip, true, 1.0F);
			if(myLeaderClip != null)
				voiceTime = myLeaderClip.length;
		} else {
			battleMgr.objSound.PlaySE(enemyLeaderClip, true, 1.0F);
			if(enemyLeaderClip != null)
				voiceTime = enemyLeaderClip.length;
		}

		// voiceTime is only replaced when the second clip exists, so a null second clip repeats
		// the first clip's wait.
		yield return new WaitForSeconds(voiceTime);
		
		// Counts the hold down by frame time; holding any key ends it at once and goes straight to
		// the fade.
		while(leaderVoiceWaitTimer > 0)
		{
			if (Input.anyKey)
			{
				leaderVoiceWaitTimer = 0F;
				break;
			}	
			leaderVoiceWaitTimer -= Time.deltaTime;
			yield return 0;	
		}

		// The fade's finish calls faceStart, which moves the state on to FACE.
		TweenAlpha alpha = dialogueObj.GetComponent<TweenAlpha>();
		EventDelegate.Add(alpha.onFinished, faceStart);
		alpha.PlayForward();
		yield return 0;
	}
	
	/// <summary>
	/// Enters the face-off: drops the shout clip references, hides the dialogue and shows the
	/// roster screen. It is reached either from the dialogue fade or from a key press in TALK.
	/// </summary>
	public void faceStart()
	{
		prodState = ProdState.FACE;
		enemyLeaderClip = null;
		myLeaderClip = null;
		dialogueObj.SetActive(false);
		faceObj.SetActive(true);
	}
	
	/// <summary>
	/// Begins the court: restarts my team's name label fades and both court backgrounds from 0 to
	/// 1, with the enemy background's delay cleared, then shows the court. ResetToBeginning before
	/// PlayForward lets each tween replay from its start. The my-team intro begins only when the
	/// court background fade finishes.
	/// </summary>
	public void courtStart()
	{
		prodState = ProdState.COURT;
		
		// 名前飛ばす
		TweenAlpha playerNameFade = this.courtObj.transform.FindChild("MyTeam/PlayerNameLabel").GetComponent<TweenAlpha>();
		playerNameFade.ResetToBeginning();
		playerNameFade.PlayForward();
		TweenAlpha teamNameFade = this.courtObj.transform.FindChild("MyTeam/TeamNameLabel").GetComponent<TweenAlpha>();
		teamNameFade.ResetToBeginning();
		teamNameFade.PlayForward();
		
		courtTweenAlpha.from = 0;
		courtTweenAlpha.to = 1;
		courtTweenAlpha.ResetToBeginning();
		courtTweenAlpha.PlayForward();
		
		courtTweenAlphaEnemy.delay = 0;
		courtTweenAlphaEnemy.from = 0;
		courtTweenAlphaEnemy.to = 1;
		courtTweenAlphaEnemy.ResetToBeginning();
		courtTweenAlphaEnemy.PlayForward();
		
		courtObj.SetActive(true);
		
		EventDelegate.Add(courtTweenAlpha.onFinished, courtMyTeam);
	}
	
	/// <summary>
	/// Tweens each of my team's players in with a 0 to 1 fade and turns on each one's PlaySE
	/// component, then fades in their name, position and captain labels. The loop leaves tween on
	/// the last entry, whose finish calls courtMove. Reading index 0 first requires start() to have
	/// filled the list.
	/// </summary>
	public void courtMyTeam()
	{
		faceObj.SetActive(false);
		dialogueObj.SetActive(false);
		
		TweenPosition tween = courtMyTeamCharaList[0];
		
		foreach(TweenPosition tweenPosition in courtMyTeamCharaList)
		{
			tweenPosition.ResetToBeginning();
			tweenPosition.PlayForward();
			
			tween = tweenPosition;
			
			TweenAlpha tempAlpha = tweenPosition.gameObject.GetComponent<TweenAlpha>();
			tempAlpha.from = 0;
			tempAlpha.to = 1;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
			
			tweenPosition.GetComponent<PlaySE>().enabled = true;
		}
		
		foreach(TweenPosition tweenPosition in courtMyTeamLabelList)
		{
			tweenPosition.ResetToBeginning();
			tweenPosition.PlayForward();
			
			TweenAlpha tempAlpha;
			//NAME
			tempAlpha = tweenPosition.gameObject.transform.FindChild("NameLabel").GetComponent<TweenAlpha>();
			tempAlpha.from = 0;
			tempAlpha.to = 1;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
			
			//Position
			tempAlpha = tweenPosition.gameObject.transform.FindChild("PositionLabel").GetComponent<TweenAlpha>();
			tempAlpha.from = 0;
			tempAlpha.to = 1;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
			
			//CaptainLabel
			tempAlpha = tweenPosition.gameObject.transform.FindChild("CaptainLabel").GetComponent<TweenAlpha>();
			tempAlpha.from = 0;
			tempAlpha.to = 1;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
		}
		
		EventDelegate.Add(tween.onFinished, courtMove);
	}
	
	/// <summary>
	/// Fades my team's players and labels out after BATTLE_START_COURT_CHARA_VIEW_DELAY, fades my
	/// name labels over BATTLE_START_COURT_HIDE_DURATION, and moves the whole court with its own
	/// TweenPosition; the end of that move starts the enemy intro.
	/// </summary>
	public void courtMove()
	{
		foreach(TweenPosition tweenPosition in courtMyTeamCharaList)
		{
			TweenAlpha tempAlpha = tweenPosition.GetComponent<TweenAlpha>();
			tempAlpha.delay = BattleDef.BATTLE_START_COURT_CHARA_VIEW_DELAY;
			tempAlpha.from = 1;
			tempAlpha.to = 0;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
		}
		
		TweenAlpha tempAlphaMy;
		tempAlphaMy = this.courtObj.transform.FindChild("MyTeam/PlayerNameLabel").GetComponent<TweenAlpha>();
		tempAlphaMy.from = 1;
		tempAlphaMy.to = 0;
		tempAlphaMy.duration = BattleDef.BATTLE_START_COURT_HIDE_DURATION;
		tempAlphaMy.ResetToBeginning();
		tempAlphaMy.PlayForward();
		
		tempAlphaMy = this.courtObj.transform.FindChild("MyTeam/TeamNameLabel").GetComponent<TweenAlpha>();
		tempAlphaMy.from = 1;
		tempAlphaMy.to = 0;
		tempAlphaMy.duration = BattleDef.BATTLE_START_COURT_HIDE_DURATION;
		tempAlphaMy.ResetToBeginning();
		tempAlphaMy.PlayForward();
		
		
		foreach(TweenPosition tweenPosition in this.courtMyTeamLabelList)
		{
			TweenAlpha tempAlpha;
			//NAMETween
			tempAlpha = tweenPosition.gameObject.transform.FindChild("NameLabel").GetComponent<TweenAlpha>();
			tempAlpha.delay = BattleDef.BATTLE_START_COURT_CHARA_VIEW_DELAY;
			tempAlpha.from = 1;
			tempAlpha.to = 0;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
			
			//PositionTween
			tempAlpha = tweenPosition.gameObject.transform.FindChild("PositionLabel").GetComponent<TweenAlpha>();
			tempAlpha.delay = BattleDef.BATTLE_START_COURT_CHARA_VIEW_DELAY;
			tempAlpha.from = 1;
			tempAlpha.to = 0;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
			
			//CaptainLabelTween
			tempAlpha = tweenPosition.gameObject.transform.FindChild("CaptainLabel").GetComponent<TweenAlpha>();
			tempAlpha.delay = BattleDef.BATTLE_START_COURT_CHARA_VIEW_DELAY;
			tempAlpha.from = 1;
			tempAlpha.to = 0;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
		}
		
		TweenPosition tween = this.courtObj.GetComponent<TweenPosition>();
		tween.ResetToBeginning();
		tween.PlayForward();
		
		EventDelegate.Add(tween.onFinished, courtEnemyTeam);
	}
	
	/// <summary>
	/// Mirrors courtMyTeam for the enemy side; the last enemy player's tween finishing calls
	/// courtLast.
	/// </summary>
	public void courtEnemyTeam()
	{
		TweenPosition tween = courtEnemyTeamCharaList[0];
		
		foreach(TweenPosition tweenPosition in courtEnemyTeamCharaList)
		{
			tweenPosition.ResetToBeginning();
			tweenPosition.PlayForward();
			
			tween = tweenPosition;
			
			TweenAlpha tempAlpha = tweenPosition.gameObject.GetComponent<TweenAlpha>();
			tempAlpha.from = 0;
			tempAlpha.to = 1;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
			
			tweenPosition.GetComponent<PlaySE>().enabled = true;
		}
		
		foreach(TweenPosition tweenPosition in courtEnemyTeamLabelList)
		{
			tweenPosition.ResetToBeginning();
			tweenPosition.PlayForward();
			
			TweenAlpha tempAlpha;
			//NAME
			tempAlpha = tweenPosition.gameObject.transform.FindChild("NameLabel").GetComponent<TweenAlpha>();
			tempAlpha.from = 0;
			tempAlpha.to = 1;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
			
			//Position
			tempAlpha = tweenPosition.gameObject.transform.FindChild("PositionLabel").GetComponent<TweenAlpha>();
			tempAlpha.from = 0;
			tempAlpha.to = 1;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
			
			//CaptainLabel
			tempAlpha = tweenPosition.gameObject.transform.FindChild("CaptainLabel").GetComponent<TweenAlpha>();
			tempAlpha.from = 0;
			tempAlpha.to = 1;
			tempAlpha.ResetToBeginning();
			tempAlpha.PlayForward();
		}
		
		EventDelegate.Add(tween.onFinished, courtLast);
	}
	
	public void courtLast()
	{
		// My team's players and labels are switched off at once, while the enemy side fades out
		// through courtTweenAlphaList.
		foreach(TweenPosition tweenPosition in courtMyTeamCharaList)
		{
			tweenPosition.gameObject.SetActive(false);
		}
		
		foreach(TweenPosition tweenPosition in courtMyTeamLabelList)
		{
			tweenPosition.gameObject.SetActive(false);
		}
		
		foreach(TweenAlpha tweenAlpha in courtTweenAlphaList)
		{
			tweenAlpha.delay = BattleDef.BATTLE_START_COURT_CHARA_VIEW_DELAY;
			tweenAlpha.from = 1;
			tweenAlpha.to = 0;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.PlayForward();
		}
		
		// Both court backgrounds fade from 1 to 0 after a one second delay, over
		// BATTLE_START_COURT_HIDE_DURATION.
		courtTweenAlpha.duration = BattleDef.BATTLE_START_COURT_HIDE_DURATION;
		courtTweenAlpha.delay = 1;
		courtTweenAlpha.from = 1;
		courtTweenAlpha.to = 0;
		courtTweenAlpha.ResetToBeginning();
		courtTweenAlpha.PlayForward();
		
		courtTweenAlphaEnemy.duration = BattleDef.BATTLE_START_COURT_HIDE_DURATION;
		courtTweenAlphaEnemy.delay = 1;
		courtTweenAlphaEnemy.from = 1;
		courtTweenAlphaEnemy.to = 0;
		courtTweenAlphaEnemy.ResetToBeginning();
		courtTweenAlphaEnemy.PlayForward();
		
		// The prefab background's fade uses the from and to values set in the prefab, and its
		// finish shows the start caption.
		BGTweenAlpha.ResetToBeginning();
		BGTweenAlpha.PlayForward();
		
		EventDelegate.Add(BGTweenAlpha.onFinished, battleStartTxt);
	}
	
	/// <summary>
	/// Shows the start caption and calls setStartTxt when the caption label's tween finishes; it is
	/// also reached from a key press in COURT.
	/// </summary>
	public void battleStartTxt()
	{
		prodState = ProdState.BATTLE_START;
		this.prefabObj.transform.FindChild("GameStartObj").gameObject.SetActive(true);
		
		TweenPosition tween = this.prefabObj.transform.FindChild("GameStartObj/Label").GetComponent<TweenPosition>();
		EventDelegate.Add(tween.onFinished, setStartTxt);
	}
	
	/// <summary>
	/// Ends the presentation: hides the prefab, creates SetStartProd under the NGUI battle root,
	/// and calls destory when its sprite tween finishes. It is reached from the caption tween or a
	/// key press in BATTLE_START, and END makes further key presses do nothing.
	/// </summary>
	public void setStartTxt()
	{
		prodState = ProdState.END;
		prefabObj.SetActive(false);
		setObj = (GameObject)Instantiate(Resources.Load("Prefab/Battle/SetStartProd"));
		setObj.transform.parent = BattleMgr.battleObjNGUI.transform;
		setObj.transform.localScale = Vector3.one;
		
		TweenPosition tween = setObj.transform.FindChild("Sprite").GetComponent<TweenPosition>();
		EventDelegate.Add(tween.onFinished, this.destory);
	}

	/// <summary>
	/// Hands control to the battle through battleMgr.gameStart() and then removes the SetStartProd
	/// instance.
	/// </summary>
	public void destory()
	{
		prefabObj.SetActive(false);
		battleMgr.gameStart();
		Destroy (setObj);
	}
}
