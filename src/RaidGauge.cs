/*
 * A timing gauge whose marker bounces between 0 and 1 while m_IsPlay is set. The marker's
 * position, shaped by m_MoveThumbCurve, decides SUPER_SUCCESS, SUCCESS or MISS and the matching
 * bonus. Update moves and reflects the marker and counts each bounce at 0. OnValidate, called
 * every frame from Update, keeps the round time positive, shows the bounce count and recolors the
 * widgets. The static create picks the subclass for a position type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Raidの成功ゲージ 処理クラス
/// </summary>
public class RaidGauge : MonoBehaviour {

	//------- インスペクタから操作できるパラメータ定義 ------
    // ドンピシャ時のバーの割合 0～1
    [Range(0.0f,1.0f)]
	public float m_DonpishaVolume;
    // ナイス時のバーの割合 0～1
    [Range(0.0f, 1.0f)]
	public float m_NiceVolume;
    // ゲージマーカーの割合（操作しなくてよいよ） 0～1
    [Range(0.0f,1.0f)]
	public float m_MoveThumb;

    // ゲームが開始されているか 開始されていたら true
	public bool m_IsPlay;

	// 1周する秒数 振り返ると1周です
	public float m_OneRoundTime = 10.0f;
    // ゲージマーカーのアニメーションの調整
	public AnimationCurve m_MoveThumbCurve = AnimationCurve.Linear( 0.0f, 0.0f, 1.0f, 1.0f );

    // ゲージに反映したいWidget一覧
    public List<UIWidget> m_ColorTargets;

    // ゲージが行き来する回数
    public int m_RoundTrip;

    // ゲージが指す行き来回数
    public UILabel m_RoundTripLabel;

    // ゲージマーカーの進行量（符号が進行方向）
    protected float m_Vec = 1f;

	//______________________________________________________

	// 実際にゲージのマーカーの割合を返す
	public float MoveThumb {
        get {
            // The curve is applied to the raw position, so getScore and getResult see the shaped
            // value.
            return m_MoveThumbCurve.Evaluate(m_MoveThumb); ;
        }
	}

    /// <summary>
    /// インスペクタで ペインとゲージレイアウトを決めるだけで
    /// ゲージ生成から繋いでくれる
    /// </summary>
    public static RaidGauge create( Transform _parent, RaidDeckMemoryFrame.POSTYPE _postype )
    {
        RaidGauge raidGauge = null;
       
        // Any position type other than the four listed gets a SpikeGauge.
        switch( _postype )
        {
        case RaidDeckMemoryFrame.POSTYPE.SERVE:
            raidGauge = ServeGauge.create( _parent, Vector3.zero );
        break;
        case RaidDeckMemoryFrame.POSTYPE.BLOCK:
            raidGauge = BlockGauge.create( _parent, Vector3.zero );
        break;
        case RaidDeckMemoryFrame.POSTYPE.TOSS:
            raidGauge = TossGauge.create( _parent, Vector3.zero );
        break;
        case RaidDeckMemoryFrame.POSTYPE.RECEIVE:
            raidGauge = ReceiveGauge.create( _parent, Vector3.zero );
        break;
        default:
            raidGauge = SpikeGauge.create( _parent, Vector3.zero );
        break;
        }
        return raidGauge;
    }

    // ゲージ動作 
    protected virtual void Update()
    {
        // 再生中の場合
        if ( m_IsPlay && Time.deltaTime > 0.0f )
        {
            // 進行方向へ進む
            m_Vec = m_Vec / Mathf.Abs( m_Vec ) * Time.deltaTime / m_OneRoundTime * 2;
            // 進む
            m_MoveThumb += m_Vec;
            // 行き過ぎた場合
            if ( m_MoveThumb > 1.0f )
            {
                // 反転させる
                m_MoveThumb = 2.0f - m_MoveThumb;
                // m_Vec / |m_Vec| keeps only the sign, so each frame moves 2 * deltaTime /
                // m_OneRoundTime. With a round time of 10 and 0.5 s frames the step is 0.1, and a
                // pass out and back takes 10 seconds. Past 1 the overshoot is folded back, e.g.
                // 1.05 becomes 0.95, and the direction turns negative.
                if ( m_Vec > 0.0f )
                {
                    m_Vec *= -1.0f;
                }
            }
            
            // 後退した場合
            if (m_MoveThumb < 0.0f)
            {
                // 反転させる
                m_MoveThumb = 0.0f - m_MoveThumb;
                // Below 0 the position is mirrored, e.g. -0.03 becomes 0.03, and the direction
                // turns positive.
                if (m_Vec < 0.0f)
                {
                    m_Vec *= -1.0f;
                }

                // ゲーム中のバウンドの処理
                --m_RoundTrip;
                // Each bounce at 0 lowers m_RoundTrip. The gauge stops at 0 only when a round-trip
                // label exists and is active and the count has reached 0 or less, so without that
                // label it keeps bouncing.
                if (!(m_RoundTripLabel == null) && m_RoundTripLabel.gameObject.activeSelf && m_RoundTrip <= 0) {
                    m_MoveThumb = 0;
                    m_RoundTrip = 0;
                    m_IsPlay = false;
                }
            }
            // When one step is longer than the whole range, folding can still leave the marker
            // outside 0 to 1. In that case it jumps to a random position.
            if (m_MoveThumb > 1 || m_MoveThumb < 0) {
                m_MoveThumb = Random.value;
            }
        }
        // Runs every frame, playing or not, so the label and colors follow the current state.
        OnValidate();
	}
	
    // 更新が行われたときに動作するコール
	protected virtual void OnValidate() {
        // 怪しかったら大丈夫な値に戻す
        if (m_OneRoundTime <= 0.0f) m_OneRoundTime = 2.938736e-39f;

        // ゲージが指している回数表示
        if (!(m_RoundTripLabel == null)) m_RoundTripLabel.text = m_RoundTrip.ToString();

        // ゲージの色の変更反映
        colorUpdate();
	}

    /// <summary>
    /// ゲージの色変更反映
    /// </summary>
    public void colorUpdate() {
        // Only SUPER_SUCCESS turns the widgets red; SUCCESS and MISS both use white.
        if (m_ColorTargets != null) {
            Color color;
            // ドンピシャ (赤色で表示)
            if (getResult() == BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS) {
                color = Color.red;

                // ナイス
            } else if (getResult() == BattleDef.TOUCH_ACTION_RESULT.SUCCESS) {
                color = Color.white;

                // ドンピシャではありません(白色で表示)
            } else {
                color = Color.white;
            }
            foreach (var widget in m_ColorTargets) {
                widget.color = color;
            }
        }
    }
    
    /// <summary>
    /// このゲージのボーナスの割合を返す
    /// </summary>
	public float getBonus() {
        // Maps the current result to its bonus; MISS and any other result give MISS_BONUS.
        switch (getResult()) {
            case BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS:
                return RaidDef.DONPISHA_BONUS;
            case BattleDef.TOUCH_ACTION_RESULT.SUCCESS:
                return RaidDef.NICE_BONUS;
        }
        return RaidDef.MISS_BONUS;
    }

    /// <summary>
    /// ゲージの得点を返す (0～1) 何も引っ掛かっていなかったら 0
    /// </summary>
    public virtual float getScore() {
        return MoveThumb;
	}

	/// <summary>
    /// ゲージの結果を返す SUPER_SUCCESS、 SUCCESS、 MISS
	/// </summary>
    public virtual BattleDef.TOUCH_ACTION_RESULT getResult()
    {
        // score is the distance of the shaped marker from 1. With volumes 0.1 and 0.3, a marker at
        // 0.95 gives 0.05 and SUPER_SUCCESS, 0.8 gives 0.2 and SUCCESS, and 0.5 gives MISS. The
        // donpisha threshold is checked first, so it wins where both thresholds cover the score.
        float score = 1.0f - getScore();
        if (m_DonpishaVolume >= score)
        {
            return BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS;
        }
        if (m_NiceVolume >= score)
        {
            return BattleDef.TOUCH_ACTION_RESULT.SUCCESS;
        }

        return BattleDef.TOUCH_ACTION_RESULT.MISS;
    }
}
