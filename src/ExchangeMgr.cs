/*
 * Runs the item exchange screen. Start sets up the header and popups and requests the exchange
 * list; its callback builds one tab per tab type, fills each with ExchangeData entries and selects
 * the lowest-numbered tab. An exchange goes from the quantity popup to the confirmation popup to
 * Exchange, whose server reply shows the result, writes the new balance into AppMgr.userData and
 * refreshes every entry. The static sceneType and preSceneType track whether the list, a memory
 * detail or the present box is in front, and tapBackBtn uses them to decide what the back key
 * does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJSON;

public class ExchangeMgr : SceneMgr
{
	/// <summary>
	/// Static so it can be reached without an instance; tapBackBtn closes it, when not null, on
	/// leaving MEMORY_DETAIL.
	/// </summary>
	public static MemoryListDetail MemoryListDetail;

	#region 定数
	private const string EXCHANGE_TABS_OBJECT_NAME = "ExchangeTabs";
	private const string EXCHANGE_TAB_PREFAB_NAME = "ExchangeTab";

	private const string EXCHANGE_NUM_SELECT_POPUP_PREFAB_NAME = "ExchangeNumSelectPopup";

	private const string EXCHANGE_CONFIRMATION_POPUP_PREFAB_NAME = "ExchangeConfirmationPopup";

	private const string EXCHANGE_RESULT_POPUP_PREFAB_NAME = "ExchangeResultPopup";
	#endregion

	#region シーンType
	public static ExchangeDef.SceneType preSceneType;
	public static ExchangeDef.SceneType sceneType;
	#endregion

	#region ポップアップ
	private ExchangeNumSelectPopup exchangeNumSelectPopup;

	private ExchangeConfirmationPopup exchangeConfirmationPopup;

	private ExchangeResultPopup exchangeResultPopup;
	#endregion

	private GameObject exchangeTabs;

	private List<ExchangeTab> exchangeTabList = new List<ExchangeTab>();

	/// <summary>
	/// Offer sent by the latest Exchange call; WebCallbackItemExchange reads it to know which
	/// balance and entry to update, so a second Exchange before the reply would redirect that
	/// update.
	/// </summary>
	private ExchangeData tempExchangeData;

	protected override void Start()
	{
		base.Start();

		openCircleLoading(0.502f);

		exchangeTabs = objNGUIRoot.transform.FindChild(EXCHANGE_TABS_OBJECT_NAME).gameObject;

		// Both scene types start at the list, so back from here goes home and the present box
		// returns to the list.
		preSceneType = ExchangeDef.SceneType.EXCHANGE_ITEM_LIST;
		sceneType = ExchangeDef.SceneType.EXCHANGE_ITEM_LIST;

		header.setExplanatory("いろいろなアイテムを交換して入手できます");

		header.setBackKey(new EventDelegate.Callback(tapBackBtn), ExchangeDef.TITLE_NAME[(int)sceneType]);

		EventDelegate.Set(header.presentBtn.onClick, new EventDelegate.Callback(pushPresentBoxBtn));
		header.presentBox.NoPresentPopUpCloseEvent = new EventDelegate.Callback(presentNoPopupCloseEvent);

		WWWForm wf = new WWWForm();

		// The tabs exist only after WebCallbackExchangeList runs on the reply.
		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "exchange/list", new WebClient.CallBackMethod(WebCallbackExchangeList), wf);

		InitExchangePopup();
	}

	/// <summary>
	/// 交換リストデータ取得のwebAPIのコールバック
	/// </summary>
	/// <param name="text"></param>
	private void WebCallbackExchangeList(string text)
	{
		Dictionary<string, object> resultDic = (Dictionary<string, object>)Json.Deserialize(text);
		List<object> tabNameList = (List<object>)resultDic["tab_name"];
		List<object> exchangeList = (List<object>)resultDic["exchange_list"];

		// タブ種別
		SortedDictionary<int, List<ExchangeData>> sortedDic = new SortedDictionary<int, List<ExchangeData>>();
		// Entries are grouped by TabType; SortedDictionary enumerates keys in ascending order,
		// which fixes the tab order built below.
		foreach (Dictionary<string, object> dic in exchangeList)
		{
			ExchangeData exchangeData = new ExchangeData(dic);

			// 石関連のものは表示しない
			if (exchangeData.SrcItemId == 1 || exchangeData.TgtItemId == 1) continue;

			if (sortedDic.ContainsKey(exchangeData.TabType))
			{
				sortedDic[exchangeData.TabType].Add(exchangeData);
			}
			else
			{
				List<ExchangeData> exchangeDataList = new List<ExchangeData>();
				exchangeDataList.Add(exchangeData);
				sortedDic.Add(exchangeData.TabType, exchangeDataList);
			}
		}

		foreach (KeyValuePair<int, List<ExchangeData>> pair in sortedDic)
		{
			ExchangeTab exchangeTab = Instantiate(Resources.Load<ExchangeTab>("Prefab/Exchange/" + EXCHANGE_TAB_PREFAB_NAME));
			exchangeTab.gameObject.transform.parent = exchangeTabs.gameObject.transform;
			// Position is Count - list position - 1, so with 3 tabs the first sits at slot 2 and the
			// last at slot 0.
			exchangeTab.SetScaleTo1AndTabPosition(sortedDic.Count - exchangeTabList.Count - 1);
			// The tab type doubles as an index into tab_name, so type 2 takes the third name; a
			// type past the list's end throws.
			exchangeTab.TabName = (string)tabNameList[pair.Key];
			exchangeTab.TabIndex = pair.Key;
			exchangeTab.BaseMgr = this;
			// BaseMgr is set before entries are added because each ExchangeItem copies it from the
			// tab.
			exchangeTab.AddExchangeDataList(pair.Value);
			exchangeTab.GridSort();
			exchangeTabList.Add(exchangeTab);
		}

		// With no entries left after filtering, no tab is selected and no textures load.
		if (exchangeTabList.Count > 0)
		{
			// Index 0 holds the smallest tab type, since tabs were added in key order.
			ChangeTab(exchangeTabList[0].TabIndex);
		}

		hideCircleLoading();
		isNextLoading = false;
	}

	/// <summary>
	/// 交換
	/// </summary>
	/// <param name="exchangeData"></param>
	/// <param name="exchangeNum"></param>
	public void Exchange(ExchangeData exchangeData, int exchangeNum)
	{
		tempExchangeData = exchangeData;

		WWWForm wf = new WWWForm();
		wf.AddField("exchange_id", exchangeData.ExchangeId);
		wf.AddField("price", exchangeData.SrcItemExchangeNum);
		wf.AddField("num", exchangeNum);

		webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "exchange/itemexchange", new WebClient.CallBackMethod(WebCallbackItemExchange), wf);
	}

	/// <summary>
	/// 交換webAPIのコールバック
	/// </summary>
	/// <param name="text"></param>
	private void WebCallbackItemExchange(string text)
	{
		Dictionary<string, object> resultDic = (Dictionary<string, object>)Json.Deserialize(text);

		// The result popup shows first, and its UpdateAllExchange call runs before the balances
		// below are written, so the refresh further down is the one that shows the new counts.
		ShowResultPopup((string)resultDic["result_message"]);

		// Only a reply carrying both counts changes local state; otherwise just the message is
		// shown.
		if (resultDic.ContainsKey("user_item_count") && resultDic.ContainsKey("buy_num"))
		{
			header.presentBox.updateBalloon();

			// Item 2 has its own balance field, which GetCurrentItemCount reads instead of
			// itemValueList, so both are written.
			if (tempExchangeData.SrcItemId == 2)
			{
				AppMgr.userData.nowGashaPoint = Convert.ToInt32(resultDic["user_item_count"]);
			}

			AppMgr.userData.itemValueList[tempExchangeData.SrcItemId] = Convert.ToInt32(resultDic["user_item_count"]);

			// Looks up the tab whose TabIndex matches the TabType; First throws if the entry is not
			// in that tab.
			ExchangeItem exchangeItem = exchangeTabList.First(t => t.TabIndex == tempExchangeData.TabType).ExchangeItemList.First(a => a.ExchangeData.ExchangeId == tempExchangeData.ExchangeId);
			// The server's buy_num, not the requested count, advances the used total, e.g. 3 used
			// plus 2 bought gives 5.
			exchangeItem.ExchangeData.ExchangeCurrentNum += Convert.ToInt32(resultDic["buy_num"]);

			// Every entry is refreshed, not just this one, since other offers may pay with or
			// reward the same item.
			foreach (ExchangeTab tab in exchangeTabList)
			{
				foreach (ExchangeItem item in tab.ExchangeItemList)
				{
					item.ExchangeData.UpdateSrcItemCurrentNum();
					item.ExchangeData.UpdateTgtCurrentNum();

					item.UpdateView();
				}
			}

			// Grids are repositioned after all views update, so the sort sees the new values.
			foreach (ExchangeTab tab in exchangeTabList)
			{
				tab.GridSort();
			}
		}
	}

	/// <summary>
	/// タブ切り替え
	/// </summary>
	/// <param name="tabIndex"></param>
	public void ChangeTab(int tabIndex)
	{
		// Exactly one tab shows its bar and list; a tabIndex matching none hides them all, and the
		// First call below then throws.
		for (int i = 0; i < exchangeTabList.Count; i++)
		{
			if (exchangeTabList[i].TabIndex == tabIndex)
			{
				exchangeTabList[i].SetActive(true);
			}
			else
			{
				exchangeTabList[i].SetActive(false);
			}
		}

		// Memory icons are loaded every time a tab is shown, including tabs shown before.
		StartCoroutine(LoadMemoryTexture(exchangeTabList.First(t => t.TabIndex == tabIndex)));
	}

	/// <summary>
	/// 交換ポップアップを初期化
	/// </summary>
	private void InitExchangePopup()
	{
		// 数量選択ポップアップ
		exchangeNumSelectPopup = InitPopup("Prefab/Exchange/" + EXCHANGE_NUM_SELECT_POPUP_PREFAB_NAME).GetComponent<ExchangeNumSelectPopup>();

		// 確認ポップアップ
		exchangeConfirmationPopup = InitPopup("Prefab/Exchange/" + EXCHANGE_CONFIRMATION_POPUP_PREFAB_NAME).GetComponent<ExchangeConfirmationPopup>();

		// 結果ポップアップ
		exchangeResultPopup = InitPopup("Prefab/Exchange/" + EXCHANGE_RESULT_POPUP_PREFAB_NAME).GetComponent<ExchangeResultPopup>();
	}

	/// <summary>
	/// ポップアップを1つ初期化
	/// </summary>
	/// <param name="prefabName"></param>
	/// <returns></returns>
	private MonoBehaviour InitPopup(string prefabName)
	{
		// Each popup is parented under the NGUI root with zero position and unit scale, and stays
		// inactive until its Show is called.
		MonoBehaviour popup = Instantiate(Resources.Load<MonoBehaviour>(prefabName));
		popup.transform.parent = objNGUIRoot.gameObject.transform;
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		popup.transform.gameObject.SetActive(false);

		return popup;
	}

	/// <summary>
	/// 数量選択ポップアップを表示する
	/// </summary>
	/// <param name="exchangeData"></param>
	/// <param name="MemoryAsset"></param>
	public void ShowExchangeNumSelectPopup(ExchangeData exchangeData, ASSET MemoryAsset)
	{
		// A new quantity popup is instantiated on each call and the field is pointed at it, so
		// HidePopups hides the latest one.
		exchangeNumSelectPopup = InitPopup("Prefab/Exchange/" + EXCHANGE_NUM_SELECT_POPUP_PREFAB_NAME).GetComponent<ExchangeNumSelectPopup>();
		exchangeNumSelectPopup.SetData(this, exchangeData);
		exchangeNumSelectPopup.Show();

		// Only memory rewards load a texture, from the asset the caller passes in.
		if (exchangeData.TgtType == ExchangeDef.TgtType.MEMORY)
		{
			StartCoroutine(exchangeNumSelectPopup.LoadMemoryTexture(MemoryAsset));
		}
	}

	/// <summary>
	/// 確認ポップアップを表示する
	/// </summary>
	/// <param name="exchangeData"></param>
	/// <param name="exchangeNum"></param>
	public void ShowConfirmationPopup(ExchangeData exchangeData, int exchangeNum)
	{
		exchangeConfirmationPopup.SetData(this, exchangeData, exchangeNum);
		exchangeConfirmationPopup.Show();
	}

	/// <summary>
	/// 結果ポップアップを表示する
	/// </summary>
	/// <param name="message"></param>
	public void ShowResultPopup(string message)
	{
		exchangeResultPopup.SetData(this, message);
		exchangeResultPopup.Show();

		this.UpdateAllExchange();
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void HidePopups()
	{
		exchangeNumSelectPopup.Hide();
		exchangeConfirmationPopup.Hide();
		exchangeResultPopup.Hide();
	}

	private IEnumerator LoadMemoryTexture(ExchangeTab exchangeTab)
	{
		foreach (ExchangeItem exchangeItem in exchangeTab.ExchangeItemList)
		{
			if (exchangeItem.ExchangeData.TgtType == ExchangeDef.TgtType.MEMORY)
			{
				// The asset is stored on the item before its load coroutine starts.
				exchangeItem.MemoryAsset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, exchangeItem.ExchangeData.MemoryData, -1);
				StartCoroutine(exchangeItem.LoadMemoryTexture());
			}
		}

		// All loads are started without waiting for them; this coroutine ends after one yield.
		yield return 0;
	}

	/// <summary>
	/// 全ての交換情報を更新する
	/// </summary>
	private void UpdateAllExchange()
	{
		foreach (ExchangeTab tab in exchangeTabList)
		{
			foreach (ExchangeItem item in tab.ExchangeItemList)
			{
				item.ExchangeData.UpdateSrcItemCurrentNum();
				item.ExchangeData.UpdateTgtCurrentNum();

				item.UpdateView();
			}
		}
	}

	/// <summary>
	/// プレゼントボタンを押した時
	/// </summary>
	private void pushPresentBoxBtn()
	{
		header.startBackKey("プレゼント");

		header.presentBox.openWindow();

		// The screen in front is remembered so closing the present box can return to it.
		preSceneType = sceneType;
		sceneType = ExchangeDef.SceneType.PRESENT_BOX;
	}

	/// <summary>
	/// プレゼントポップアップが開かなかった場合のポップアップを閉じるイベント
	/// </summary>
	private void presentNoPopupCloseEvent()
	{
		header.presentBox.updateBalloon();

		header.presentBox.closePresnetWindow();

		// Restores the screen saved in pushPresentBoxBtn, then refreshes every entry's counts.
		sceneType = preSceneType;

		header.startBackKey(ExchangeDef.TITLE_NAME[(int)sceneType]);

		header.setExplanatory("いろいろなアイテムを交換して入手できます");

		UpdateAllExchange();
	}

	/// <summary>
	/// 戻るボタンを押した時の挙動変更
	/// </summary>
	public void tapBackBtn()
	{
		// List goes home; memory detail closes back to the list; present box returns to the saved
		// screen and refreshes counts.
		switch (sceneType)
		{
			case ExchangeDef.SceneType.EXCHANGE_ITEM_LIST:
				changeScene(SurfDef.Scene.SCENE_HOME);
				break;
			case ExchangeDef.SceneType.MEMORY_DETAIL:
				preSceneType = sceneType;
				sceneType = ExchangeDef.SceneType.EXCHANGE_ITEM_LIST;
				if (MemoryListDetail != null) MemoryListDetail.closeWindow();
				header.collideEnableAll(false, false);
				break;
			case ExchangeDef.SceneType.PRESENT_BOX:
				sceneType = preSceneType;
				UpdateAllExchange();
				break;
		}

		// The back key and title are re-registered for whichever scene is now in front, indexed by
		// its scene type.
		header.setBackKey(new EventDelegate.Callback(tapBackBtn), ExchangeDef.TITLE_NAME[(int)sceneType]);
		header.startBackKey(ExchangeDef.TITLE_NAME[(int)sceneType]);
	}
}
