/*
 * Builds the cheer cut-in, fresh from a Resources prefab or by cloning a template and activating
 * the copy; both paths parent it and reset local position and scale. setData starts one
 * texture-loading coroutine per UITexture and sets the name and school sprites, and OnDestroy
 * drops the texture references.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 従者応援用カットインオブジェクトを設定します.
/// </summary>
public class CutInFriend : MonoBehaviour
{
	public UILabel friendNameLabel;					// 応援プレイヤーの名前
	public List<UITexture> texList = new List<UITexture>();
	public UISprite schoolBaseSprite;				// 学校のベースSprite

	/// <summary>
	/// 応援オブジェクトを作成する。
	/// </summary>
	static public CutInFriend createCutInFriend( Transform parentTrans )
	{
		CutInFriend cutIn = Instantiate<CutInFriend> ( Resources.Load<CutInFriend>("Prefab/Battle/Dynamic/CutInFriend") );
		cutIn.transform.parent           = parentTrans;
		cutIn.transform.localPosition    = Vector3.zero;
		cutIn.transform.localScale       = Vector3.one;

		return cutIn;
	}

	/// <summary>
	/// 従者用のデータを使って設定する
	/// </summary>
	static public CutInFriend copyInstance( Transform parentTrans, CutInFriend dummy )
	{
		CutInFriend cutIn = Instantiate<CutInFriend> ( dummy );
		cutIn.gameObject.SetActive( true );

		// シーンヒエラルキーに登録
		cutIn.transform.parent = parentTrans;

		// 位置と拡縮をリセット
		cutIn.transform.localPosition = Vector3.zero;
		cutIn.transform.localScale = Vector3.one;

		return cutIn;
	}

	/// <summary>
	/// データを設定.
	/// </summary>
	public void setData( ASSET assetData, string friendName , int schoolID )
	{
		// Each UITexture gets the same asset through its own coroutine on this object.
		foreach( var tex in this.texList )
		{
			StartCoroutine ( Utility.texture2DSetUITexture ( tex, assetData ) );
		}

		// 応援プレイヤーを表示
		this.friendNameLabel.text = AppMgr.battleData.cheerPlayerData.name + "の応援!";

		// 学校Sprite変更
		this.schoolBaseSprite.spriteName = BattleDef.TOUCH_ACTION_CUTIN_SCHOOL_SPRITE_NAME + string.Format("{0:00}" , schoolID ); 
	}

	private void OnDestroy()
	{
		// メモリーリーク対策
		foreach (var tex in this.texList)
		{
		    if (tex == null) {
		        continue;
		    }

			// Destroyed entries are skipped; the rest lose their texture reference.
			tex.mainTexture = null;
		}
	}
}
