/*
 * Runs the support-selection window: the support-character slots, the grid of the selected
 * character's memories (skills) and the OK button. Taps go to tapChara, which rebuilds the memory
 * grid and disables OK, and tapMemory, which selects a memory that still has uses left and enables
 * OK. ActionSelect wires its own tapBtn to the OK/Cancel buttons through setButtonEvent and reads
 * the result back with getSelectChara and getSelectMemoryData. Icon bundles packaged while
 * browsing accumulate in memoryAssetList until resetAssetData unloads them.
 */
using UnityEngine;
using System.Collections.Generic;

//ウィンドウ内の情報
public class ActionSelectSupport : MonoBehaviour
{
	// サポートキャラリスト
	List< SelectSupportChara >		supportCharaList = new List<SelectSupportChara>();

	// サポート技リスト
	List< ActionMemoryWindow > 		actionMemoryList = new List<ActionMemoryWindow>();

	// スクロールビューで使用するグリッド
	UIGrid memoryGrid;

	// アセットパッケージ
	List< ASSET >					memoryAssetList = new List< ASSET >();

	// OKボタン.
	UIButton okBtn;

	// 選んだ記憶データ
	MemoryData selectMemoryData = null;

	// 選んだキャラデータ
	CharaData selectCharaData = null;

	//BattleMgrのデータなどを使用するため(リレー可能残数など)
	private BattleMgr battleMgr;

	void Awake ()
	{
		// サポートキャラListを取得
		GameObject charaListObj = gameObject.transform.FindChild( "CharaList" ).gameObject;
		// Each child of CharaList becomes a slot; its click delegate calls tapChara by name with
		// the slot itself bound as the first argument.
		for( int i = 0; i < charaListObj.transform.childCount; ++i )
		{
			SelectSupportChara tmpChara = charaListObj.transform.GetChild( i ).GetComponent<SelectSupportChara>();
			supportCharaList.Add( tmpChara );
			
			// ボタン登録
			UIButton btn = tmpChara.GetComponent<UIButton>();
			btn.onClick.Add( new EventDelegate( this, "tapChara" ) );
			EventDelegate.Parameter param = btn.onClick[ 0 ].parameters[ 0 ];
			param.obj = tmpChara;
		}

		battleMgr = AppMgr.getSceneBaseManager() as BattleMgr;
		memoryGrid = gameObject.transform.FindChild( "MemoryList/ScrollView" ).GetComponent<UIGrid>();
	}

	// ボタンイベントの登録
	public void setButtonEvent( ActionSelect actionSelect )
	{
		// OKボタン
		UIButton btn = gameObject.transform.FindChild( "SupportOKBtn" ).GetComponent<UIButton>();
		// OK and Cancel share one handler, which tells them apart by button name; okBtn is kept so
		// later taps can enable and disable it.
		EventDelegate.Add( btn.onClick, new EventDelegate.Callback( actionSelect.tapBtn ) );
		okBtn = btn;

		// キャンセルボタン
		btn = gameObject.transform.FindChild( "SupportCancelBtn" ).GetComponent<UIButton>();
		EventDelegate.Add( btn.onClick, new EventDelegate.Callback( actionSelect.tapBtn ) );
	}
	
	// 引継ぎしたキャラの情報をセットする
	// サポートキャラとベンチキャラを格納する
	public void setCharaData( List< CharaData > dataList )
	{
		// All slots are cleared first, so any slot past the end of dataList shows no character.
		foreach( SelectSupportChara rChara in supportCharaList )
		{
			rChara.setCharaData( null );
		}

		int i = 0;
		foreach( CharaData rData in dataList )
		{
			supportCharaList[i].setCharaData( rData );

			i++;
		}
	}
	
	// サポートキャラが押されたとき
	public void tapChara( SelectSupportChara chara, bool isForcing )
	{
		//すでに同じキャラが選択されているときには処理を行わない
		if( !isForcing && selectCharaData != null && selectCharaData.userCharaId == chara.charaData.userCharaId )
		{
			return;
		}

		foreach( SelectSupportChara supportChara in supportCharaList )
		{
			supportChara.setSelectFrameEnable( false );
		}

		chara.setSelectFrameEnable( true );

		// グリッドをリセット
		int num = memoryGrid.transform.childCount;
		for( int i = 0; i < num; i++ )
		{
			// Each child is detached before Destroy, because Destroy takes effect only at frame
			// end; detaching makes GetChild(0) return the next remaining child on the next pass.
			Transform grid = memoryGrid.transform.GetChild( 0 );
			grid.parent = null;
			GameObject.Destroy( grid.gameObject );
		}
		
		// 記憶Listをいったん空にする
		foreach( ActionMemoryWindow memory in actionMemoryList )
		{
			// The memory windows are detached and destroyed, and the list is emptied so tapMemory
			// only touches the windows built below.
			memory.gameObject.transform.parent = null;
			GameObject.Destroy( memory.gameObject );
		}

		actionMemoryList.Clear();
		
		foreach( int memoryID in chara.charaData.MemoryIDList )
		{
			MemoryData mem = AppMgr.memoryDataList[memoryID];
			
			// ビルド用メモリ一時保存
			// バトル終了後消去
			ASSET assetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_CUT, mem, -1  );
			
			// Packaged assets are only recorded here; they are released in resetAssetData after OK
			// or Cancel.
			memoryAssetList.Add( assetData );
		}

		// 記憶Listを挿入
		foreach( int memoryID in chara.charaData.MemoryIDList )
		{
			MemoryData memData = AppMgr.memoryDataList[ memoryID ];
			ActionMemoryWindow memory = ActionMemoryWindow.createActionMemoryWindow( memoryGrid.transform );
			ASSET assetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_CUT, memData, -1 );
			memory.setData( memData, assetData );
			memory.setRresidualCount( BattleMgr.rresidualCountList[ memoryID ] );
			
			// ボタン登録
			UIButton btn = memory.GetComponent<UIButton>();
			btn.onClick.Add( new EventDelegate( this, "tapMemory" ) );
			EventDelegate.Parameter param = btn.onClick[ 0 ].parameters[ 0 ];
			param.obj = memory;
			
			actionMemoryList.Add( memory );
			
			// A memory with no uses left is grayed out and marked as in use if any player-team
			// member is still buffed by the same master memory.
			if( BattleMgr.rresidualCountList[ memData.userMemoryID] <= 0)
			{
				// ここで、プレイヤーの場合、同じ記憶が発動済みかチェック
				if( memory.memoryData.userMemoryID == memData.userMemoryID )
				{
					memory.graySpriteEnable( true );
					bool flg = false;
					foreach(Character tmpChara in battleMgr.getTeam( BattleDef.TeamType.MY_TEAM ).members.Values)
					{
						if(tmpChara.isSupportBuffing(memory.memoryData.masterMemoryID))
						{
							flg = true;
							break;
						}
					}
					
					memory.setUsingObj(flg);
				}
			}
		}

		// デッキの持ち個数が5と仮定して、空きスロットを生成.
		int endNumber = chara.charaData != null ? chara.charaData.memoryEquipmentCount : 5;
		for( int i = memoryGrid.transform.childCount; i < endNumber; ++i )
		{
			ActionMemoryWindow memory = ActionMemoryWindow.createActionMemoryWindow( memoryGrid.transform );
			memory.transform.parent = memoryGrid.transform;
			memory.transform.localScale = Vector3.one;
			memory.setData( null, new ASSET() );
			memory.graySpriteEnable( true );
		}

		// 記憶Listを反映
		memoryGrid.Reposition();
		
		selectCharaData = chara.charaData;
		selectMemoryData = null;
		
		// OKボタンを使用不可にする
		okBtn.enabled = false;
		okBtn.setBtnColorInChild( Color.gray, true );
	}
	
	// 記憶を選択したとき
	public void tapMemory( ActionMemoryWindow memoryObj )
	{
		// 残数が０になっていたら無視
		if(  BattleMgr.rresidualCountList[memoryObj.memoryData.userMemoryID] <= 0)
		{
			return;
		}

		foreach( ActionMemoryWindow memory in actionMemoryList )
		{
			memory.selectEffectEnable( false );
		}

		memoryObj.selectEffectEnable( true );
		selectMemoryData = memoryObj.memoryData;

		// okボタンを使用可にする
		okBtn.enabled = true;
		okBtn.setBtnColorInChild( Color.white, true );
	}

	public void openWindow()
	{
		gameObject.SetActive( true );
		
		// 先頭onclickはキャパオーバーしてそうなので最初にboxCollider持っていそうの先頭キャラを
		SelectSupportChara firstChara = new SelectSupportChara();
		
		// このforでキャラがいないところ(キャラリストに入っていないところ)を判定するので、
		// ゲームオブジェクトからコンポーネント使っちゃだめ
		foreach( SelectSupportChara supportChara in supportCharaList )
		{
			if( supportChara == null || supportChara.charaData == null || supportChara.charaData.masterCharaId == 0 )
			{
				continue;
			}
			
			firstChara = supportChara;
			break;
		}
		
		// The first slot that holds a character is force-selected, so the grid is always built
		// when the window opens.
		tapChara( firstChara, true );
	}
	
	public void closeWindow()
	{
		gameObject.SetActive( false );
	}
	
	// 選択された記憶データを返す
	public MemoryData getSelectMemoryData()
	{
		return selectMemoryData;
	}
	
	// 選択されたキャラを返す
	public CharaData getSelectChara()
	{
		return selectCharaData;
	}
	
	// 選択されたキャラを返す
	public SelectSupportChara getSelectSupportChara()
	{
		SelectSupportChara chara = new SelectSupportChara();
		foreach( SelectSupportChara supportChara in supportCharaList )
		{
			// Slots are matched by master character ID, not by user ID as in tapChara.
			if( supportChara.charaData.masterCharaId == selectCharaData.masterCharaId )
			{
				chara = supportChara;
				break;
			}
		}
		return chara;
	}
	
	// アセット解放
	public void resetAssetData()
	{
		// With nothing packaged, this returns before the costly Resources.UnloadUnusedAssets call.
		if( memoryAssetList.Count <= 0 )
		{
			return;
		}

		// アセットパッケージをリリース
		foreach( ASSET go in memoryAssetList )
		{
			AssetBundleManager.UnloadAssetBundle( go.bundleName );
		}
		
		Resources.UnloadUnusedAssets();
		memoryAssetList.Clear();
	}
}
