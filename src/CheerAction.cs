/*
 * Runs a one-time cheer once setMgr has supplied the manager. tapCheer refuses a second cheer or a
 * character ID of 0, switches the phase to CHEER and calls startCheer. waitAssetLoad clones the
 * manager's template cut-in, loads the stand image, plays the voice and schedules finish after the
 * longest tween. finish destroys the cut-in, unloads its bundle and starts the tension-up
 * sequence; with SKIP_ENABLE set, a left click calls finish early.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 応援アクションクラス.
/// </summary>
public class CheerAction : MonoBehaviour
{
	private bool isCheered;					// 応援したフラグ
	private BattleMgr battleMgr;			// BattleMgrスクリプト
	private CutInFriend effectObject;		// 応援カットイン
	private ASSET assetData;				// 応援カットキャラバンドル

	/// <summary>
	/// 更新メソッド.
	/// </summary>
	private void Update()
	{
		// デバック機能が無効の場合は抜ける
		if( BattleDef.SKIP_ENABLE == false ) { return; }

		// マウスクリックが成功した場合
		if (Input.GetMouseButtonDown(0) )
		{
			if( effectObject == null ) { return; }

			// 即時終了
			finish();
		}
	}

	/// <summary>
	/// マネージャスクリプトを設定します.
	/// </summary>
	public void setMgr( BattleMgr mgr )
	{
		this.battleMgr = mgr;
	}

	/// <summary>
	/// 応援したフラグを取得する.
	/// </summary>
	public bool getIsCheer()
	{
		return this.isCheered;
	}

	/// <summary>
	/// 応援アクションを開始.
	/// </summary>
	public void tapCheer( CharaData charaData )
	{
		if( this.isCheered == true ) { return; }

		// キャラIDが存在しない場合は抜ける
		if( charaData.masterCharaId == 0 ) { return; }

		// 応援フェーズに変更
		BattleMgr.changeBattlePhase( BattleDef.Phase.CHEER );

		// 応援したフラグをON
		this.isCheered = true;

		// 応援開始
		this.startCheer( charaData );
	}

	/// <summary>
	/// 応援開始.
	/// </summary>
	public void startCheer(CharaData charaData)
	{
		// effectObject オブジェクトが存在していたら削除する。
		// 通常は、ここに処理が来ないので、置き忘れて動かしていただけ。
		if( this.effectObject != null && this.effectObject.gameObject != null )
		{
			GameObject.Destroy( this.effectObject.gameObject );
		}

		// キャラIDが存在しない場合
		if( charaData == null || charaData.masterCharaId == 0 )
		{
			// startCheer can be called directly, so a null or zero-ID character restores the
			// previous phase instead of leaving it at CHEER.
			BattleMgr.backBattlePhase();
			return;
		}

		// アセットロード待ち
		this.StartCoroutine( waitAssetLoad(charaData) );
	}

	/// <summary>
	/// アセットの読み終わりを待つ
	/// </summary>
	public IEnumerator waitAssetLoad( CharaData charaData )
	{
		// ロード開始
		this.assetData = new ASSET();
		// The stand bundle is keyed by the master ID padded to three digits, e.g. 12 gives "012".
		this.assetData = Utility.packageAssetData (
			AssetBundleDef.BundleNameType.CHARA_STAND ,
			charaData.masterCharaId.ToString("d3")
		);

		// カットインキャラクラスを生成する
		this.effectObject = CutInFriend.copyInstance ( transform, this.battleMgr.dummyCutInFriend );

		// カットインキャラのデータをセットする
		this.effectObject.setData (
			this.assetData ,
			AppMgr.battleData.cheerPlayerData.name ,
			charaData.schoolType
		);

		// 応援キャラのボイス再生
		this.StartCoroutine (
			this.battleMgr.playVoice( BattleDef.ActionType.NULL, charaData.masterCharaId, true )
		);

		// 応援カットインTween再生時間待ち
		UITweener longTween = Utility.getLongTimeTween( this.effectObject.transform );
		// finish runs after the longest tween's delay plus duration, e.g. 0.5 + 2.0 = 2.5 s.
		this.Invoke( "finish" , longTween.delay + longTween.duration );

		// There are no waits, so the whole coroutine runs in its first step.
		yield break;
	}

	/// <summary>
	/// 応援終了.
	/// </summary>
	public void finish()
	{
		// エフェクトが破棄されていたら何もしない
		if( effectObject == null ) { return; }

		// エフェクトを削除して終了
		GameObject.Destroy( this.effectObject.gameObject );
		// After a skip click the scheduled Invoke calls finish again; by then Unity compares the
		// destroyed cut-in equal to null, so the guard stops a second unload and tension-up.
		AssetBundleManager.UnloadAssetBundle( this.assetData.bundleName );
		Resources.UnloadUnusedAssets ();

		// 緊迫カットインに移行
		this.StartCoroutine( this.battleMgr.cheerTensionUp() );
	}
}
