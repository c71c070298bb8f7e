/*
 * Static helpers shared by UI code: coroutines that download atlases and textures through
 * AssetLoader and put them on NGUI widgets, builders that turn asset types and names into ASSET
 * bundle and asset names, recursive tween control over a transform hierarchy, text formatting for
 * times, status differences, NGUI colour tags and line wrapping, and Android or iOS calls for
 * storage, clipboard and permissions. The download coroutines must be run with StartCoroutine or
 * yielded from another coroutine. MemoryData tagging follows the same rarity and addition rule in
 * packageMemoryIconAssetData and setTagToObjectWithMemoryData.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions ;
using System.Linq;

/// <summary>
/// ユーティリティクラス
/// </summary>
public class Utility : MonoBehaviour {
	// 1 Mega 
	private const int MEGA_BTYES = 1048576;

	/// <summary>
	/// Atlas読み込み処理
	/// </summary>
	/// <param name="sprite">UI</param>
	/// <param name="asset">読み込みデータ</param>
	/// <param name="assetName">スプライト名</param>
	public static IEnumerator AtlasSpriteSet(
		UISprite sprite,
		ASSET asset,
		string assetName
		)
	{
		UIAtlas Obj = null;
		// Waits for the download; the callback stores the result in Obj, which the lines below
		// assign even if it is still null.
		yield return AssetLoader.Instance.DownloadCoroutine<UIAtlas>( asset.bundleName, asset.name, ( UIAtlas Temp )=>{
			Obj = Temp;
		});
		sprite.atlas = Obj;
		sprite.spriteName = assetName;
		yield return 0;
	}

	public static IEnumerator AtlasSpriteSetUIButton(
		UISprite sprite,
		UIButton button,
		ASSET asset,
		string assetName
		)
	{
		UIAtlas Obj = null;
		yield return AssetLoader.Instance.DownloadCoroutine<UIAtlas>( asset.bundleName, asset.name, ( UIAtlas Temp )=>{
			Obj = Temp;
		});
		sprite.atlas = Obj;
		sprite.spriteName = assetName;
		// Also makes the loaded sprite the button's normal state, so hover and release do not
		// switch back to the previous sprite.
		button.normalSprite = assetName;
		yield return 0;
	}

	/// <summary>
	/// Texture2D読み込み処理
	/// </summary>
	/// <param name="texture">テクスチャ</param>
	/// <param name="asset">読み込みデータ</param>
	/// <param name="isSnap">画像ジャストフィット</param>
	/// <param name="cb">リソース読み込み後のコールバック</param>
	public static IEnumerator texture2DSetUITexture(
		UITexture texture,
		ASSET asset,
		bool   isSnap     = false,
		bool   isLoadObj  = true,
		Vector3? snapSize = null,
		EventDelegate.Callback cb = null,
		bool bDestroyBG = false
	)
	{
		GameObject loadObj = null;
		if( isLoadObj ) {
			// Any earlier spinner is destroyed first, so repeated calls on the same texture leave
			// a single "CircleLoading" child.
			Transform loading = texture.gameObject.transform.FindChild("CircleLoading");
			if( loading != null )
				MonoBehaviour.Destroy( loading.gameObject );
			loadObj = MonoBehaviour.Instantiate( Resources.Load<GameObject>( "Prefab/Common/CircleLoading" )) as GameObject;
			// The prefab's own UIPanel is removed so the spinner draws as part of the texture's
			// panel.
			MonoBehaviour.Destroy( loadObj.GetComponent<UIPanel>() );
			loadObj.name = "CircleLoading";
			loadObj.transform.parent = texture.transform;
			loadObj.transform.localScale = Vector3.one;
			if( snapSize != null ) {
				loadObj.transform.localScale = (Vector3)snapSize;
			}
			loadObj.transform.localPosition = Vector3.zero;
			loadObj.transform.FindChild("BG").gameObject.SetActive( false );
			if( bDestroyBG && loadObj.transform.FindChild("BG") != null ) MonoBehaviour.Destroy( loadObj.transform.FindChild("BG").gameObject );
			loadObj.SetActive( true );
		}

		Texture2D tex = null;
		yield return AssetLoader.Instance.DownloadCoroutine<Texture2D>( asset.bundleName, asset.name, ( Texture2D temp )=>{
			tex = temp;
		});

		// The asset callback runs before the null check, so tags from packageMemoryIconAssetData
		// are set even when the download yields no texture.
		if(asset.afterLoadCallBack!=null)
			if(texture!=null)
				asset.afterLoadCallBack(texture.gameObject);

		// When no texture arrives the coroutine stops here, leaving the spinner in place and never
		// calling cb.
		if( tex == null ) yield break;

		texture.mainTexture = tex;

		if( loadObj != null ) {
			MonoBehaviour.Destroy( loadObj );
		}

		if( isSnap ) {
			if( texture == null ) yield break;
			texture.MakePixelPerfect();
		}

		if( cb != null ) {
			cb();
		}
	}


	/// <summary>
	/// floatをint:int形式に変換
	/// </summary>
	/// <param name="time">floatの時間</param>
	/// <returns>変換した時間</returns>
	public static string calcTimeView( float time )
	{
		string view_time = ""; 

		// Example: 3725.5 seconds gives iMinute 62, iSec 5 and iHour 1, shown as "1:2:05"; under
		// an hour, 125 gives "2:05". Minutes are zero-padded in neither form.
		int iMinute = ( int )( time / 60 );
		int iSec    = ( int )( time % 60 );
		int iHour   = ( int )(iMinute / 60);

		view_time = iMinute.ToString() + ":" + iSec.ToString( "00" );

		if( iHour > 0 )
		{
			view_time = iHour.ToString() + ":" + (iMinute % 60).ToString() + ":" + iSec.ToString( "00" );
		}

		return view_time;
	}

	/// <summary>
	/// floatをint:int形式に変換(クリアタイム用)
	/// </summary>
	/// <param name="time">floatの時間</param>
	/// <returns>変換した時間</returns>
	public static string calcTimeViewSecondMilliSecond( float time )
	{
		string view_time = ""; 

		int iSec = (int)time;
		// The second field is hundredths of a second, truncated: 12.345 gives 12 and 34, shown as
		// "12:34".
		int iMilliSec = (int)( ( time - iSec ) * 100 );

		view_time = iSec.ToString("d2") + ":" + iMilliSec.ToString("00");

		return view_time;
	}

	/// <summary>
	/// メモリー系の画像リソースダウンロード
	/// </summary>
	/// <param name="type">BundleNameType</param>
	/// <param name="memoryData">WithBCD（MemoryData）</param>
	/// <param name="addition">加算値（負数の場合はmemoryDataの値）</param>
	/// <returns></returns>
	public static ASSET packageMemoryIconAssetData(
		AssetBundleDef.BundleNameType type,
		MemoryData memoryData,
		int addition = -1
	)
	{
		if( addition < 0 ) {
			// A negative addition, the default, means the value stored in memoryData is used.
			addition = memoryData.addition;
		}
		ASSET data = new ASSET();
		// The asset key is the ID padded to five digits, so ID 42 gives "00042".
		string key = memoryData.masterMemoryID.ToString("d5");
		if( memoryData.rarity >= SurfDef.RARITY_MAX && addition >= MemoryDef.RARITY6_NEED_ADDITION ) {
			if(AppMgr.m_MemoryEffectTypeList.Values.Any(v => v.Contains(memoryData.masterMemoryID))) {
				data.afterLoadCallBack = delegate(GameObject obj) {
					obj.tag  = "RaritySixRaidMemory";
				};
			} else {
				// Top-rarity memories not in the effect list load a separate asset with an "a"
				// suffix, such as "00042a", and get no tag callback.
				key += "a";
			}
		} else {
			// Every memory below the rarity and addition thresholds is reset to "Untagged" once
			// its texture loads.
			data.afterLoadCallBack = delegate(GameObject obj) {
				obj.tag  = "Untagged";
			};
		}
		data.bundleName = AssetBundleDef.BUNDLE_NAME[ ( int )type ] + key;
		data.name = key;

		return data;
	}

	/// <summary>
	/// ASSET再パッケージしてるだけ
	/// </summary>
	/// <param name="type">アセットバンドルタイプ</param>
	/// <param name="assetName">アセット名またはAB名</param>
	/// <returns>パッケージ化後ASSET</returns>
	public static ASSET packageAssetData(
		AssetBundleDef.BundleNameType type,
		string assetName
	)
	{
		ASSET data = new ASSET();

		// The bundle name is the type's prefix followed by the asset name, while the asset name
		// inside the bundle is the bare name.
		data.bundleName = AssetBundleDef.BUNDLE_NAME[ ( int )type ] + assetName;
		data.name = assetName;

		return data;
	}

	/// <summary>
	/// ASSET再パッケージしてるだけ,サイズも含まれてる名前を入れる
	/// </summary>
	/// <param name="type">アセットバンドルタイプ</param>
	/// <param name="assetName">アセット名またはAB名</param>
	/// <returns>パッケージ化後ASSET</returns>
	public static ASSET packageSecondAssetData(
		AssetBundleDef.BundleNameType type,
		string secondKeyName,
		string assetName
	)
	{
		ASSET data = new ASSET();

		// The bundle name joins prefix, second key and asset name with "_", while the asset inside
		// it is looked up by assetName alone.
		data.bundleName = AssetBundleDef.BUNDLE_NAME[ ( int )type ] + secondKeyName + "_" + assetName;
		data.name = assetName;

		return data;
	}

	/// <summary>
	/// ATLASリソースをパッケージする
	/// </summary>
	/// <param name="assetName">アトラス名</param>
	/// <returns>ASSETデータ郡</returns>
	public static List<ASSET> packageAtlasData(
		string assetName )
	{
		List<ASSET> list = new List<ASSET>();

		// Each full atlas name becomes one entry, whose bundle name is its snake-case form from
		// ABSprite.ToSnake.
		List<string> fullName = ABSprite.GetFullAtlasNames( assetName );
		foreach( string _fullName in fullName )
		{
			ASSET data = new ASSET();
			data.bundleName = ABSprite.ToSnake( _fullName );
			data.name = _fullName;
			list.Add( data );
		}

		return list;
	}

	/// <summary>
	/// ロングTweenの取得、取得できない場合はnullを返す
	/// </summary>
	/// <param name="obj">調べる対象GameObjectTransform</param>
	/// <returns>長時間のTween（子階層を含んでの評価）</returns>
	public static UITweener getLongTimeTween(
		Transform obj
	)
	{
		// An inactive object returns null without checking its children, so a hidden branch is
		// skipped entirely.
		if( !obj.gameObject.activeSelf )
		{
			return null;
		}

		//最も長いTweenを探す（子階層を含んで）
		UITweener tween = null;
		UITweener[] tweens = obj.GetComponents<UITweener>();
		if( tweens != null && tweens.Length != 0 )
		{
			for( int num = 0 ; num < tweens.Length ; ++num )
			{
				if( !tweens[num].gameObject.activeSelf )
				{
					continue;
				}

				if( !tweens[num].enabled )
				{
					continue;
				}

				//LOOPは無視する
				if( tweens[num].style != UITweener.Style.Once )
				{
					continue;
				}

				//Null対応
				if( tween == null )
				{
					tween = tweens[num];
				}
				else if( tween.duration + tween.delay < tweens[num].duration + tweens[num].delay  )
				{
					tween = tweens[num];
				}
			}
		}

		for( int num = 0 ; num < obj.transform.childCount ; ++num )
		{
			UITweener tmpTween = getLongTimeTween( obj.transform.GetChild( num ) );
			if( tmpTween == null )
			{
				continue;
			}

			if( tween == null || tmpTween.duration + tmpTween.delay > tween.duration + tween.delay )
			{
				tween = tmpTween;
			}
		}

		return tween;
	}

	/// <summary>
	/// 子階層を含んだTweenの実行
	/// </summary>
	/// <param name="obj"></param>
	public static void activeAllTween(
		Transform	obj,
		bool		onceOnly = true,
		bool		isActive = true
	)
	{
		if( !obj.gameObject.activeSelf )
		{
			return;
		}

		UITweener[] tweens = obj.GetComponents<UITweener>();
		if( tweens != null && tweens.Length != 0 )
		{
			for( int num = 0 ; num < tweens.Length ; ++num )
			{
				if( !tweens[num].gameObject.activeSelf )
				{
					continue;
				}

				// With onceOnly false, looping tweens are restarted too.
				if( tweens[num].style != UITweener.Style.Once	&&
					onceOnly
				)
				{
					continue;
				}

				// Every matching tween restarts from factor 0; with isActive false it is left
				// reset and disabled instead of played.
				tweens[num].tweenFactor = 0;
				tweens[num].ResetToBeginning();
				if( isActive )
				{
					tweens[num].PlayForward();
				}
				else
				{
					tweens[num].enabled = false;
				}

			}
		}

		for( int num = 0 ; num < obj.transform.childCount ; ++num )
		{
			activeAllTween( obj.transform.GetChild( num ), onceOnly, isActive );
		}
	}

	/// <summary>
	/// 子階層を含んだTweenの最終修正値
	/// </summary>
	/// <param name="obj"></param>
	public static void endAllTween(
		Transform	obj
	)
	{
		if( !obj.gameObject.activeSelf )
		{
			return;
		}

		UITweener[] tweens = obj.GetComponents<UITweener>();
		if( tweens != null && tweens.Length != 0 )
		{
			for( int num = 0 ; num < tweens.Length ; ++num )
			{
				if( !tweens[num].gameObject.activeSelf )
				{
					continue;
				}

				// Jumps each tween to its end state, whether the tween is enabled or not.
				tweens[num].tweenFactor = 1.0f;
			}
		}

		for( int num = 0 ; num < obj.transform.childCount ; ++num )
		{
			endAllTween( obj.transform.GetChild( num ) );
		}
	}

	/// <summary>
	/// 子階層を含んだTweenのリセット値
	/// </summary>
	/// <param name="obj"></param>
	public static void resetAllTween(
		Transform	obj
	)
	{
		// Unlike the other tween helpers, there is no activeSelf check, so inactive objects and
		// their children are reset too.
		UITweener[] tweens = obj.GetComponents<UITweener>();
		if( tweens != null && tweens.Length != 0 )
		{
			for( int num = 0 ; num < tweens.Length ; ++num )
			{
				tweens[num].ResetToBeginning();
				if( tweens[num] is TweenAlpha )
				{
					UIWidget widget = tweens[num].GetComponent< UIWidget >();
					TweenAlpha alphaTweens = tweens[num] as TweenAlpha;
					// Only alpha tweens with no delay have their widget's alpha set to the start
					// value now; delayed ones keep their current alpha until they start.
					if( widget != null &&
						alphaTweens.delay == 0.0f )
					{
						widget.alpha = alphaTweens.from;
					}
				}
			}
		}

		for( int num = 0 ; num < obj.transform.childCount ; ++num )
		{
			resetAllTween( obj.transform.GetChild( num ) );
		}
	}

	/// <summary>
	/// アクティブ化とTween
	/// </summary>
	/// <param name="tweens"></param>
	public static void playForward(
		List<UITweener> tweens
	)
	{
		foreach( UITweener tween in tweens )
		{
			// Each tween restarts from the beginning before playing forward.
			tween.tweenFactor = 0.0f;
			tween.PlayForward();
		}
	}

	/// <summary>
	/// JSONエラー分を表示
	/// </summary>
	/// <param name="errorJson"></param>
	/// <returns></returns>
	public static string calcErrorMsg( IDictionary	errorJson )
	{
		string	view_time = string.Empty; 
		
		// Reads only the "message" entry of the error dictionary.
		view_time = (string)errorJson["message"];

		return view_time;
	}

	public static string checkMessageText( string _checkText )
	{
		if( _checkText != string.Empty )
		{
			string _tempText = _checkText;
			//リストにある文字列の削除
			string[] str = { "\r", "\n", "　", " ", "　" };
			foreach( string v in str )
			{
				_tempText = _tempText.Replace( v, string.Empty );
			}

			// Text made up only of line breaks and half- or full-width spaces is returned as
			// empty; any other text is returned unchanged, including its whitespace.
			if( _tempText == string.Empty )
			{
				_checkText = string.Empty;
			}
		}
		return _checkText;
	}

	/// <summary>
	/// BBCod除去
	/// </summary>
	/// <param name="self">テキスト</param>
	/// <returns>BBCod除去後テキスト</returns>
	public static string RemoveBBCodes( string self )
	{
        self = Regex.Replace(self, @"\[\-\]", string.Empty, RegexOptions.IgnoreCase );
        // Removes NGUI colour tags of six or eight hex digits and the "[-]" closing tag, so
        // "[ff0000]Hi[-]" becomes "Hi"; with IgnoreCase, the upper-case patterns match the same
        // tags again.
        self = Regex.Replace(self, @"\[[0-9a-f]{8}\]", string.Empty, RegexOptions.IgnoreCase);
        self = Regex.Replace(self, @"\[[0-9a-f]{6}\]", string.Empty, RegexOptions.IgnoreCase);
        self = Regex.Replace(self, @"\[[0-9A-F]{8}\]", string.Empty, RegexOptions.IgnoreCase);
        self = Regex.Replace(self, @"\[[0-9A-F]{6}\]", string.Empty, RegexOptions.IgnoreCase);
        return self;
	}

	/// <summary>
	/// ベクター角度変換
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static float GetAngle(
		Vector3 a,
		Vector3 b
	)
	{
		// Vector2.Dot takes only x and y, so z is ignored; 57.29578 converts radians to degrees.
		float tmpRot   = Mathf.Acos( Vector2.Dot( a.normalized, b.normalized ) );
		float getAngle = 57.29578f * tmpRot;

		// A positive z in the cross product gives a negative result: a = (1,0,0) and b = (0,1,0)
		// give 90 degrees, returned as -90.
		if( Vector3.Cross( a, b ).z > 0.0f )
		{
			getAngle = -getAngle;
		}

		return getAngle;
	}

	/// <summary>
	/// 文字→ベクター変換
	/// </summary>
	/// <param name="str"></param>
	/// <returns></returns>
	public static Vector3? ToVector( string str )
	{
		// Missing parts default to 0, so "1,2" gives (1,2,0); parts past the third are ignored.
		string[] tmp = str.Split( ',' );
		float  x = tmp.Length > 0 ? float.Parse( tmp[ 0 ] ) : 0;
		float  y = tmp.Length > 1 ? float.Parse( tmp[ 1 ] ) : 0;
		float  z = tmp.Length > 2 ? float.Parse( tmp[ 2 ] ) : 0;

		return new Vector3( x, y, z );
	}

	/// <summary>
	/// ランダム計算
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="list"></param>
	/// <param name="waits"></param>
	/// <returns></returns>
	public static T RandomChoice<T>(
		List<T> list,
		List<long> waits = null
	) where T : class
	{
		long wait_sum = 0;
		if( waits == null ) {
			waits = new List<long>();

			for( int i = 0; i < list.Count; ++i ) {
				waits.Add( 1 );
			}
		}

		// Rewrites the waits list in place into running totals: weights [1,3] become [1,4] with a
		// sum of 4, and the caller's list is changed too.
		for( int i = 0; i < waits.Count; ++i ) {
			wait_sum += waits[ i ];
			waits[ i ] = wait_sum;
		}

		T item = null;
		long randam = (long)UnityEngine.Random.Range( 0.0f, (float)wait_sum );
		for( int i = 0; i < waits.Count; ++i ) {
			// The first running total above the roll wins: with [1,4], a roll of 0 picks item 0
			// and 1 to 3 picks item 1; a null item passes the choice to the next item whose total
			// is higher.
			if( waits[ i ] > randam && list.Count > i && list[ i ] != null ) {
				item = list[ i ];
				break;
			}
		}
		return item;
	}

	/// <summary>
	/// ラベルのWrap
	/// </summary>
	/// <param name="label">ラベル</param>
	/// <param name="orgText">オリジナルテキスト</param>
	/// <returns>Wrap後テキスト</returns>
	public static string convWrapTex( UILabel label, string orgText )
	{
		// Wrap処理改変
		string retText = orgText;

		// 改行コードは統一
		string getText = retText.Replace("\r\n", "\n");

		// Wrapで行頭に置かない文字
		string syntaxCharsTop = "、。";

		// Repeats until the label's own wrap leaves the whole text unchanged, so each pass may
		// move characters and change the next pass's breaks.
		while( true )
		{
			string[] lines = getText.Split('\n');
			string getWrapText = string.Empty;
			string tempText = string.Empty;
			for(int i = 0; i < lines.Length; ++i){
				if(i > 0)
					tempText += "\n";

				string pstLine = lines[i];

				// A false return from Wrap is treated as no change, and the line is copied as it
				// is.
				if (!label.Wrap(pstLine, out getWrapText))
					getWrapText = pstLine;
				if (getWrapText.Equals(pstLine))
				{
					tempText += pstLine;
					continue;
				}

				string[] wraps = getWrapText.Split ('\n');
				string lineText = string.Empty;
				for(int j = 0; j < wraps.Length; ++j){
					string line = wraps [j];

					string  topChk = line[0].ToString();
					// When a wrapped line would start with "、" or "。", the last character of the
					// previous line moves down in front of it, so punctuation never begins a line.
					if( lineText.Length > 0  &&
						syntaxCharsTop.IndexOf(topChk) >= 0
					)
					{
						string posUpDown = lineText.Substring(lineText.Length-1,1 );
						lineText = lineText.Substring(0, lineText.Length-1);
						line = posUpDown + line;
					}

					if(lineText.Length > 0)
						lineText += "\n";

					lineText += line;
				}

				tempText += lineText;
			}

			getText = tempText;

			if (!label.Wrap(getText, out getWrapText))
				getWrapText = getText;

			if (getText.Equals(getWrapText)) {
				break;
			}
		}

		retText = getText;

		return retText;
	}

	/// <summary>
	/// 数字を加算した場合の減算してした場合の色変え処理
	/// </summary>
	/// <param name="statusAfter">ベース値</param>
	/// <param name="statusBefore">加算数値（エレメント一致、シンパシーレベルアップ等）</param>
	/// <returns></returns>
	public static string charaChangeValue( int statusAfter, int statusBefore, out string diff )
	{
		string status = statusAfter.ToString();
		diff = string.Empty;
		int percent = statusAfter - statusBefore;

		// When the values are equal, diff stays empty and no bracket is built.
		if( percent == 0	) { return status; }

		if( percent > 0		)
		{
			diff = TeamOrganizeDef.STATUS_COLOR_UP + diff + "(+";
		}
		else if( percent < 0	)
		{
			diff = TeamOrganizeDef.STATUS_COLOR_DOWN + diff + "(-";
		}
		else
		{
			diff = TeamOrganizeDef.STATUS_COLOR_EQUAL + diff + "(+";
		}
		
		// The difference is capped at 99999 and closed with "[-]": after 120 and before 100 give
		// the up colour followed by "(+20)[-]".
		diff += ( Mathf.Abs( percent ) > 99999 ? "99999" : Mathf.Abs( percent ).ToString() ) + ")" + "[-]";
		return status;
	}


	/// <summary>
	/// メモリ容量取得処理
	/// </summary>
	/// <returns></returns>
	public static int getMobileStorageMb()
	{
		// 9999 stays the result on iOS and on any other platform; only Android replaces it.
		int result = 9999;

		// 取得対象端末を判定
		switch( Application.platform )
		{
			// Android系
			case RuntimePlatform.Android:
				// JAVAプラグインインスタンス作成
				
				AndroidJavaObject jo = new AndroidJavaObject( "com.cross.storage" );
				// The long from the Java plugin is divided by 1048576 before the cast to int.
				result = (int)( jo.CallStatic<long>( "storageAvailableMb" ) / MEGA_BTYES );
				jo.Dispose();
			break;

			// iOS
			case RuntimePlatform.IPhonePlayer:
				break;

			// その他
			default:
				AppMgr.DebugLog( SurfDef.DebugLogType.INFO, "NO_MOBILE" );				// No mobile（想定外のプラットフォーム）
				break;
		}

		AppMgr.DebugLog( SurfDef.DebugLogType.INFO, "storageSize = " + result + "MB" );	// メモリ容量（MB表記）を表示
		return result;
	}

	/// <summary>
	/// クリップボード格納処理
	/// </summary>
	/// <param name="stringText">コピーする文字</param>
	public static void setClipBoard( string stringText )
	{
		// 取得対象端末を判定
		switch( Application.platform )
		{
			// Android系
			case RuntimePlatform.Android:
				// Unityセットアップ
				AndroidJavaClass	jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
				AndroidJavaObject	activity = jc.GetStatic< AndroidJavaObject >( "currentActivity" );
				
				// JAVA Activity に対して処理（特に重要）
				activity.Call( "runOnUiThread", new AndroidJavaRunnable( () => {
					
					// ContextへJavaインスタンスを生成
					AndroidJavaObject clipService =	activity.Call< AndroidJavaObject >( "getSystemService", "clipboard" );
					
					// ClipDateへJavaインスタンスを生成
					AndroidJavaClass	clipData = new AndroidJavaClass( "android.content.ClipData" );
					
					AndroidJavaObject	clip = clipData.CallStatic< AndroidJavaObject >( "newPlainText", "simple text", stringText );
					
					// クリップボード設定
					clipService.Call( "setPrimaryClip", clip );
				} ) );
				break;
			
			// iOS
			case RuntimePlatform.IPhonePlayer:
				Clipboard.SetClipboard( stringText );						// クリップボード設定
				break;

			// その他
			default:
				AppMgr.DebugLog( SurfDef.DebugLogType.INFO, "NO_MOBILE" );	// No mobile（想定外のプラットフォーム）
				break;
		}
	}

	#region 端末アクセス権限チェック

	/// <summary>
	/// 端末アクセス権限チェックの全て
	/// </summary>
	/// <returns>端末アクセス権限保持は true / それ以外は false</returns>
	public static bool PermissionCheckAll()
	{
		// Platforms other than Android always report every permission as granted.
		if( Application.platform != RuntimePlatform.Android )
		{
			return true;
		}

		// All four permissions must be granted; checking stops at the first one that is not.
		return PermissionCheck( "android.permission.READ_EXTERNAL_STORAGE" ) && PermissionCheck( "android.permission.WRITE_EXTERNAL_STORAGE" )
			&& PermissionCheck( "android.permission.GET_ACCOUNTS" ) && PermissionCheck( "android.permission.READ_PHONE_STATE" );
	}

	/// <summary>
	/// アプリ詳細の設定へ飛ばす
	/// </summary>
	public static void InetntAppDetailsSettings()
	{
		if( Application.platform != RuntimePlatform.Android )
		{
			return;
		}

		AndroidJavaClass	jc			= new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
		AndroidJavaClass	settings	= new AndroidJavaClass( "android.provider.Settings" );
		AndroidJavaClass	uri			= new AndroidJavaClass( "android.net.Uri" );
		AndroidJavaClass	context		= new AndroidJavaClass( "android.content.Context" );
		AndroidJavaObject	Activity	= jc.GetStatic< AndroidJavaObject >( "currentActivity" );

		AndroidJavaObject	intent		= new AndroidJavaObject( "android.content.Intent" );
		intent.Call< AndroidJavaObject >( "setAction",	settings.GetStatic< string >( "ACTION_APPLICATION_DETAILS_SETTINGS" ) );
		// The "package:" URI with this app's bundle identifier makes the settings screen open on
		// this app's details page.
		intent.Call< AndroidJavaObject >( "setData",	uri.CallStatic< AndroidJavaObject >( "parse", "package:" + Application.bundleIdentifier ) );

		Activity.Call( "startActivity", intent ); 

		intent.Dispose();								//後始末
		Activity.Dispose();								//上に同じ
	}

	/// <summary>
	/// 特定の権限のチェック
	/// </summary>
	/// <param name="permission">チェックしたい　Permission</param>
	/// <returns>権限あり true 権限なし　　false</returns>
	public static bool PermissionCheck( string permission )
	{
		// Each using block releases its Java reference on exit, including the early return when
		// the permission is granted.
		using( AndroidJavaObject ajo = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) ) 
		{
			using( AndroidJavaObject Activity = ajo.GetStatic< AndroidJavaObject >( "currentActivity" ) ) 
			{
				using( AndroidJavaObject Context	= new AndroidJavaClass( "android.support.v4.content.ContextCompat" ) )
				{
					int	tag = Context.CallStatic< int >( "checkSelfPermission", new object[]{ Activity , permission } );

					// PERMISSION_GRANTED
					if( tag == 0 ) { return true; }
				}
			}
		}
		return false;
	}
	#endregion
	#region 念着タグの付与

	/// <summary>
	/// 念着タグの付与の共通部分
	/// </summary>
	/// <param name="obj">aObject</param>
	/// <param name="data">MemoryData</param>
	public static void setTagToObjectWithMemoryData( GameObject obj, MemoryData data )
	{
		// Resetting first means an object reused for another memory loses any earlier special tag.
		obj.tag = "Untagged";

		// Same rule as packageMemoryIconAssetData: top rarity, enough addition, and the ID present
		// in some effect-type list.
		if( data.rarity >= SurfDef.RARITY_MAX && data.addition >= MemoryDef.RARITY6_NEED_ADDITION && AppMgr.m_MemoryEffectTypeList.Values.Any( v=> v.Contains( data.masterMemoryID ) ) )
		{
			obj.tag = "RaritySixRaidMemory";
		}
	}

	#endregion

	/// <summary>
	/// click可能ステータスの変更
	/// </summary>
	/// <param name="button"></param>
	/// <param name="isActive"></param>
	public static void SetButtonStatus( UIButton button, bool isActive )
	{
		// ボタンを選択不可に設定
		button.GetComponent<BoxCollider>().enabled = isActive;
		// ボタンの色、表示を変更
		if( isActive ){
			button.defaultColor = Color.white;
			button.disabledColor = Color.white;
			button.pressed = Color.white;
			button.hover = Color.white;
			// The first child of the button must hold a UILabel, whose text colour follows the
			// button state.
			button.transform.GetChild( 0 ).GetComponent<UILabel>().color = Color.white;
		} else {
			button.defaultColor = Color.gray;
			button.disabledColor = Color.gray;
			button.pressed = Color.gray;
			button.hover = Color.gray;
			button.transform.GetChild( 0 ).GetComponent<UILabel>().color = Color.gray;
		}
		// Passing true applies the new colour at once instead of tweening to it.
		button.UpdateColor( true );
	}
}
