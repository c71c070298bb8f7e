/*
 * Runs a support action as a memory cut-in followed by an optional bond cut-in. setSupportData
 * destroys any leftover effect and starts the waitAssetLoad coroutine, which queues asset bundles,
 * finds the bond partner, shows the memory cut-in, adds a team support buff and waits out the
 * cut-in's longest tween before calling startBondsCutIn. That method either ends at once when
 * there is no bond skill, or shows the bond cut-in, buffs the partner and hooks finishAction to
 * the tween's end. finishAction restores the header and footer, reports the skill to BattleMgr and
 * unloads the queued bundles. A separate counter, label and per-set flag dictionary track the
 * remaining support uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SupportBondsAction : MonoBehaviour {

	public enum SupportBondsPhase {
		START,
		MEMORY,	// メモリのカットイン
		BOND,	// 絆のカットイン
		END,
	}

	private SupportBondsPhase phase;
	private BattleMgr battleMgr;

	/// <summary>
	/// MAX means no position has been found yet; waitAssetLoad resets both and sets them only when
	/// a team member matches.
	/// </summary>
	private BattleDef.StandCharaPosType bondPosStart = BattleDef.StandCharaPosType.MAX;
	private BattleDef.StandCharaPosType bondPosEnd = BattleDef.StandCharaPosType.MAX;

	/// <summary>
	/// Bundles queued while loading; finishAction unloads each one by bundle name.
	/// </summary>
	private List<ASSET> assetDataList = new List<ASSET>();
	private int useOKTimeSupportCount;
	private GameObject effectObject;

	//　最前面表示用 
	private Dictionary<BattleDef.SetType, bool>  betweenSetSupportList = new Dictionary<BattleDef.SetType, bool>();

	public void setMgr( BattleMgr mgr ) {
		battleMgr = mgr;
	}

	//サポートメモリカットイン表示中にスキップできるようにしてみます
	void Update(){
		// Zeroing skipTimer makes the waiting loop in waitAssetLoad exit on its next frame,
		// skipping the memory cut-in; during the bond stage a click ends the whole action at once.
		if(Input.GetMouseButtonDown(0)){
			skipTimer = 0;
			if(phase == SupportBondsPhase.BOND){
				finishAction();
			}
		}
	}

	private BattleDef.ReservAction nowReservData;

	// アセットの読み込みを待ってるところ、table参照
	public IEnumerator waitAssetLoad( BattleDef.ReservAction reserv ) {
		phase = SupportBondsPhase.START;
		bondPosStart = BattleDef.StandCharaPosType.MAX;
		bondPosEnd = BattleDef.StandCharaPosType.MAX;
		battleMgr.getTeam(reserv.teamType).setTeamObjEnable(true);

		nowReservData = reserv;

		ASSET assetData;

		// メモリで使うアイコン用キャッシュ
		assetData = Utility.packageMemoryIconAssetData(
							AssetBundleDef.BundleNameType.MEMORY_L,
							nowReservData.memoryData,
							-1
						);
		this.assetDataList.Add( assetData );

		if( this.nowReservData.bondData != null ) {
			// キャラの絆スキルを参照するので、キャッシュにプレハブを読む
			if(nowReservData.actionCharaData.masterCharaId>0 && nowReservData.actionCharaData.masterCharaId<=999)
			{
				assetData = Utility.packageAssetData(
				                                     AssetBundleDef.BundleNameType.CHARA_BONDS,
				                                     nowReservData.actionCharaData.masterCharaId.ToString("d3")
				                                     );
				this.assetDataList.Add( assetData );
			}
			
			// bondData.partnerId holds a user chara id here; for my team it is matched through
			// AppMgr.charaDataList, otherwise against the enemy team's members.
			int partnerMasterCharaID = 0;
			foreach( int charaID in battleMgr.getTeam(reserv.teamType).memberIDList.Values ) {
				if( charaID == 0 ) continue;
				
				if( reserv.teamType == BattleDef.TeamType.MY_TEAM ) {
					CharaData chara = AppMgr.charaDataList[charaID];
					if( chara.userCharaId == nowReservData.bondData.partnerId ) {
						partnerMasterCharaID = chara.masterCharaId;
						break;
					}
				} else {
					foreach( Character chara in battleMgr.getTeam(BattleDef.TeamType.ENEMY_TEAM).members.Values ) {
						if( chara.charaData.userCharaId == nowReservData.bondData.partnerId ) {
							partnerMasterCharaID = chara.charaData.masterCharaId;
							break;
						}
					}
				}
			}
			
			if( partnerMasterCharaID != 0 ) {
				// partnerId is overwritten with the master id so the position search below and the
				// buff loop in startBondsCutIn compare master ids; if no partner was found it
				// keeps the user id.
				nowReservData.bondData.partnerId = partnerMasterCharaID;
				
				// 相手のキャラの絆スキルを参照するので、キャッシュにプレハブを読む
				assetData = Utility.packageAssetData(
			    	                                 AssetBundleDef.BundleNameType.CHARA_BONDS,
			        	                          	 partnerMasterCharaID.ToString("d3")
			                 	                    	);
				this.assetDataList.Add( assetData );
			}
			
			// If several members share a master id, the last one visited sets the position.
			foreach( KeyValuePair<BattleDef.StandCharaPosType,Character> chara in battleMgr.getTeam(reserv.teamType).members ) {
				if( chara.Value.charaData.masterCharaId == nowReservData.actionCharaData.masterCharaId ) {
					bondPosStart = chara.Key;
				}
				
				if( chara.Value.charaData.masterCharaId == nowReservData.bondData.partnerId ) {
					bondPosEnd = chara.Key;
				}
			}

		}

		SceneMgr mgr = AppMgr.getSceneBaseManager();
		// Switched back to false in finishAction.
		mgr.ixheaderEdit(true);
		mgr.ixfooterEdit(true);

		// メモリカットイン
		Skill nowSkill = reserv.memoryData.skillData;
		MiniGameSkill script = MiniGameSkill.copyInstance( this.transform, battleMgr.dummySkillSupport );
		script.setData( nowReservData.memoryData, nowSkill, 0, new Character.Status(), BattleDef.LOG_POWER_TYPE.ATTACK, false, reserv.actionCharaData.masterCharaId, reserv.teamType, BattleDef.TOUCH_ACTION_RESULT.NONE );
			
		effectObject = script.gameObject;
		
		phase = SupportBondsPhase.MEMORY;
		battleMgr.getTeam(reserv.teamType).addBuffTeam( Character.BuffType.SUPPORT, nowSkill, 0 );
		
		UITweener tween = Utility.getLongTimeTween( script.transform );
		// Wait length is the longest tween's delay plus duration, e.g. 0.5 + 2.0 gives 2.5 seconds
		// counted down per frame.
		this.skipTimer = tween.delay + tween.duration;
		while( this.skipTimer > 0 ) {
			this.skipTimer -= Time.deltaTime;
			yield return 0;
		}

		// 絆カットインへ
		startBondsCutIn();
	}

	private float skipTimer;
	// サポートセットの開始
	public void setSupportData( BattleDef.ReservAction reserv ) {
		// Removes the previous cut-in so two effects are not shown together.
		if( this.effectObject != null ) {
			GameObject.Destroy( this.effectObject );
		}
		StartCoroutine( waitAssetLoad( reserv ) );
	}
	
	// 絆カットインの開始
	public void startBondsCutIn() {
		if( this.effectObject != null ) {
			GameObject.Destroy( this.effectObject );
		}
		
		// Without a bond skill there is no second cut-in, so the action ends straight after the
		// memory stage.
		if( this.nowReservData.bondData == null || this.nowReservData.bondData.bondSkill == null ) {
			this.finishAction();
			return;
		}
		
		phase = SupportBondsPhase.BOND;
		
		BondsSkill nowSkill = new BondsSkill();
		nowSkill.setSkillData( this.nowReservData.bondData.bondSkill );
		nowSkill.partnerID = this.nowReservData.bondData.partnerId;
		nowSkill.charaID = this.nowReservData.actionCharaData.masterCharaId;
		MiniGameBond script = MiniGameBond.copyInstance( this.transform, battleMgr.dummyBondSupport );
		script.setData( nowSkill, 0, new Character.Status(), nowSkill.actionType, BattleDef.LOG_POWER_TYPE.ATTACK, false );
		effectObject = script.gameObject;
		
		// バフを使用元のキャラに適用
		foreach( Character chara in battleMgr.getTeam( this.nowReservData.teamType ).members.Values ) {
			if( chara.charaData.masterCharaId == nowSkill.partnerID ) {
				// A partner in the SP position gets the buff through the team's
				// addBuffMinStaminaChara; any other partner is buffed directly.
				if( chara.charaData.position == BattleDef.CharaPos.SP ) {
					battleMgr.getTeam(this.nowReservData.teamType).addBuffMinStaminaChara( Character.BuffType.BONDS, nowSkill );
				} else {
					chara.addBuffStatus( Character.BuffType.BONDS, nowSkill );
				}
			}
		}
		
		// The action ends when the bond cut-in's longest tween finishes, unless a click ends it
		// first.
		EventDelegate.Add( Utility.getLongTimeTween( script.transform ).onFinished, new EventDelegate.Callback(finishAction) );
	}
	
	// サポートセットの終了
	public void finishAction() {
		// Returns early when no cut-in effect is held.
		if( effectObject == null ) {
			return;
		}
		
		phase = SupportBondsPhase.END;
		
		if( this.nowReservData.teamType == BattleDef.TeamType.MY_TEAM ) {
			BattleMgr.setTime.gameObject.transform.localScale = Vector3.one;
		}
		
		SceneMgr mgr = AppMgr.getSceneBaseManager();
		mgr.ixheaderEdit(false);
		mgr.ixfooterEdit(false);
		
		GameObject.Destroy( effectObject );
		
		battleMgr.supportBondsSkill( nowReservData.memoryData.skillData, nowReservData.teamType );
		// Replaces the finished reservation with a default one.
		nowReservData = new BattleDef.ReservAction();
		
		foreach( ASSET data in assetDataList ) {
			AssetBundleManager.UnloadAssetBundle( data.bundleName );
		}

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Sets the remaining use count and rebuilds the dictionary with a false flag for each set from
	/// FIRST up to maxSetCount inclusive.
	/// </summary>
	public void resetBetweenSetSupportList(BattleDef.SetType maxSetCount, int count) {
		this.useOKTimeSupportCount = count;
		this.updateTimeCountLabel();
		this.betweenSetSupportList.Clear(); 
		for( BattleDef.SetType setCount=BattleDef.SetType.FIRST; setCount<=maxSetCount; setCount++ ) {
			this.betweenSetSupportList.Add(setCount,false);
		}
	}
	public bool getBetweeenSetSupport(BattleDef.SetType setCount) {
		bool ret = false;
		// The indexer throws KeyNotFoundException for a set not added by
		// resetBetweenSetSupportList.
		ret = this.betweenSetSupportList[setCount];
		return ret;
	}

	public void upUseSupportCount() {
		// Lowers the remaining use count by one and refreshes the label.
		this.useOKTimeSupportCount--;
		this.updateTimeCountLabel();
	}

	public int getUseSupportCount() {
		return this.useOKTimeSupportCount;
	}

	public UILabel timeCountLabel;
	public void updateTimeCountLabel() {
		// The label is optional; when it is not assigned only the count is kept.
		if(this.timeCountLabel == null) 
			return;
		this.timeCountLabel.text = this.useOKTimeSupportCount + "";
	}

}
