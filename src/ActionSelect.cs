/*
 * Sets up and handles the support-action choice in battle. It reads the acting character and
 * memory (skill) from the child ActionSelectSupport window on the player's turn, or takes them as
 * arguments for the enemy. addReservSupport builds a BattleDef.ReservAction from the skill, a
 * random bond skill and stat buffs scaled by the character's totals, then registers it with
 * BattleMgr and decrements that memory's shared remaining-use count. miniGameSetSceneType tracks
 * which set-scene step is active (support choice, just action or END), and tapBtn resets it when
 * OK or Cancel closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionSelect : MonoBehaviour
{

	// アクション選択画面用
	// actionAreaMgr.cs と ダイアログ一部を流用し アクション選択と支援選択に必要な情報を格納します.
	private ActionSelectSupport supportSelect;

	// 選択された記憶データ(アクション)
	private MemoryData			selectSkill;

	// 選択されているサポートアクション
	private BattleDef.ActionType selectAction;

	//BattleMgrのデータなどを使用するため(リレー可能残数など)
	private BattleMgr battleMgr;

	public BattleDef.MiniGameSetSceneType miniGameSetSceneType = BattleDef.MiniGameSetSceneType.END;

	// JUST ACTION
	private int justActionCandCharaID = 0;
	
	private BattleDef.TeamType teamType;

	/// <summary>
	/// A non-zero id switches the scene step to JUST_ACTION; zero moves it back to END only if
	/// JUST_ACTION was active, so a pending SET_SUPPORT step is left alone.
	/// </summary>
	public void setJustActionCharaID( int id )
	{
		justActionCandCharaID = id;

		if( id != 0 )
		{
			miniGameSetSceneType = BattleDef.MiniGameSetSceneType.JUST_ACTION;
		}
		else if( miniGameSetSceneType == BattleDef.MiniGameSetSceneType.JUST_ACTION )
		{
			miniGameSetSceneType = BattleDef.MiniGameSetSceneType.END;
		}
	}


	/// <summary>
	/// Start can run twice, once from openSupportWindow and once from Unity, so the null check
	/// keeps the second run from repeating the lookup and the button registration.
	/// </summary>
	void Start ()
	{
		// スクリプトが重複したときは後から入った方は起動しない
		if( supportSelect != null )
		{
			return;
		}

		supportSelect = gameObject.transform.FindChild ("ActionSupportSelectWindow").GetComponent<ActionSelectSupport>();
		battleMgr = (BattleMgr)AppMgr.getSceneBaseManager();
		supportSelect.setButtonEvent (this);
	}


	// バトルマネージャーから自分のチームの情報を受け取る
	// キャラ選択リストに入力する
	public void teamCharaInit( Team team )
	{
		// サポートチーム(先頭から3人)
		List<CharaData> 	supportCharaList = new List<CharaData>();
		// ベンチチーム(4人目以降)
		List<CharaData> 	benchCharaDataList = new List<CharaData >();
		
		// サポートアクション可能キャラのみを抽出してSelectActionに渡す
		foreach( KeyValuePair<BattleDef.StandCharaPosType,int> member in team.memberIDList )
		{
			// An empty slot (ID 0) still adds a blank CharaData, so the window's slots keep the
			// order of the team's stand positions.
			CharaData tmpCharaData = new CharaData();
			if( member.Value != 0 )
			{
				tmpCharaData = AppMgr.charaDataList[member.Value];
			}
			
			if( Character.getStandPosType( member.Key ) == BattleDef.CharaPosType.SUPPORT )
			{
				supportCharaList.Add( tmpCharaData );
			}
			
			if( Character.getStandPosType( member.Key ) == BattleDef.CharaPosType.BENCH )
			{
				benchCharaDataList.Add( tmpCharaData );
			}
		}
		
		// Only the support-position characters go to the selection window.
		supportSelect.setCharaData( supportCharaList );
	}

	/*! 敵のサポートアクションを予約する */
	public void addReservSupportEnemy( MemoryData memoryData, CharaData actionCharaData )
	{
		// チーム設定
		teamType = BattleDef.TeamType.ENEMY_TEAM;
		// The skill and its action type are set here because addReservSupport reads both fields
		// instead of taking them as arguments.
		selectSkill = memoryData;
		selectAction = selectSkill.skillData.actionType;
		addReservSupport( actionCharaData );
	}

	// サポートアクションを予約する
	//actionCharaData : アクション予定キャラ.
	public void addReservSupport( CharaData actionCharaData = null )
	{
		BattleDef.ReservAction action = new BattleDef.ReservAction();

		// 味方ターンの場合.
		if( actionCharaData == null )
		{
			action.actionCharaData = supportSelect.getSelectChara ();
		}
		else
		{
			action.actionCharaData = actionCharaData;
		}

		action.actionType = selectAction;
		// キャラ絆リストからサポートスキルかランダムに一つ.
		action.bondData = searchRandomBondsSkill( action.actionCharaData, teamType );
		
		action.memoryData = new MemoryData( selectSkill );
		action.isJustAction = false;
		//味方はExアクション不可のため、isGaugeUpはfalse固定とする
		action.isGaugeUp = false;
		
		// Each buff stat is the character's total stat times the skill's percentage, truncated to
		// int; for example power 123 with buff 15 gives 123*15/100f = 18.45, stored as 18.
		action.memoryData.skillData.buffMemoryStatus.power 
				= (int)( action.actionCharaData.totalStatus.power * selectSkill.skillData.buffMemoryStatus.power / 100f );
		action.memoryData.skillData.buffMemoryStatus.speed 
				= (int)( action.actionCharaData.totalStatus.speed * selectSkill.skillData.buffMemoryStatus.speed / 100f );
		action.memoryData.skillData.buffMemoryStatus.technique 
				= (int)( action.actionCharaData.totalStatus.technique * selectSkill.skillData.buffMemoryStatus.technique / 100f );
		action.memoryData.skillData.buffMemoryStatus.brain 
				= (int)( action.actionCharaData.totalStatus.brain * selectSkill.skillData.buffMemoryStatus.brain / 100f );
		action.memoryData.skillData.buffMemoryStatus.staminaMax 
				= (int)( action.actionCharaData.totalStatus.staminaMax * selectSkill.skillData.buffMemoryStatus.staminaMax / 100f );
		action.memoryData.skillData.buffMemoryStatus.jump 
				= (int)( action.actionCharaData.totalStatus.jump * selectSkill.skillData.buffMemoryStatus.jump / 100f );

		action.teamType = teamType;
		// マネージャーにデータを登録.
		battleMgr.setReservSupportData( action );

		// The remaining-use count is static and keyed by the memory's user ID, so enemy
		// reservations decrement the same table.
		BattleMgr.rresidualCountList[selectSkill.userMemoryID] -= 1;
	}

	// サポートウィンドウを表示する
	public void openSupportWindow( BattleDef.TeamType team = BattleDef.TeamType.MY_TEAM )
	{
		teamType = team;

		// For the enemy only teamType is recorded and no window opens; the reservation comes
		// through addReservSupportEnemy instead.
		if( team == BattleDef.TeamType.ENEMY_TEAM )
		{
			return;
		}

		gameObject.SetActive( true );
		// If the object was inactive, Unity has not run Start yet, so it is called here to find
		// the window and register the buttons before openWindow.
		if( supportSelect == null )
		{
			Start();
		}

		miniGameSetSceneType = BattleDef.MiniGameSetSceneType.SET_SUPPORT;
		
		supportSelect.openWindow();
	}

	// サポート選択選択ウィンドウを非表示にする
	public void closeWindow()
	{
		supportSelect.closeWindow();
		gameObject.SetActive( false );
	}

	// キャラ絆データからランダムで支援を取得する.
	// actionChara : アクションをするキャラ.
	// team        : 味方か敵か.
	public BondData searchRandomBondsSkill( CharaData actionChara, BattleDef.TeamType team )
	{
		BondData resultBond = null;
		List<BondData> bondList = new List<BondData>();
		BondData nullSkillBond = new BondData();
		// 必ず支援が発動するため.
		nullSkillBond.bondSkill = new Skill();
		// 先ずは送られた引数が正しいか.
		foreach( KeyValuePair< BattleDef.StandCharaPosType, Character > charaData in battleMgr.getTeam( team ).members )
		{
			if( actionChara.BondDataList.ContainsKey( charaData.Value.charaData.userCharaId ) 
			    && actionChara.BondDataList[charaData.Value.charaData.userCharaId].bondSkill != null )
			{
				BondData newBondData = new BondData();
				newBondData.bondSkill = new Skill();
				newBondData.bondSkill.setSkillData( actionChara.BondDataList[charaData.Value.charaData.userCharaId].bondSkill );

				if( newBondData.bondSkill.skillName == null || newBondData.bondSkill.skillName == string.Empty )
				{
					continue;
				}

				newBondData.partnerId = charaData.Value.charaData.userCharaId;
				bondList.Add( newBondData );
			}
		}

		if( bondList.Count != 0 )
		{
			// リストにデータがあるか.
			resultBond = bondList[ UnityEngine.Random.Range( 0, bondList.Count ) ];
		}

		return resultBond;
	}

	// ウィンドウのボタンを制御する。
	public void tapBtn()
	{
		// Both window buttons route here, and the button's object name decides the branch.
		switch( UIButton.current.name )
		{
			case "SupportOKBtn":
				// アクション選択選択ウインドウのOKボタンを押したとき
				selectSkill = supportSelect.getSelectMemoryData();
				selectAction = selectSkill.skillData.actionType;
				supportSelect.closeWindow();
				addReservSupport( null );

				// Releases the icon bundles that the window loaded for the character's memories.
				supportSelect.resetAssetData();

				miniGameSetSceneType = BattleDef.MiniGameSetSceneType.END;
				gameObject.SetActive( false );

				break;

			case "SupportCancelBtn":
				// アクション選択選択ウインドウのCancelボタンを押したとき

				// サポートの選択をキャンセルしたらバトルをすすめる前の状態に戻る
				miniGameSetSceneType = BattleDef.MiniGameSetSceneType.END;

				supportSelect.resetAssetData();

				gameObject.SetActive( false );

				// Cancel returns the battle to its earlier phase, restores the set-time object's
				// scale and re-enables the team's objects, which undoes whatever hid them when the
				// support step opened.
				BattleMgr.backBattlePhase();
				BattleMgr.setTime.gameObject.transform.localScale = Vector3.one;
				battleMgr.getTeam(teamType).setTeamObjEnable(true);
				
				break;
		}
	}
}
