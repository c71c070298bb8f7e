/*
 * Constants for tips shown while downloading: TipsData carries one tip's character ID and text,
 * and the fields set the refresh interval, list markers, count of fixed opening tips and gauge
 * settings.
 */
using UnityEngine;

/// <summary>
/// Tipsコンポーネント用Define
/// </summary>
public class TipsDef
{
	public struct TipsData
	{
		public int characterID;		//キャラクタ画像設定の際に使うID
		public string windowTitle;	//ウィンドウの上の部分
		public string title;		//その下の部分
		public string contents;		//説明文
	}

	//Tips更新間隔時間
	public const float TIPS_UPDATE_TIME = 5.0f;
	//Tips表示するのかを確認するときに使う始まりの文字
	public const string TIPS_STREAMING_INDEX_BEGIN = "<<Tipsデータ一覧>>\r\n";
	//Tips表示するのかを確認するときに使う終わりの文字
	public const string TIPS_STREAMING_INDEX_END = "\r\n<<Tipsデータ末尾>>";

	//ダウンロード時出すメッセージの中で最初の数個は固定のメッセージを出す
	public const int TIPS_START_DATA_COUNT = 3;

	//ゲージダウンロード 書く文字が徐々に増える用の時間
	public const float GAUGE_TYPE_WRITTER_TIME = 2.0f;

	//ゲージダウンロード時に出す題名
	public const string GAUGE_TITLE = "ダウンロード中";

	public static Vector3 GAUGE_POS = new Vector3(0.0f,-500.0f,0.0f);
	/// <summary>
	/// Placed 100 units below GAUGE_POS on y.
	/// </summary>
	public static Vector3 GAUGE_POS_TUTORIAL = new Vector3(0.0f,-600.0f,0.0f);
};
