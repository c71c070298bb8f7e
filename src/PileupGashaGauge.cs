using UnityEngine;

/// <summary>
/// Shows the bonus point gauge and its labels. The maximum is labelled as the ★5 reward threshold.
/// </summary>
public class PileupGashaGauge : MonoBehaviour
{
	/// <summary>
	/// ゲージ
	/// </summary>
	public UISprite gaugeBar;

	/// <summary>
	/// 現在のポイントラベル
	/// </summary>
	public UILabel nowPointLabel;
	/// <summary>
	/// 最大ポイントのラベル
	/// </summary>
	public UILabel maxPointLabel;
	
	/// <summary>
	/// ポイント名のラベル
	/// </summary>
	public UILabel pointNameLabel;

	/// <summary>
	/// 現在ポイントの表記文字列
	/// </summary>
	private const string NOW_POINT_FORMAT = "現在：{0:N0}Pt";
	/// <summary>
	/// 最大ポイントの表記文字列
	/// </summary>
	private const string MAX_POINT_FORMAT = "★5報酬：{0:N0}Pt";

	/// <summary>
	/// 現在地点
	/// </summary>
	/// <param name="nowPoint">現在のポイント</param>
	/// <param name="maxPoint">最大ポイント</param>
	public void Set(int nowPoint, int maxPoint)
	{
		// A maximum of 0 or less leaves the bar as it is, which avoids dividing by zero. The
		// labels are still updated.
		if(gaugeBar != null && maxPoint > 0)
		gaugeBar.fillAmount = (float)nowPoint / (float)maxPoint;

		nowPointLabel.text = string.Format(NOW_POINT_FORMAT, nowPoint);
		maxPointLabel.text = string.Format(MAX_POINT_FORMAT, maxPoint);
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
