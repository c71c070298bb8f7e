/// <summary>
/// Native purchase callback codes, the coin effect name prefix for success, and birthday popup
/// texts. BIRTHDAY_FORMAT is a custom DateTime pattern with a four-digit year and two-digit month
/// and day.
/// </summary>
public class PaymentDef
{
	// 不正終了パス(ネイティブ関数からの呼び出し値)
	public const string NAITIVE_CALL_BACK_TYPE_EXCEPTION = "0";	// 不正終了
	public const string NAITIVE_CALL_BACK_TYPE_ERROR = "2";		// 購入エラー

	// 成功時のコインエフェクト名
	public const string COIN_BACK_DEFAULT_NAME = "eff_kira_";

	public static string BIRTHDAY_POPUP_TEXT_FORMAT = "入力された誕生日は\n{0}です。\n\n未成年の方が仮想通貨又は\nコンテンツを購入する場合には、\n親権者の同意確認画面が表示されます。";	// 誕生日ポップアップテキストフォーマット
	public const string BIRTHDAY_POPUP_TEXT_NOT = "誕生日が入力されておりません。";	// 誕生日が入力されていない場合
	public const string BIRTHDAY_FORMAT = "yyyy年MM月dd日";	// 誕生日のフォーマット
}
