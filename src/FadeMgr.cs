/*
 * Provides a full-screen fade that survives scene loads. It creates a FadePanel prefab under "/UI
 * Root" on demand and animates the alpha of its FadeSprite widget. FadeOut and FadeIn use alpha
 * tweens whose finish callbacks clear isFading, while the coroutine versions set the alpha each
 * frame. Every fade first calls setParent, which rebuilds the panel when a scene change has
 * destroyed it. LoadLevel only waits, loads the scene and waits again, without changing the alpha.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// フェード管理クラス
/// </summary>
public class FadeMgr : MonoBehaviour
{
	#region public変数.
	public GameObject fadePanel;
	public bool isFading;
	public UIWidget objWidget;
	public GameObject collide;
	#endregion
	
	#region private変数.
	private GameObject blackBoard;
	#endregion

	#region メモリ管理系関数.
	/// <summary>
	/// 変数の初期化
	/// </summary>
	void Awake()
	{
		// This component persists across scenes, but the panel is parented under UI Root. When
		// that root is destroyed, Unity's null check on blackBoard succeeds and setParent builds a
		// new panel.
		DontDestroyOnLoad(this.gameObject);
		setParent();
		blackBoard.transform.localScale		= Vector3.one;
		blackBoard.transform.localPosition	= Vector3.zero;

		this.blackBoard.SetActive(false);
	}
	
	/// <summary>
	/// シーンが変わったとき親オブジェクトを設定し直す
	/// </summary>
	public void setParent()
	{
		if (null == blackBoard)
		{
			this.fadePanel		= (GameObject)Instantiate(Resources.Load("Prefab/Common/FadePanel"));
			this.blackBoard		= this.fadePanel.transform.FindChild("FadeSprite").gameObject;

			// A root-level object named "UI Root" must exist, because the leading slash searches
			// from the scene root.
			this.fadePanel.transform.parent			= transform.Find("/UI Root").gameObject.transform;
			this.fadePanel.transform.localScale		= Vector3.one;
			this.fadePanel.transform.localPosition	= Vector3.zero;
			fadePanel.name							= "FadePanel";

			// collide is the same FadeSprite object as blackBoard, so each fade's
			// blackBoard.SetActive(true) shows it again.
			collide									= fadePanel.transform.FindChild( "FadeSprite" ).gameObject;
			this.objWidget							= this.blackBoard.GetComponent<UIWidget>();
			Color color								= objWidget.color;
			// A newly built panel starts fully opaque.
			color.a									= 1.0f;
			objWidget.color							= color;
			blackBoard.transform.localScale			= Vector3.one;
			blackBoard.transform.localPosition		= Vector3.zero;
			this.blackBoard.SetActive(true);
		}
	}
	#endregion

	#region privateメソッド.
	public void onFinishFadeOut()
	{
		isFading = false;
	}
	#endregion
	
	#region publicメソッド
	/// <summary>
	/// フェードアウト処理(黒一色死角無し)
	/// </summary>
	public void FadeOut(float interval = 0.5f)
	{
		setParent();
		
		Color color			= objWidget.color;
		color.a				= 0.0f;
		objWidget.color		= color;
		blackBoard.SetActive(true);

		UITweener tw		= TweenAlpha.Begin( objWidget.gameObject, interval , 1.0f );
		// EventDelegate.Set replaces any earlier finish callbacks, so only the latest fade's
		// handler runs.
		EventDelegate.Set( tw.onFinished, onFinishFadeOut );

		isFading = true;
	}

	public void onFinishFadeIn()
	{
		isFading = false;
		// Completing the fade-in hides the sprite object entirely.
		collide.SetActive( false );
	}

	/// <summary>
	/// フェードイン処理(黒一色死角無し)
	/// </summary>
	public void FadeIn(float interval = 0.5f)
	{
		setParent();

		Color color			= objWidget.color;
		color.a				= 1.0f;
		objWidget.color		= color;
		blackBoard.SetActive(true);

		UITweener tw		= TweenAlpha.Begin( objWidget.gameObject, interval, 0.0f );
		EventDelegate.Set( tw.onFinished, onFinishFadeIn );

		isFading = true;
	}

	public IEnumerator FadeInCoroutine(float interval = 0.5f)
	{
		setParent();

		Color col		= objWidget.color;
		col.a			= 0.0f;
		objWidget.color	= col;
		blackBoard.SetActive(true);
		
		isFading		= true;
		float time		= 0.0f;
		float fadeAlpha	= 0.0f;

		while (time <= interval)
		{
			// Alpha falls linearly from 1 to 0. With interval 0.5 and time 0.25 the alpha is 0.5,
			// and the zero alpha set before the loop is overwritten on the first frame.
			fadeAlpha		= Mathf.Lerp(1.0f, 0.0f, time/interval);
			col.a			= fadeAlpha;
			objWidget.color	= col;
			time += Time.deltaTime;
			yield return 0;
		}
		isFading	= false;
		collide.SetActive( false );
	}
	
	public IEnumerator FadeOutCoroutine(float interval = 0.5f)
	{
		setParent();

		Color col		= objWidget.color;
		col.a			= 1.0f;
		objWidget.color	= col;
		blackBoard.SetActive(true);

		isFading		= true;
		float time		= 0.0f;
		float fadeAlpha	= 1.0f;
		

		while (time <= interval)
		{
			fadeAlpha = Mathf.Lerp(0.0f, 1.0f, time/interval);
			col.a			= fadeAlpha;
			objWidget.color	= col;
			time += Time.deltaTime;
			yield return 0;
		}
	}

	/// <summary>
	/// フェードしながら指定したシーンを読み込む
	/// </summary>
	public void LoadLevel(SurfDef.Scene scene, float interval = 0.5f) {
		StartCoroutine(TransScene(scene, interval));
	}

	private IEnumerator TransScene(SurfDef.Scene scene, float interval) {
		// isFading stays true across both waits and the scene load.
		isFading = true;
		float time = 0.0f;
		while (time <= interval) {
			time += Time.deltaTime;
			yield return 0;
		}
		AppMgr.LoadScene(scene);
		time = 0.0f;
		while (time <= interval) {
			time += Time.deltaTime;
			yield return 0;
		}
		isFading = false;
	}


	/// <summary>
	/// フェードの透明度を最小（ほぼない）にして表示制御する
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	public void setActive(bool flg)
	{
		Color color			= objWidget.color;
		// An alpha of 0.01 keeps the active sprite almost invisible.
		color.a				= 0.01f;
		objWidget.color		= color;
		blackBoard.SetActive(flg);
	}
	#endregion
}
