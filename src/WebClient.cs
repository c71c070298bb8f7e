/*
 * Sends HTTP requests one at a time through a queue that Update drains. callWebApi rewrites the
 * URL while the tutorial is not cleared, adds the session id to POST forms, and appends {url,
 * callback, form}. Update starts the next entry only while read_flg is false. The coroutine sets
 * that flag, sends GET or POST, checks the reply with ServerErrorCheck, and calls the callback
 * only on success before clearing the flag. While the flag is set, Update counts time; at 61
 * seconds it shows a timeout error whose retry resends the entry kept in nowReadData. timeOutTimer
 * is static, so all instances share it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  WEBサーバ通信
/// </summary>
public class WebClient : MonoBehaviour
{
	/// <summary>
	///  請求送信用
	/// </summary>
	/// <param name="text">受信データ</param>
	public delegate void CallBackMethod(string text);
	
	/// <summary>
	/// This holds the current request; ServerErrorCheck reads it after the coroutine's yield.
	/// </summary>
	public WWW www;

	/// <summary>
	/// 読み込み済みか確認するフラグ
	/// </summary>
	private bool read_flg = false;
	
	/// <summary>
	/// コループチン格納領域
	/// </summary>
	private Coroutine nowCoroutine = null;
	
	/// <summary>
	/// 通信エラーのテキスト
	/// </summary>
	public string errorMessage = "ネットワークエラー";

	/// <summary>
	/// エラーを発生させるか設定するフラグ
	/// </summary>
	public bool riseError = true;
	
	/// <summary>
	/// スタックに積まれたリスト
	/// </summary>
	private List<object[]> StackList = new List<object[]>();
	
	/// <summary>
	/// 現在読み込み中のデータを格納しておく領域
	/// </summary>
	private List<object[]> nowReadData = new List<object[]>();
	
	//通信タイムアウト計測用
	private static float timeOutTimer = 0;

	/// <summary>
	/// コンポーネント取得
	/// </summary>
	public static WebClient GetComponent()
	{
		// Each call creates a new GameObject, so each caller gets its own client with its own
		// queue.
		GameObject gameObj = new GameObject();
		gameObj.name = "WebClient";
		return gameObj.AddComponent<WebClient>();
	}
	
	//アップデート
	private void Update()
	{
		if(read_flg)
		{
			//通信がタイムアウトしていないか確認
			timeOutTimer += Time.deltaTime;
			// The time is summed from deltaTime. Once the request is stopped, nowCoroutine is
			// null, so the timeout does not fire again until retry starts a new one.
			if( timeOutTimer >= 61.0f && nowCoroutine != null )
			{
				StartCoroutine( AppMgr.SetError("time out ",SurfDef.ErrorType.SYSTEM_TIME_OUT,new EventDelegate(this,"retry")) );
				
				if(nowCoroutine != null)
				{
					//スタックしている場合がるのでリクエストをキャンセルする。
					StopCoroutine( nowCoroutine );
					nowCoroutine = null;
				}
				// The flag stays set so the queue waits while the timeout popup is up, until the
				// retried request finishes.
				read_flg = true;
			}
		}
		else if(StackList.Count > 0)
		{
			//タイムアウトの時間リセット
			timeOutTimer = 0;
			
			// The string-named overload passes a single argument, so the whole entry array goes as
			// one object. That name also lets StopCoroutine(nowCoroutine) cancel it. The entry is
			// kept in nowReadData for retry before it leaves the queue.
			nowCoroutine = StartCoroutine( "coroutine", (object)StackList[ 0 ] );
			nowReadData.Clear();
			nowReadData.Add(StackList[ 0 ]);
			StackList.RemoveAt( 0 );
		}
	}

	/// <summary>
	/// リトライ
	/// </summary>
	public void retry()
	{
		//現在通信中のシーン上に表示されているクルクルを再度表示
		AppMgr.getSceneBaseManager().openCircleLoading(0.502f);
		//タイムアウトの時間リセット
		timeOutTimer = 0;
		// The retry resends the same entry, including a form that already has session_id added.
		nowCoroutine = StartCoroutine( "coroutine", (object)nowReadData[ 0 ] );
	}

	/// <summary>
	/// スタックしている情報を消す
	/// </summary>
	public void StackClear()
	{
		if( StackList.Count <= 0) return;
		StackList.Clear();
	}

	/// <summary>
	/// APIをコール
	/// </summary>
	/// <param name="url">請求URL</param>
	/// <param name="cb">コールバック関数</param>
	public void callWebApi(string url, CallBackMethod cb, WWWForm form = null)
	{
		//チュートリアル中であればチュートリアル用のデータを参照する
		if( !TutorialMgr.Instance.isCleared() &&
			!url.Contains("tutorial") && !url.Contains("gasha") && !url.Contains("nameedit") &&
			!url.Contains("title") && !url.Contains("item/list")&& !url.Contains("memory/list") &&
			!url.Contains("deck/list") && !url.Contains("character/edit")&& !url.Contains("deck/alledit") &&
			!url.Contains("memory/mix") && !url.Contains("guild/firstcreate") )
		{
			// Tutorial requests point to static JSON, e.g. "a/index.php/b" becomes
			// "a/tutorial/b.json".
			url = url.Replace("index.php","tutorial");
			//練習とバトルは読み込みデータが別れているので
			if(url.Contains("training/training"))
			{
				//チュートリアルの結果読み込みデータを設定
				string data = System.Text.Encoding.UTF8.GetString(form.data);
				// This reads the one character after "gauge_result=" in the URL-encoded form body,
				// e.g. "gauge_result=3" gives '3' and the suffix "great". It requires a non-null
				// form that contains that field.
				char result = data[data.IndexOf("gauge_result") + "gauge_result=".Length];
				switch(result)
				{
					case '3':
					{
						url = url + "great";
						break;
					}
					case '2':
					{
						url = url + "success";
						break;
					}
					default:
					{
						url = url + "failed";
						break;
					}
				}
				
				//競技の結果読み込みデータを設定
				url = url + "_" + TutorialMgr.Instance.m_SelectSchoolType.ToString();
			}
			// The suffix comes last, after any result and school suffix, e.g. "…training/training"
			// + "great" + "_" + school type + ".json".
			url = url + ".json";
		}

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "callWebApi:" + url );
		// Only POST forms get session_id; GET requests are sent without it.
		if(form != null && AppMgr.sessionId != null)
		{
			form.AddField( "session_id", AppMgr.sessionId );
		}
		// This only queues the request; Update starts it on a later frame, after any earlier
		// entries.
		StackList.Add( new object[] { url, cb, form} ); 
	}
	
	/// <summary>
	/// 通信実行箇所
	/// </summary>
	IEnumerator coroutine( object[] parameters )
	{
		// Setting the flag first blocks Update from starting another request and starts the
		// timeout count.
		read_flg = true;
		
		string url = (string)parameters[ 0 ];
		CallBackMethod cb = (CallBackMethod)parameters[ 1 ];
		WWWForm form = (WWWForm)parameters[ 2 ];
		
		//POSTか判別
		if( form == null )
		{
			www = new WWW( url );
		}
		else
		{
			www = new WWW( url, form );
		}
		
		// Execution pauses here until the download finishes or fails.
		yield return www;

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, www.url);

		// On any error ServerErrorCheck has already shown a popup, and the callback is skipped.
		if( !ServerErrorCheck() )
		{
			if( cb != null )
			{
				cb( www.text );//成功したらコールバックを返す
			}
		}
		
		// Clearing the flag lets Update start the next queued entry on its next frame.
		read_flg = false;
	}

	/// <summary>
	///  サーバーへの通信結果確認を行う関数
	/// </summary>
	/// <remarks>
	///  サーバーへの通信結果を解析、エラーの場合はエラーハンドリング関数へ遷移し処理を終了させる
	/// </remarks>
	/// <returns>エラーが発生したか</returns>
	private bool ServerErrorCheck()
	{
		// WWWの結果を取得
		if( null == www )
		{
			string msg = "通信エラーが発生しました。";
			if( AppMgr.GetDevelopBuildEnable() )
			{
				msg = "ServerErrorCheck www is null";
			}
			StartCoroutine( AppMgr.SetError(msg,SurfDef.ErrorType.SYSTEM_EXEPTION,null ,false));
			return true;
		}
		else if( null == www.text || string.Empty == www.text )
		{
			string msg = "通信エラーが発生しました。";
			if( AppMgr.GetDevelopBuildEnable() )
			{
				msg = "ServerErrorCheck text is null error=" + www.error + " url=" + www.url;
			}
			StartCoroutine( AppMgr.SetError(msg,SurfDef.ErrorType.SYSTEM_EXEPTION,null ,false));
			return true;
		}

		// WWWのmessageからJSONデータをパース
		var json = MiniJSON.Json.Deserialize( www.text ) as Dictionary<string, object>;
		if(null == json)
		{
			string msg = "通信エラーが発生しました。";
			if( AppMgr.GetDevelopBuildEnable() )
			{
				msg = "ServerErrorCheck json is null error=" + www.error + " url=" + www.url;
			}
			StartCoroutine( AppMgr.SetError(msg,SurfDef.ErrorType.SYSTEM_EXEPTION,null ,false));
			return true;
		}
		
		// The reply must contain the key "error_info", or the dictionary indexer throws; a null
		// value there means no error.
		var errorInfo = (System.Collections.IDictionary)json["error_info"];

		// A positive error_type marks a server error, and its number is cast directly to
		// SurfDef.ErrorType.
		if( errorInfo != null && Convert.ToInt32( errorInfo[ "error_type" ] ) > 0 )
		{
			//エラー種別が取得できれば、ソレに合わせたポップアップを開く
			SurfDef.ErrorType type = (SurfDef.ErrorType) Convert.ToInt32( errorInfo[ "error_type" ] );
			string message  = (string)errorInfo[ "message" ];

			StartCoroutine( AppMgr.SetError(message, type,null, true ) );
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	///  現在スタックに残っているWEBAPI実行数を取得する
	/// </summary>
	/// <returns>
	///  現在スタックに残っているWEBAPI実行数を返す
	/// </returns>
	public int getApiStackCount()
	{
		return StackList.Count;
	}
		
}
