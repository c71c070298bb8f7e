/*
 * Generic confirm dialog. createInstance places the prefab at the given panel depth and wires both
 * OK and Cancel to close. The two setter methods replace a button's handlers with the caller's
 * callback followed by close, so the callback runs before the closing tween starts. open shows the
 * panel and scales it up; close scales it down and hides the panel once the reverse tween
 * finishes.
 */
using UnityEngine;

/// <summary>
/// ポップアップウィンドウ
/// </summary>
public class PopUpWindow : MonoBehaviour
{
	public UIPanel		m_Panel;
	public TweenScale	m_TweenScale;
	public UIButton		m_BtnOK;
	public UIButton		m_BtnCancel;
	public UILabel		m_TitleLabel;
	public UILabel		m_ExplanatoryLabel;

	/// <summary>
	/// インスタンスの生成
	/// </summary>
	/// <returns>生成したInstance</returns>
	static public PopUpWindow createInstance( Transform _parent, int _depth = 30 ) {
		PopUpWindow obj = (PopUpWindow)Instantiate (Resources.Load<PopUpWindow>("Prefab/Common/PopUpWindow"));
		obj.transform.parent = _parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.m_Panel.depth = _depth;

		// 初期化
		EventDelegate.Add (obj.m_BtnOK.onClick, obj.close);
		EventDelegate.Add (obj.m_BtnCancel.onClick, obj.close);

		return obj;
	}

	/// <summary>
	/// ポップアップに表示する文字をセット
	/// </summary>
	public void setText( string _title, string _text ) {
		m_TitleLabel.text		= _title;
		m_ExplanatoryLabel.text = _text;
	}

	/// <summary>
	/// OKボタンのイベントを登録
	/// </summary>
	public void setBtnOkEvent( EventDelegate.Callback	_eventFunction ) {
		this.m_BtnOK.onClick.Clear();
		EventDelegate.Add(this.m_BtnOK.onClick, _eventFunction);
		EventDelegate.Add(this.m_BtnOK.onClick, this.close);
	}

	/// <summary>
	/// Cancelボタンのイベントを登録
	/// </summary>
	public void setBtnCancelEvent( EventDelegate.Callback	_eventFunction ) {
		this.m_BtnCancel.onClick.Clear();
		EventDelegate.Add(this.m_BtnCancel.onClick, _eventFunction);
		EventDelegate.Add(this.m_BtnCancel.onClick, this.close);
	}

	/// <summary>
	/// ポップアップを表示する
	/// </summary>
	public void open() {
		// Clearing onFinished drops a hide handler left by an earlier close, so the panel is not
		// hidden when the opening tween ends.
		this.m_TweenScale.onFinished.Clear();
		this.m_Panel.gameObject.SetActive(true);
		this.m_TweenScale.PlayForward();
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void close() {
		EventDelegate.Add(m_TweenScale.onFinished, () => {
			this.m_Panel.gameObject.SetActive(false);
			// The handler removes itself after hiding, so later forward tweens do not hide the
			// panel.
			this.m_TweenScale.onFinished.Clear();
		});
		this.m_TweenScale.PlayReverse();
	}
}
