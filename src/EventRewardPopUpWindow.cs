/*
 * Shows event rewards as icons in a grid inside a popup that scales in and out. setData fills an
 * empty grid and picks a layout by reward count. closeWindow empties the grid and deactivates the
 * object when the reverse tween ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventRewardPopUpWindow : MonoBehaviour {

	public TweenScale	tweenScale = null;
	public UIGrid 		itemGrid = null;
	public UIButton 	closeBtn = null;
	public ABSprite		BGSprite = null;
	public UILabel 		titleLabel = null;
	public UILabel 		explanatoryLabel = null;

	/**
	 * Close ボタンに登録する
	 */
	public void setCloseBtn( MonoBehaviour callBackObj, string callBackMethod ){

		EventDelegate.Add( closeBtn.onClick, new EventDelegate( callBackObj, callBackMethod ) );
	}

	/**
	 * 背景、Closeボタン、タイトル、説明文、報酬表示グリッドの
	 * それぞれの大きさと位置を変更する
	 */
	private void setPopUpView( TrainingDef.EventRewardPopUpViewType viewType ){
	
		//Sprite Width Height
		BGSprite.width = (int)TrainingDef.EVENT_REWARD_POPUP_VIEW[(int)viewType].bgSize.x;
		// Every size and position comes from the same table row, indexed by the enum value, so the
		// enum order must match the row order of TrainingDef.EVENT_REWARD_POPUP_VIEW.
		BGSprite.height = (int)TrainingDef.EVENT_REWARD_POPUP_VIEW[(int)viewType].bgSize.y;
		
		//各オブジェクト localPosition
		BGSprite.transform.localPosition = TrainingDef.EVENT_REWARD_POPUP_VIEW[(int)viewType].bgPosition;
		closeBtn.transform.localPosition = TrainingDef.EVENT_REWARD_POPUP_VIEW[(int)viewType].buttonPosition;
		titleLabel.transform.localPosition = TrainingDef.EVENT_REWARD_POPUP_VIEW[(int)viewType].titlePosition;
		explanatoryLabel.transform.localPosition = TrainingDef.EVENT_REWARD_POPUP_VIEW[(int)viewType].explanatoryPosition;
		itemGrid.transform.localPosition = TrainingDef.EVENT_REWARD_POPUP_VIEW[(int)viewType].gridPosition;
	}

	/**
	 * データ入れ込み（１回のみ）
	 */
	public void setData( List< TrainingDef.RewardData > rewardList, TrainingMgr sceneMgr ){

		// ポップアップのデータは一度でも生成されていたら表示を変えない
		if( itemGrid.transform.childCount != 0 ){
			return;
		}

		//報酬数によって背景、テキスト、Closeボタンの位置を設定
		if( rewardList.Count > 3 ){ setPopUpView( TrainingDef.EventRewardPopUpViewType.Reward5 ); }
		else { setPopUpView( TrainingDef.EventRewardPopUpViewType.Reward3 );  }

		// With four or more rewards the Reward5 layout was chosen above, otherwise Reward3; one
		// icon is then created under the grid per reward, and Reposition lays them out.
		foreach( TrainingDef.RewardData rewardData in rewardList ){

			RewardIcon ri = RewardIcon.createInstance( itemGrid.transform );
			ri.setData( rewardData, sceneMgr, null );
		}

		itemGrid.Reposition();
	}

	/**
	 * 各イベント用タイトル表示
	 */
	public void setEventType( EventData.EventType type ){
	
		titleLabel.text = EventData.EVENT_REWARD_POPUP_TITLE[(int)type];
	}

	/**
	 * ウィンドウが開く演出
	 */
	public void openWindow(){

		this.gameObject.SetActive( true );

		// Removes the deactivating handler that an earlier closeWindow left on the tween;
		// otherwise finishing the forward play would hide the popup it just opened.
		EventDelegate.Remove( tweenScale.onFinished, new EventDelegate.Callback( activeOff ) );
		tweenScale.PlayForward();
	}

	/**
	 * ウィンドウが閉じる演出
	 */
	public void closeWindow(){

		// ウィンドウが閉じる前に内部の子を削除
		for( int i = 0; i < itemGrid.transform.childCount; ++i ){

			// Unity's Destroy takes effect at the end of the frame, so childCount stays fixed
			// while this loop runs.
			Destroy( itemGrid.GetChild( i ).gameObject );
		}
		
		// activeOff is attached only for the closing play, so the object is deactivated when the
		// reverse tween finishes.
		EventDelegate.Add( tweenScale.onFinished, new EventDelegate.Callback( activeOff ) );
		tweenScale.PlayReverse();
	}

	/**
	 * ウィンドウを非表示化する
	 */
	private void activeOff(){
		
		this.gameObject.SetActive( false );
	}


}
