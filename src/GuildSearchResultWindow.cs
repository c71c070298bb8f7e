/*
 * Shows guild search results in three steps. createIcon adds one GuildIcon per entry to the grid
 * and counts them. openWindow uses that count to show either the scrolling list or the empty
 * label, then slides the window in. closeWindow destroys the icons, resets the count and slides
 * the window out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ギルドサーチ結果画面制御クラス.
/// </summary>
public class GuildSearchResultWindow : MonoBehaviour 
{
	#region parameter
	public TweenPosition m_TweenPosition;		/// 表示アニメーション.
	public UIScrollBar m_ScrollBar;				/// スクロールバー.
	public UIGrid m_Grid;						/// ギルド一覧グリッド.
	public UILabel m_EmptyLabel;				/// 該当ギルドなしラベル.
	public GameObject m_RequestObj;				//所属しているときは表示する.
	public ABSprite m_RequestBGSprite;
	public UILabel m_RequestGuildNameLabel;		//ギルド名.
	public UILabel m_AttentionLabel;			//注意ラベル

	private int m_IconCount = 0;				/// ギルドアイコン数.
	#endregion
	#region method

	/// <summary>
	/// インスタンス作成と自身の設定.
	/// </summary>
	public static GuildSearchResultWindow createInstance(Transform _parent)
	{
		string path								= "Prefab/Guild/GuildSearchResultWindow";
		GuildSearchResultWindow createObj		= Instantiate (Resources.Load<GuildSearchResultWindow>(path)) as GuildSearchResultWindow;
		createObj.transform.parent				= _parent;
		createObj.transform.localPosition		= Vector3.zero;
		createObj.transform.localScale			= Vector3.one;
		
		return createObj;
	}
	
	void Awake()
	{
		// The attention text is set once, when the object wakes, from GuildDef.TEXT[15].
		m_AttentionLabel.text = GuildDef.TEXT[15];
	}
	
	/// <summary>
	/// ギルドアイコン作成.
	/// </summary>
	public void createIcon(IList _searchResultList)
	{
		// Resets the count but leaves existing grid children in place; icons are removed only by
		// closeWindow.
		m_IconCount							= 0;
		foreach(IDictionary work in _searchResultList) 
		{
			GuildIcon createObj				= GuildIcon.createInstance(m_Grid.transform);
			createObj.setInfo(work);
			m_IconCount++;
		}
		m_Grid.repositionNow				= true;
		m_Grid.Reposition();
	}
	
	#region openWindow メソッド
	/// <summary>
	/// ウインドウを開く.
	/// </summary>
	public void openWindow()
	{
		//表示条件満たしていなかったら空ラベルを表示.
		bool emptyCheck						= (m_IconCount <= 0) ? true : false;
		// With zero icons the scroll bar is hidden and the empty label shown; with one or more,
		// the reverse.
		m_ScrollBar.gameObject.SetActive(!emptyCheck);
		m_EmptyLabel.gameObject.SetActive(emptyCheck);
		
		m_TweenPosition.gameObject.SetActive(true);
		//スクロールバー初期化.
		m_ScrollBar.value	= 0.0f;
		m_TweenPosition.onFinished.Clear();
		m_TweenPosition.PlayForward();

	}
	#endregion openWindow メソッド
	
	#region closeWindow メソッド
	/// <summary>
	/// ウインドウを閉じる.
	/// </summary>
	public void closeWindow()
	{
		//ギルドIcon削除.
		foreach (Transform child in m_Grid.transform)
		{
			Destroy(child.gameObject);
		}
		m_IconCount = 0;
		
		m_TweenPosition.onFinished.Clear();
		
		//フォーカスを戻す処理はここから呼ぶ.
		m_TweenPosition.onFinished.Add(new EventDelegate( () =>
		                                                  {
			// Deactivation waits for the reverse tween to finish through onFinished.
			this.m_TweenPosition.gameObject.SetActive(false);
		}));
		m_TweenPosition.PlayReverse();
		
	}
	#endregion closeWindow メソッド
	#endregion
}
