/*
 * Builds the miss cut-in from a Resources prefab or a template clone, parenting it and resetting
 * position and scale. setData picks the action and school sprites by two-digit index and loads the
 * character's stand image into every UITexture, and OnDestroy clears those textures.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// MISS用カットインオブジェクトを設定します.
/// </summary>
public class CutInMiss : MonoBehaviour
{
	public ABSprite schoolSprite;				// 学校名Sprite
	public ABSprite actionSprite;				// スパイクorブロック画像Sprite
	public List<UITexture> charaTexList = new List<UITexture>();	// スタンドキャラ

	/// <summary>
	/// オブジェクトを作成する。
	/// </summary>
	static public CutInMiss createInstance( Transform parentTrans )
	{
		CutInMiss cutIn = Instantiate<CutInMiss> ( Resources.Load<CutInMiss>("Prefab/Battle/Dynamic/CutInMiss") );
		cutIn.transform.parent           = parentTrans;
		cutIn.transform.localPosition    = Vector3.zero;
		cutIn.transform.localScale       = Vector3.one;

		return cutIn;
	}

	/// <summary>
	/// 複製する
	/// dummyにはprefab内の要素を設定しておかないと動かないはず
	/// </summary>
	static public CutInMiss copyInstance( Transform parentTrans, CutInMiss dummy )
	{
		CutInMiss cutIn = Instantiate<CutInMiss> ( dummy );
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
	public void setData( CharaData charaData, BattleDef.ActionType action ) {

		// ミス画像を設定
		this.actionSprite.spriteName = BattleDef.LOG_ACTION_NAME + ( (int)action ).ToString ("d2" );
		// Action value 5 picks the name ending "05"; the sprite is then sized to its image's pixel
		// size.
		this.actionSprite.MakePixelPerfect ();

		// スタンドを表示
		schoolSprite.spriteName = BattleDef.TOUCH_ACTION_CUTIN_SCHOOL_SPRITE_NAME + charaData.schoolType.ToString( "d2" ); 
		// The stand bundle key is the master ID padded to three digits, e.g. 7 gives "007".
		ASSET assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_STAND, charaData.masterCharaId.ToString("d3"));
		foreach ( var chara in this.charaTexList ) {
			StartCoroutine ( Utility.texture2DSetUITexture ( chara, assetData ) );
		}
	}

	private void OnDestroy()
	{
		// メモリーリーク対策
		foreach (var tex in this.charaTexList)
		{
		    if (tex == null) {
		        continue;
		    }

			// Destroyed entries are skipped; the rest lose their texture reference.
			tex.mainTexture = null;
		}
	}
}
