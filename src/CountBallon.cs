/*
 * Shows an unread-count balloon. The label text and the background width follow the number of
 * digits, and the balloon hides itself when the count is zero or negative.
 */
using UnityEngine;

/// <summary>
/// 未読数バルーンクラス.
/// </summary>
public class CountBallon : MonoBehaviour
{
	#region private変数.
	private UISprite bgSprite;
	private UILabel countLabel;
	private int count;
	#endregion

	#region メモリ管理系関数.
	/// <summary>
	/// 変数の初期化
	/// </summary>
	void Awake()
	{
		// コンポーネントの取得
		bgSprite = this.gameObject.GetComponent<UISprite>();
		countLabel = gameObject.transform.FindChild("CountLabel").GetComponent<UILabel>();
	}
	#endregion

	#region publicメソッド
	/// <summary>
	/// データを受けて初期化を行う
	/// </summary>
	public void setCount(int count)
	{
		// setCount can be called before Awake has run on this object, so it runs Awake itself when
		// the sprite is missing.
		if(null == bgSprite)
		{
			Awake();
		}
		this.gameObject.SetActive(true);


		// In this case the object is hidden and this.count is left unchanged, so getCount still
		// returns the previous count.
		if (count <= 0)
		{
			this.gameObject.SetActive(false);
			return;
		}



		// Widths are chosen by count. Counts 1–9 use ONE, 10–99 use TEN, and above 99 use HUNDRED
		// with the label "99+", so 150 shows "99+".
		int bgWidth = HeaderDef.COUNT_BALLOON_BG_WIDTH[(int)HeaderDef.CountBallonType.ONE];
		if (count >= 10)
		{
			bgWidth = HeaderDef.COUNT_BALLOON_BG_WIDTH[(int)HeaderDef.CountBallonType.TEN];
		}


		string countText = Mathf.Min(count, 99).ToString();
		if (count > 99)
		{
			countText	+= "+";
			bgWidth		= HeaderDef.COUNT_BALLOON_BG_WIDTH[(int)HeaderDef.CountBallonType.HUNDRED];
		} 

		this.count		= count;
		countLabel.text	= countText;
		bgSprite.width	= bgWidth;
	}

	/// <summary>
	/// 背景の色を変える
	/// </summary>
	/// <param name="color">Color.</param>
	public void setColor(Color color)
	{
		// Unity's bool conversion is false for a null or destroyed sprite, so the colour is then
		// skipped.
		if (bgSprite)
		{
			bgSprite.color = color;
		} 
	}

	/// <summary>
	/// 現在のバルーンに設定されている数を取得.
	/// </summary>
	/// <returns>The count.</returns>
	public int getCount()
	{
		return this.count;
	}
	#endregion
}
