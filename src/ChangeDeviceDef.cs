/*
 * Holds the fixed scene, input and result identifiers for moving game data to a new device, plus
 * the text shown on those screens. Each string array lines up entry for entry with one enum, so an
 * enum value cast to int selects its text. BACK_KEY_NAME follows SceneType, while CODE_BTN_NAME,
 * CODE_TEXT and INPUT_TYPE_LIMIT follow InputType, and both RESULT arrays follow
 * ResultExplanatoryType.
 */
using UnityEngine;

public class ChangeDeviceDef
{
	public enum SceneType
	{
		DEFAULT,			// デフォルト
		HELP,				// ヘルプ
		CODE_CONF,			// 機種変更コード確認
		CODE_CHECK,			// 機種変更コードチェック
		PRESENT_BOX,		// プレゼントBOX
	}

	public enum InputType
	{
		USER_ID,			// ユーザーID
		CODE,				// 機種変更コード
	}

	/// <summary>
	/// The six members line up with RESULT_TITLE_TXT and RESULT_EXPLANATORY_TXT, so a new member
	/// needs a string at the same position in both arrays.
	/// </summary>
	public enum ResultExplanatoryType
	{
		INPUT_ERROR,		// 入力エラー
		CHANGE_COMPLETE,	// 移行完了
		COPY,				// 機種変更コードをコピーしました
		USER_ID_NULL,		// ユーザーIDからの入力が空
		CODE_NULL,			// 機種変更コードからの入力が空
		SAME_USER_ID,		// 同じユーザーIDの場合の処理
	}
	
	/// <summary>
	/// CODE_CONF and CODE_CHECK share the same back-key text, so only the scene value tells them
	/// apart.
	/// </summary>
	public static string[] BACK_KEY_NAME = {
		"機種変更",			// DEFAULT
		"機種変更方法",		// HELP
		"機種変更確認",		// CODE_CONF
		"機種変更確認",		// CODE_CHECK
		"プレゼントボックス",	// PRESENT_BOX
	};
	public static string HELP_PROCESS = "機種変更パスワードの発行\n1：現在お使いの端末で「メニュー」→「機種変更」→「機種変更コードの発行」ページ内にて「発行する」ボタンを押すと、機種変更コードが発行されます。\n\n2：「ユーザーID」「機種変更コード」が表示されますので、大切に保管してください。\n\n※控えを取り忘れてしまった場合は、再度機種変更コードの発行を行ってください。新しいコードが発行され、古いコードは無効となります。\n\n機種変更パスワードの入力\n1：新端末で本アプリを新たにインストールしてください。\n\n2：タイトル画面上部の「機種変更」ボタンを押し、「機種変更」→「機種変更コードの入力」画面にて、「ユーザーID」と「機種変更コード」を入力します。\n\n3：データ移行が完了したら、「ニックネーム」「ランク」をご確認ください。\n";														  // ヘルプ
	public static string HELP_POINT = "1：異なるOS間の移行の場合は「飛翔コイン」の所持数を引き継ぐことはできません。ご注意ください。\n\n2：ゲーム内を進行中に移行した場合、進行中の場所に復帰することはできません。\n\n3：発行されたコードを第三者に教えたり、公開したりしないでください。これにより生じた損害の責任については運営チームでは負いかねます。\n\n4：発行するたびにパスワードが更新されます。パスワードは最新のもののみが有効となり、古いものは無効となります。\n\n5：移行が完了したコードは無効となります。\n\n6：同一端末へのデータ引き継ぎはできません。\n\n7：機種変更コード以外の引き継ぎ操作（PCによるデータバックアップ機能など）に関しては、動作保証の対象外となります。";	// ご注意
	public static string MAIL_SUBJECT = "[ハイキュー!!ドンピシャマッチ!!]機種変更コード";			// メール件名
	public const string INPUT_CAPTION_USER_ID = "ユーザーID入力";	// ユーザーID入力ラベル
	public const string INPUT_CAPTION_CODE = "機種変更コード入力";	// 機種変更コード入力ラベル
	/// <summary>
	/// Takes three format arguments in order: user ID, name and rank. Each bracketed hex tag sets
	/// the color of the text after it until the next tag.
	/// </summary>
	public static string CHANGE_CONF_STATUS_TXT = "[565656]下記ゲームデータをこの端末に移行します。\n間違いはありませんか？\n\n[565656]ユーザーID[AF8911]\n{0}\n\n[565656]名前\n[AF8911]{1}\n\n[565656]ランク\n[AF8911]{2}";	// 引き継ぐステータス
	/// <summary>
	/// Two entries, USER_ID then CHANGE_CORD, in InputType order; the values are casts of
	/// CommonDefine.StringFormat members, so they follow that enum's numbering.
	/// </summary>
	public static int[] INPUT_TYPE_LIMIT = { (int)CommonDefine.StringFormat.USER_ID, (int)CommonDefine.StringFormat.CHANGE_CORD };
	// 内容(文章)
	public static string[] CODE_BTN_NAME = {
		"機種変更コードの入力", // USER_ID
		"機種変更コードの発行", // CODE
	};
	public static string[] CODE_TEXT = {
		"この端末へ移行したいゲームデータの\nユーザーIDを入力してください。",	// USER_ID
		"この端末へ移行したいゲームデータの\n機種変更コードを入力してください。",// CODE
	};

	/// <summary>
	/// USER_ID_NULL, CODE_NULL and SAME_USER_ID all get the same title word, so only the
	/// explanatory text tells those errors apart.
	/// </summary>
	public static string[] RESULT_TITLE_TXT = {
		"入力エラー",
		"引き継ぎ完了",
		"確認",
		"エラー",
		"エラー",
		"エラー",
	};

	public static string[] RESULT_EXPLANATORY_TXT = {
		"ユーザーIDまたは機種変更コードが\n間違っています",			// INPUT_ERROR
		"機種変更コードを使ったデータの引き継ぎが完了しました",	// CHANGE_COMPLETE
		"機種変更コードをコピーしました。",							// COPY
		"ユーザーIDが空白です。",									// USER_ID_NULL
		"機種変更コードが空白です。",								// CODE_NULL
		"同じユーザーは引き継げません",								// SAME_USER_ID
	};
}
