/*
 * Queues HTTP requests like WebClient, with two differences in recovery. Each entry carries a
 * fourth retry URL, and a reply that is not a JSON object re-queues the request once against that
 * URL before an error popup is shown. A timeout clears read_flg and sets waitRetry, which holds
 * the queue until retry resends the current entry. countPre records whether the one re-queue has
 * been used, and every callWebApi call resets it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  WEBサーバ通信
/// </summary>
public class WebClientPre : MonoBehaviour
{
	/// <summary>
	///  請求送信用
	/// </summary>
	/// <param name="text">受信データ</param>
	public delegate void CallBackMethod(string text);
	
	public WWW www;
	/// <summary>
	/// 0 means the re-queue after a non-JSON reply is still available; 1 means it has been used.
	/// callWebApi resets it, so any new enqueue re-arms it.
	/// </summary>
	public int countPre;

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

	//タイムアウト後のリトライ待ち
	private bool waitRetry = false;

	/// <summary>
	/// コンポーネント取得
	/// </summary>
	public static WebClientPre GetComponent()
	{
		GameObject gameObj = new GameObject();
		gameObj.name = "WebClientPre";
		return gameObj.AddComponent<WebClientPre>();
	}
	
	//アップデート
	private void Update()
	{
		if(read_flg)
		{
			//通信がタイムアウトしていないか確認
			timeOutTimer += Time.deltaTime;
			// There is no nowCoroutine check because read_flg is cleared below, so each timeout
			// fires once.
			if( timeOutTimer >= 61.0f )
			{
				StartCoroutine( AppMgr.SetError("time out ",SurfDef.ErrorType.SYSTEM_TIME_OUT,new EventDelegate(this,"retry")) );
				
				if(nowCoroutine != null)
				{
					//スタックしている場合がるのでリクエストをキャンセルする。
					StopCoroutine( nowCoroutine );
					nowCoroutine = null;
				}
				// A cleared read_flg stops the timer, and waitRetry keeps Update from starting the
				// next queued entry until retry clears it.
				read_flg = false;
				waitRetry = true;
			}
		}
		else if(!waitRetry && StackList.Count > 0)
		{
			//タイムアウトの時間リセット
			timeOutTimer = 0;
			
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
		waitRetry = false;
		// retry sets read_flg again when the coroutine starts, so timing resumes for the resent
		// entry.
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
	public void callWebApi(string url, CallBackMethod cb, WWWForm form = null, string url2 = null )
	{
		//リトライの対応
		countPre = 0;

		//チュートリアル中であればチュートリアル用のデータを参照する
		if( !TutorialMgr.Instance.isCleared() &&
			!url.Contains("tutorial") && !url.Contains("gasha") && !url.Contains("nameedit") &&
			!url.Contains("title") && !url.Contains("item/list")&& !url.Contains("memory/list") &&
			!url.Contains("deck/list") && !url.Contains("character/edit")&& !url.Contains("deck/alledit") &&
			!url.Contains("memory/mix") && !url.Contains("guild/firstcreate") )
		{
			// The tutorial rewrite and the training suffix work as in WebClient, e.g.
			// "a/index.php/b" becomes "a/tutorial/b.json".
			url = url.Replace("index.php","tutorial");
			//練習とバトルは読み込みデータが別れているので
			if(url.Contains("training/training"))
			{
				//チュートリアルの結果読み込みデータを設定
				string data = System.Text.Encoding.UTF8.GetString(form.data);
				// This requires a non-null form containing "gauge_result="; '3' gives "great", '2'
				// gives "success", and anything else gives "failed".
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
			url = url + ".json";
		}

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "callWebApi:" + url );
		if(form != null && AppMgr.sessionId != null)
		{
			form.AddField( "session_id", AppMgr.sessionId );
		}

		// The fourth entry is where a retry goes: url2, or url when url2 is null.
		StackList.Add( new object[] { url, cb, form, url2 ?? url } ); 
	}
	
	/// <summary>
	/// 通信実行箇所
	/// </summary>
	IEnumerator coroutine( object[] parameters )
	{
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
		
		yield return www;

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, www.url);

		// When ServerErrorCheck has only re-queued the request, the callback is skipped here; the
		// new entry carries the same callback, which runs if that attempt succeeds.
		if( !ServerErrorCheck() )
		{
			if( cb != null )
			{
				cb( www.text );//成功したらコールバックを返す
			}
		}
		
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
			//リトライ対応
			if( countPre == 0 )
			{
				countPre = 1;
				// nowReadData[0] is the entry now being processed, stored by Update when it
				// started.
				object[] failed = nowReadData[ 0 ];
				// The new entry uses the retry URL as both its URL and its retry URL and reuses
				// the form, which already has session_id. It skips callWebApi, so no tutorial
				// rewrite is applied, and it is appended after any already queued entries.
				StackList.Add( new object[] { failed[ 3 ], failed[ 1 ], failed[ 2 ], failed[ 3 ] } ); 
			}
			else
			{
				string msg = "通信エラーが発生しました。";
				if( AppMgr.GetDevelopBuildEnable() )
				{
					msg = "ServerErrorCheck json is null error=" + www.error + " url=" + www.url;
				}
				StartCoroutine( AppMgr.SetError(msg,SurfDef.ErrorType.SYSTEM_EXEPTION,null ,false));
				return true;
			}
			// Returning true without a popup leaves the re-queued attempt to report the outcome.
			return true;
		}
		
		// The reply must contain the key "error_info", or the indexer throws; a null value means
		// no error.
		var errorInfo = (System.Collections.IDictionary)json["error_info"];

		// A positive error_type marks a server error and is cast directly to SurfDef.ErrorType.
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
