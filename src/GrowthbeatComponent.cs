/*
 * Sets up Growth Push when the object wakes. It picks Development or Production settings from the
 * develop-build flag of AppMgr, initializes the SDK, then requests and logs the device token.
 * After that it clears the badge, records a "Launch" event and sends device tags. The two
 * remaining non-empty methods take callbacks: one logs a custom intent extra and one renders a
 * message by its uuid.
 */
using UnityEngine;
using System;

public class GrowthbeatComponent : MonoBehaviour
{
	GrowthPush.Environment environment;
  bool isTokenSent;
  string applicationId = string.Empty;
  string credentialId = string.Empty;
  string senderId = string.Empty;
	string deviceToken = string.Empty;

	// Use this for initialization
  void Awake()
	{
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "【Growthbeat】初期化開始");
		// This local shadows the field of the same name, so the field keeps its default value and
		// only the local reaches Initialize.
		GrowthPush.Environment environment;
		if (AppMgr.GetDevelopBuildEnable())
		{
			environment = GrowthPush.Environment.Development;
		}
		else
		{
			environment = GrowthPush.Environment.Production;
		}

		switch (environment)
		{
			case GrowthPush.Environment.Development:
				// 開発環境
				applicationId	 = "YOUR_DEV_APPLICATION_ID";
				credentialId	 = "YOUR_CREDENTIAL_ID";
				senderId       = "YOUR_DEV_SENDER_ID";
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "【Growthbeat】環境設定：Development");
				break;
			case GrowthPush.Environment.Production:
				// 本番環境
				applicationId  = "YOUR_PROD_APPLICATION_ID";
				credentialId   = "YOUR_CREDENTIAL_ID";
				senderId       = "YOUR_PROD_SENDER_ID";
				AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "【Growthbeat】環境設定：Production");
				break;
			// Returning here skips every GrowthPush call below, so no initialization, token
			// request, badge clearing or event takes place.
			default:
				AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "【Growthbeat】環境設定失敗");
				return;
		}

    //アプリケーションの初期化
    //このアプリケーションに配信した通知を受け取るデバイスを識別するためのデバイストークンが取得できます。
    //この情報はアプリ実行中であればメモリ上に保存されます。
    //そのため、アプリケーションを実行しているときに1回だけ実行すれば良い処理です。
    GrowthPush.GetInstance().Initialize(applicationId, credentialId, environment);

    //AndroidとiOSの両方の端末から「GrowthPush.GetInstance().RequestDeviceToken」が呼ばれない限り、
    //通知の配信対象とすることが出来ません。

    //モバイル端末からデバイストークンの情報をGrowthPushに送信します。
    //この情報送信は常に行う必要はなく、下記の操作を行ったときに実行すれば良い処理です。
    //「アプリをインストールしたときに1回だけ実行する。」
    GrowthPush.GetInstance().RequestDeviceToken(senderId);

		//送信成功した場合、フラグを立てておく
		deviceToken = GrowthPush.GetInstance().GetDeviceToken();
    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "【Growthbeat】デバイストークン送信(Android)：" + deviceToken);
    isTokenSent = true;

    //アプリケーションを開くたびバッジ（アプリ右上の数字）をリセットします。

    //セグメントに活用することを目的として各端末にタグ情報を設定します。
    //配信担当者がセグメントを定義していない場合は、この情報を端末に適用しても全くの無意味です。

    //バッジ数をクリア
    GrowthPush.GetInstance().ClearBadge();

    //イベント計測
    GrowthPush.GetInstance().TrackEvent("Launch");

    //セグメント情報送信
    GrowthPush.GetInstance().SetDeviceTags();

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "【Growthbeat】初期化完了");
  }

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

  void OnDisable()
  {
  }

  //GrowthPushカスタムインテントで呼ばれる
  void HandleCustomIntent(string extra)
  {
    // Only logs: the extra string is written to the Unity console and not otherwise acted on.
    Debug.Log("Enter HandleCustomIntent");
    Debug.Log(extra);
  }

	void ShowMessage(string uuid)
	{
		Debug.Log("callback unity: " + uuid);
		// Passes the uuid received from the callback straight to RenderMessage without checking
		// it.
		GrowthPush.GetInstance().RenderMessage(uuid);
	}
}
