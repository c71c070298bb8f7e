/*
 * Plays a ball animation chosen by BallEffectType. start activates the ball object at the type's
 * index, loads a background texture into the UITexture at the same index, and returns a tween from
 * Utility. Instances come from a Resources prefab or a clone of a template. Every background
 * bundle loaded is recorded, and textures are detached before those bundles are unloaded on
 * destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniGameBall : MonoBehaviour {

	#region enum

	public enum BallEffectType {
		SLOW_LEFT_RIGHT = 0,
		SLOW_RIGHT_LEFT,
		
		SPEED_LEFT_RIGHT,
		SPEED_RIGHT_LEFT,
		
		FLOAT_LEFT_RIGHT,
		FLOAT_RIGHT_LEFT,

		RECEIVE_TOSS,
		
		DOWN_BACK,
		DOWN_FRONT,
		
		NET,
		TOUCH_NET,
		
		MAX
	}
	#endregion

	#region　Variable
	public List<GameObject>	ballList	= new List<GameObject>();
	public List<UITexture>	bgList		= new List<UITexture> ();
	public List<ASSET>		bgAssetList	= new List<ASSET> ();
	#endregion

	#region Unuty
	void OnDestroy ()
	{
		//BGアンロード
		foreach (UITexture loopTexture in bgList) {
			if (loopTexture == null)	continue;
			
			loopTexture.mainTexture = null;
		}
		foreach (ASSET loopBg in bgAssetList) {
			AssetBundleManager.UnloadAssetBundle (loopBg.bundleName);
		}

		Resources.UnloadUnusedAssets();
	}
	#endregion


	#region user method
	//MiniGameBallを生成する
	public static MiniGameBall createMiniGameBall (Transform parentTrans)
	{
		MiniGameBall ball = Instantiate (Resources.Load<MiniGameBall> ("Prefab/Battle/Dynamic/MiniGameBall"));

		ball.transform.parent		= parentTrans;
		ball.transform.localPosition	= Vector3.zero;
		ball.transform.localScale		= Vector3.one;

		return ball;
	}
	
	//MiniGameBallを複製して取り出す
	public static MiniGameBall copyMiniGameBall (
		Transform parentTrans, MiniGameBall dummy
	)
	{
		MiniGameBall hit = Instantiate (dummy);
		hit.gameObject.SetActive (true);

		hit.transform.parent		= parentTrans;
		hit.transform.localPosition	= Vector3.zero;
		hit.transform.localScale	= Vector3.one;
		
		return hit;
	}
	
	//アニメーションスタート
	public UITweener start (BallEffectType type) {
		gameObject.SetActive (true);
		// ballList and bgList need an entry at each type's numeric value. Example: NET uses index
		// 9.
		ballList [(int)type].SetActive (true);

		ASSET bgAsset = Utility.packageAssetData (
			AssetBundleDef.BundleNameType.BG,
			BattleDef.BATTLE_BG_NAME + "01"
		);
		// Each call adds an entry, so repeated starts lead to repeated unloads in OnDestroy.
		bgAssetList.Add (bgAsset);
		StartCoroutine (Utility.texture2DSetUITexture (bgList [(int)type], bgAsset));

		UITweener result = Utility.getLongTimeTween ( ballList [(int)type].transform );
		return result;
	}
	#endregion
}
