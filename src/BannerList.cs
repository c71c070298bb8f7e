/*
 * Builds a horizontally wrapping carousel of banners from a JSON list, keeping only entries whose
 * start and end dates bracket the app's current time, and shows a row of position lights beneath
 * it. createBannerList is the entry point: it stores the banner type, creates the banners, creates
 * the lights, and centres the first banner. nowNo is the shared cursor. moveBanner steps it,
 * changeCenterBanner wraps it into range, centres that child, resets the timer, relights the
 * lights and plays a sound, and onBannerSwipe sets it from the ID of the child a drag leaves in
 * the centre. Update moves the carousel every five seconds while auto-move is on, and the drag and
 * drop callbacks pause and restart that timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BannerList : MonoBehaviour
{
	public UIPanel scrollPanel;				// バナーを上下左右に動かすスクロールパネル.
	public UIPanel framePanel;				// バナーの前面に表示するフレーム用パネル(クリッピング用).
	public UICenterOnChild centerOnChild;	// 中央に来たバナーを取得するためのコンポーネント.
	public UIWrapContent wrapContent;		// バナーを水平方向に無限にスクロールさせるためのコンポーネント.
	public UIGrid grid;						// バナーを水平に並べるためのグリッド管理コンポーネント.
	public UITable lightTable;				// バナーが動いた時の現在の場所を示すライトを備えたテーブル.

	private BannerDef.BannerType bannerType;												// バナータイプ.
	/// <summary>
	/// Indexes bannerList or conventionBannerList, depending on bannerType, and also lightList.
	/// changeCenterBanner keeps it within 0..bannerCount-1.
	/// </summary>
	private int nowNo;							// 現在センターにバナーがあるか判別するための変数.
	/// <summary>
	/// Counts seconds rather than frames, because Update adds Time.deltaTime to it. Every centre
	/// change resets it to zero.
	/// </summary>
	private float moveFrame;					// 自動的にバナーを横へ動かす際に使用する変数.
	/// <summary>
	/// Counts every banner created, including those from a second createBanner pass. This can make
	/// it larger than lightList.Count.
	/// </summary>
	private int bannerCount;					// バナーの数.
	private bool isAutoMove;					// 自動的にバナーを動かすか判別するための変数.
	private List<Banner>				bannerList				= new List<Banner>();					// バナーのインスタンスを格納するリスト.
	private List<ConventionBanner>		conventionBannerList	= new List<ConventionBanner>();			// 祭イベントのバナーのインスタンスを格納するリスト.
	private List<UISprite>				lightList				= new List<UISprite>();					// 場所を示すライトのリスト.
	/// <summary>
	/// Because it is static, every instance shares it, and each instance's Start resets it to 0.
	/// </summary>
	public static int eventSceneChangeID				= 0;									// バナー遷移先をデバッグで指定するためのID.

	/// <summary>
	/// スタート.
	/// </summary>
	void Start()
	{
		eventSceneChangeID = 0;
	}

	/// <summary>
	/// バナーを自動でスクロール.
	/// </summary>
	void Update()
	{
		// 5秒ごとに右にバナーを自動スクロール.
		if (isAutoMove && bannerCount > 1)
		{
			moveFrame += Time.deltaTime;
			if(moveFrame >= 5.0f)
			{
				// changeCenterBanner already resets moveFrame, so the reset on the next line only
				// repeats it.
				moveBanner(BannerDef.BannerMoveDirection.MOVE_RIGHT);
				moveFrame = 0.0f;
			}
		}
	}

	/// <summary>
	/// バナーを生成.
	/// </summary>
	/// <param name="bannerJsonList">banner.jsonから取得したリスト.</param>
	/// <param name="tapEvent">バナーをタッチした時に発動するイベント.</param>
	private void createBanner(IList bannerJsonList, EventDelegate tapEvent = null)
	{
		foreach (IDictionary bannerJson in bannerJsonList)
		{
			System.DateTime beginDate	= System.Convert.ToDateTime(bannerJson["startDate"]);				// バナーの表示開始日.
			System.DateTime endDate		= System.Convert.ToDateTime(bannerJson["endDate"]);					// バナーの表示終了日.

			// 現在の日時が開始日よりも過去、終了日よりも未来であれば表示しない.
			if (beginDate > AppMgr.nowDateTime || AppMgr.nowDateTime > endDate)
			{
				continue;
			}

			EventDelegate dragEvent = new EventDelegate(onBannerDrag);
			EventDelegate dropEvent = new EventDelegate(onBannerDrop);

			switch (bannerType)
			{
			case BannerDef.BannerType.NORMAL:
				// バナー生成.
				Banner banner = Banner.createInstance(grid.transform);
				// The ID passed here is the banner's position in bannerList. onBannerSwipe later
				// compares that ID with nowNo. In the two-entry case the second pass gives IDs 2
				// and 3.
				banner.setData(bannerList.Count, bannerJson, dragEvent, dropEvent);

				bannerList.Add(banner);
				bannerCount ++;

				if(banner.m_TextBg != null)
				{
					banner.m_TextBg.gameObject.SetActive(false);
				}
				if(banner.explanation != null)
				{
					banner.explanation.gameObject.SetActive(false);
				}
				break;

			case BannerDef.BannerType.SPECIAL_MEMORY:
				// The cast throws InvalidCastException unless the current scene manager is a
				// ConventionMgr.
				ConventionMgr conventionMgr = (ConventionMgr)AppMgr.getSceneBaseManager();
				ConventionBanner conventionBanner = ConventionBanner.createInstance(grid.transform);
				// Convention banners take bannerCount as their ID, so they also receive sequential
				// IDs from 0.
				conventionBanner.setJsonData(bannerCount, bannerJson, dragEvent, dropEvent, conventionMgr);

				conventionBannerList.Add(conventionBanner);
				bannerCount ++;
				break;
			}
		}

		// childCount counts every child of the grid, not only the banners made in this call.
		if (grid.transform.childCount > 0)
		{
			// The cell width and the wrap item size both come from the same GRID_WIDTH entry. This
			// keeps the layout spacing equal to the wrap period.
			grid.cellWidth				= BannerDef.GRID_WIDTH[(int)bannerType];

			wrapContent.itemSize		= BannerDef.GRID_WIDTH[(int)bannerType];

			// バナーが中央に差し掛かるとスウィングしたバナーを呼び出すイベント.
			centerOnChild.onCenter		= onBannerSwipe;
		}
	}

	/// <summary>
	/// ライトを生成.
	/// </summary>
	private void createLight()
	{
		// This creates one light per banner counted so far. Because it runs before any second
		// pass, the lights match the filtered entries.
		for (int i = 0; i < bannerCount; i++)
		{
			string lightName		= "Prefab/Common/" + BannerDef.PREFAB_NAME[(int)BannerDef.PrefabID.LIGHT];

			GameObject lightGO		= GameObject.Instantiate((GameObject)Resources.Load(lightName)) as GameObject;
			lightGO.transform.parent			= lightTable.transform;
			lightGO.transform.localPosition		= Vector3.zero;
			lightGO.transform.localScale		= Vector3.one;
			lightGO.name						= BannerDef.PREFAB_NAME[(int)BannerDef.PrefabID.LIGHT] + i;

			lightList.Add(lightGO.GetComponent<UISprite>());
		}

		if (lightList.Count > 0)
		{
			// nowNo is still 0 on the first build, so the first light starts lit.
			lightList[nowNo].spriteName		= SurfDef.LIGHT_BTN_NAME[(int)SurfDef.LightStatus.FIGHT_ON];
			// Setting columns to the light count lays the lights out in a single row.
			lightTable.columns				= lightList.Count;
			lightTable.Reposition();
		}
	}

	/// <summary>
	/// バナーを横に動かす.
	/// </summary>
	/// <param name="_moveDirection">バナーの移動方向.</param>
	private void moveBanner(BannerDef.BannerMoveDirection _moveDirection)
	{
		// With no banners nothing moves. Otherwise nowNo may step out of range, and
		// changeCenterBanner wraps it.
		if (bannerCount > 0)
		{
			switch (_moveDirection)
			{
			case BannerDef.BannerMoveDirection.MOVE_RIGHT:
				nowNo ++;
				break;

			case BannerDef.BannerMoveDirection.MOVE_LEFT:
				nowNo --;
				break;
			}

			changeCenterBanner(nowNo);
		}
	}

	/// <summary>
	/// 中央に来たバナーを入れ替える.
	/// </summary>
	/// <param name="_bannerNo">バナー番号.</param>
	private void changeCenterBanner(int _bannerNo)
	{
		// The index wraps at both ends. With bannerCount 3, an index of 3 becomes 0 and -1 becomes
		// 2. Any value at or past the end becomes 0, and any negative value becomes the last
		// banner.
		if(_bannerNo >= bannerCount)
		{
			nowNo = 0;
		}
		else if(_bannerNo < 0)
		{
			nowNo = bannerCount - 1;
		}
		else
		{
			nowNo = _bannerNo;
		}

		switch (bannerType)
		{
		case BannerDef.BannerType.NORMAL:
			centerOnChild.CenterOn(bannerList[nowNo].gameObject.transform);
			break;

		case BannerDef.BannerType.SPECIAL_MEMORY:
			centerOnChild.CenterOn(conventionBannerList[nowNo].gameObject.transform);
			break;
		}

		// The reset makes auto-scroll wait a full five seconds after any change, whether manual or
		// automatic.
		moveFrame	= 0.0f;

		//　ライトの色をチェンジ.
		for (int i = 0; i < lightList.Count; i ++)
		{
			SurfDef.LightStatus	status;
			// 特殊なループ修正処理.
			if (lightList.Count == 2)
			{
				// Two entries give four banners (two passes) but only two lights, so the banner
				// index is folded onto the lights. For example, nowNo 3 lights light 1.
				status				= (i == (nowNo % 2) ? SurfDef.LightStatus.FIGHT_ON : SurfDef.LightStatus.FIGHT_OFF);
			}
			else
			{
				status				= (i == nowNo ? SurfDef.LightStatus.FIGHT_ON : SurfDef.LightStatus.FIGHT_OFF);
			}
			lightList[i].spriteName	= SurfDef.LIGHT_BTN_NAME[(int)status];
		}

		// The swipe sound plays on every centre change, including the first centring from
		// createBannerList.
		AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.SWIPE, true);
	}

	/// <summary>
	/// Registered as centerOnChild.onCenter. It reads the ID given at creation from the centred
	/// object's Banner or ConventionBanner component.
	/// </summary>
	private void onBannerSwipe(GameObject bannerObject)
	{
		int id = 0;
		switch (bannerType)
		{
		case BannerDef.BannerType.NORMAL:
			id = bannerObject.transform.GetComponent<Banner>().getID();
			break;

		case BannerDef.BannerType.SPECIAL_MEMORY:
			id = bannerObject.transform.GetComponent<ConventionBanner>().ID;
			break;
		}

		// Returning early when the centred banner is already current skips the relight, the timer
		// reset and the sound.
		if (id == nowNo)
		{
			return;
		}

		changeCenterBanner(id);
	}

	#region バナータッチ時のイベントハンドラ.
	/// <summary>
	/// ドラッグ開始時のコールバック.
	/// </summary>
	private void onBannerDrag()
	{
		//プレイヤーが指でドラッグしたら自動スクロール停止
		isAutoMove = false;
	}

	/// <summary>
	/// ドラッグ完了時のコールバック.
	/// </summary>
	private void onBannerDrop()
	{
		//プレイヤーが指でドラッグしたら自動スクロール開始（スクロールした瞬間に時間を始めから数ける）
		isAutoMove = true;
		// Restarting the count at release makes the next automatic move come five seconds after
		// the drag ends.
		moveFrame  = 0.0f;
	}

	// タッチしたオブジェクトがバナーならtrueを返却
	public static bool checkBannerTap ()
	{
		// Only the first six characters of the last-hit object's name are compared. Substring
		// throws if the name is shorter than six characters.
		string	colliderName	= UICamera.lastHit.collider.transform.gameObject.name.Substring(0, 6);

		if( colliderName == BannerDef.PREFAB_NAME[(int)BannerDef.PrefabID.BANNER] )
		{
			return true;
		}

		return false;
	}
	#endregion

	#region publicメソッド.
	/// <summary>
	/// バナーリストを生成.
	/// </summary>
	/// <param name="jsonBannerList">yamlから取得したバナーのリスト.</param>
	/// <param name="type">バナータイプ.</param>
	public void createBannerList(IList jsonBannerList, BannerDef.BannerType type)
	{
		// バナーが一つもなかった場合は何もしない.
		if (jsonBannerList == null || jsonBannerList.Count <= 0)
		{
			// A null or empty list destroys this whole GameObject. Destroy completes at the end of
			// the frame.
			Destroy(this.gameObject);
			return;
		}

		bannerType	= type;

		createBanner(jsonBannerList);

		// The lights are created before the duplicate pass, so their count matches the dated
		// entries, not the doubled banner count.
		createLight();

		// バナー2枚の場合の表示不具合を修正.
		if(jsonBannerList.Count == 2)
		{
			// The second pass appends another copy of each entry that passes the date check, with
			// the next IDs.
			createBanner(jsonBannerList);
		}

		// バナーの並び替えを行い一度スクロールさせる.(スクロールパネルの位置によっては1枚のバナーしかない場合、入力判定が行われない不具合が発生するため.)
		if (jsonBannerList.Count > 1)
		{
			// This orders the wrap children by name and then repositions them once.
			wrapContent.SortAlphabetically();
			wrapContent.WrapContent();
		}
		// バナーが1つしかない場合はスクロールの強制無効化.
		else
		{
			switch (bannerType)
			{
			case BannerDef.BannerType.NORMAL:
				// A single banner has dragging turned off, so it cannot be scrolled away from the
				// centre.
				bannerList[0].setDragEnable(false);
				break;

			case BannerDef.BannerType.SPECIAL_MEMORY:
				conventionBannerList[0].dragScrollView.enabled = false;
				break;
			}
		}

		// バナーをセンターに設定.
		changeCenterBanner(nowNo);
	}

	/// <summary>
	/// バナーの表示深度をセット.
	/// </summary>
	/// <param name="depth">表示深度.</param>
	public void setBannerDepth(int depth)
	{
		// The frame panel gets a depth one higher than the scroll panel, so it draws in front of
		// the banners.
		scrollPanel.depth = depth;
		framePanel.depth  = depth + 1;
	}

	/// <summary>
	/// バナーの自動スクロール開始.
	/// </summary>
	public void startBannerAutoMove()
	{
		// Clearing the timer makes the first automatic move come five seconds after auto-move
		// starts.
		moveFrame		= 0.0f;
		isAutoMove		= true;
	}

	/// <summary>
	/// バナーの自動スクロール停止.
	/// </summary>
	public void stopBannerAutoMove()
	{
		isAutoMove		= false;
	}
	#endregion
}
