/// <summary>
/// Title定義クラス
/// </summary>
public class TitleDef
{
    /// <summary>
    /// 起動時の注意事項の表示時間
    /// </summary>
    public const float TITLE_CAUTION_DRAW_TIME  = 15f;

    /// <summary>
    /// メッセージPrefab名
    /// </summary>
    public static string MESSAGE_PREFAB_NAME    = "MessageModal";

    /// <summary>
    /// Title呼び出し間隔
    /// </summary>
    public static float TITLE_CALL_DELAY        = 1.0f;

    // ゲーム終了状態
    public enum GameEndingState
    {
        ON_SERVICE = 0, // 通常提供中
        ON_REFUND  = 1, // 返金対応中
        END_REFUND = 2, // 返金を終了
        ON_IMPORTANT_ANNOUNCE = 3, // 重要なお知らせあり(ログイン時)
        /// <summary>
        /// INIT is -1, outside the 0 to 3 range of the other states, so it never coincides with any
        /// of them.
        /// </summary>
        INIT = -1,      // 未取得(prelogin前)
    }

    // アプリバージョンチェックの結果(APIのレスポンス)
    public enum AppVerResultType
    {
        /// <summary>
        /// Numbering starts at 1, so an unassigned field of this type holds 0, which matches no
        /// member.
        /// </summary>
        NORMAL  = 1, // バージョン最新
        NEW     = 2, // 新バージョンあり
        INSPECT = 3, // メンテナンス中
    }

    // Login完了結果種別
    public enum LoginResultType
    {
        /// <summary>
        /// NONE is 0, so a default-initialised LoginResultType reads as NONE.
        /// </summary>
        NONE                 = 0,
        NORMAL               = 1,
        SELECT_NORMAL_OR_DEVICE = 2,
        DEVICE_ID_CHANGE     = 3,
        SELECT_NEW_OR_OLD    = 4,
        NEW                  = 5,
    }

    /// <summary>
    /// 新規or機種変更を選択する種別
    /// </summary>
    public enum SelectNewOrOldType
    {
        /// <summary>
        /// As in AppVerResultType, the value 0 names no member here, nor in
        /// SelectNormalOrDeviceType.
        /// </summary>
        NEW = 1,
        OLD = 2,
    }

    /// <summary>
    /// 通常or端末IDを選択する種別
    /// </summary>
    public enum SelectNormalOrDeviceType
    {
        NORMAL_ID = 1,
        DEVICE_ID = 2,
    }

    /// <summary>
    /// Both positions have x and z of zero; the device ID change text sits 100 units higher (y of
    /// 150 against 50).
    /// </summary>
    public static UnityEngine.Vector3 DEVICE_ID_NONE_POPUP_TEXT_POS     = new UnityEngine.Vector3(0f, 50f, 0f);
    public static UnityEngine.Vector3 DEVICE_ID_CHANGE_POPUP_TEXT_POS   = new UnityEngine.Vector3(0f, 150f, 0f);
}
