/*
 * One row of the raid result list. setData stores the result data and fills the boss name, level,
 * end time and icon. The other setters toggle the win/lose labels, the claim button and the
 * claimed or not-joined markers, which the list sets from each reward state.
 */
using UnityEngine;

public class RaidGameResult : MonoBehaviour {

    // ゲームリザルトデータ
    public RaidDef.GameResultData m_gemeResultData;

    // UIクラス
    public UILabel m_NameLabel;
    public UILabel m_DateLabel;
    public ABSprite m_BossSprite;
    public UIButton m_GetBtn;
    public UILabel m_Win;
    public UILabel m_Lose;
    public GameObject m_AlreadyObj;
    public GameObject m_NotJoinObj;




    /// <summary>
    /// ゲーム結果設定処理
    /// </summary>
    public void setData(RaidDef.GameResultData _data) {
        // Keeps the data so the list can later read resultId and change rewardState on this row.
        m_gemeResultData = _data;
        m_NameLabel.text = m_gemeResultData.bossName + " Lv" + m_gemeResultData.lv;
        m_DateLabel.text = m_gemeResultData.bossAppearDate.ToString("yyyy/MM/dd HH:mm:ss") + " 試合終了";
        m_BossSprite.gameObject.SetActive(true);
        m_BossSprite.spriteName = RaidDef.BOSS_SPRITE_NAME + m_gemeResultData.iconId.ToString();
        m_Win.text = ServerDefine.Instance.getString("raid_def/raid_result_win");
        m_Lose.text = ServerDefine.Instance.getString("raid_def/raid_result_lose");
    }
    //勝敗設定
    public void setWinLose(int _winLose) {
        // Only 1 shows the win label; any other value shows lose. The labels are hidden by zero
        // scale rather than deactivated.
        if (_winLose == 1) {
            m_Win.transform.localScale = Vector3.one;
            m_Lose.transform.localScale = Vector3.zero;
        } else {
            m_Lose.transform.localScale = Vector3.one;
            m_Win.transform.localScale = Vector3.zero;
        }

    }

    //ボタン表示・非表示
    public void setDsp(bool _dspFlg) {
        m_GetBtn.gameObject.SetActive(_dspFlg);
    }
    //応援済み表示
    public void setAlreadyObj(bool _dspFlg) {
        m_AlreadyObj.SetActive(_dspFlg);
    }
    //参加無し表示
    public void setNotJoinObj(bool _dspFlg) {
        m_NotJoinObj.SetActive(_dspFlg);
    }
}
