/*
 * Drives one row of a mission list: setData fills the name, achievement time and reward visuals
 * from a mission record, and setInitState or setClearState then picks which of the clear button,
 * date, clear mark and progress count are shown. Reaching the ACHIEVED state writes the row's
 * record back into the matching entry of the mission scene's or guild scene's static list. Tapping
 * the reward icon opens a popup guarded by the shared MissionMgr.isOpenPopUp flag. For memory
 * rewards, a further tap opens a detail window, and tapping the header's menu button then hands
 * that window's chart to the header. setData must run before the state methods, which read
 * missionData.rewardType.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//--------------------------------------------------
// ミッションシーンのアイテムに対するスクリプト
//--------------------------------------------------
public class MissionItem : MonoBehaviour
{
    /// <summary>
    /// Record given to setData. setInitState and setClearState change its state and progress
    /// fields, setClearState may copy it back into a scene list, and getData returns it.
    /// </summary>
    private MissionDef.MissionData missionData;			// ミッション1項目のデータ
    public ABSprite presentItemSprite;					// プレゼントのアイテム用スプライト
    public ABSprite presentMemory;						// プレゼントのメモリアル用スプライト
    public UITexture presentMemoryTexture;				// プレゼントのメモリアル用テクスチャ
    public UILabel presentNameLabel;					// プレゼントの名称
    private int presentNum;								// プレゼントの個数
    public UILabel conditionsLabel;						// 達成条件
    public UILabel dateLabel;							// 達成日時
    public UIButton clearButton;						// ミッションクリアボタン
    public UISprite clearSprite;						// ミッションクリアマーク
    public ProgressUpdateBar progresUpDateBar;          // 進捗度バー
    public UILabel progresConutLabel;                   // 進捗度テキスト
    public UIButton rewardIconBtn;                      // プレゼントアイコンボタン
    PopUpExplanatory rewardPopUp;                       // プレゼントポップアップ
    public ABSprite SpecialIcon;                        // スペシャルアイコン

    /// <summary>
    /// Created on the first memory reward and reused by later setData calls, so a row that is
    /// filled again does not create a second rarity icon.
    /// </summary>
    MemoryRarityIconS rewardMemoryRarityIcon;
    /// <summary>
    /// Holds success_text from setInitState and stays empty until that runs. setItemUIPropaty
    /// compares it to decide whether the progress count is forced to zero.
    /// </summary>
    private string jsonDataText = string.Empty;

    //--------------------------------------------------
    // 初期処理
    //--------------------------------------------------
    void Awake()
    {
        // プレゼントアイコンがクリックされた時の処理
        EventDelegate.Set(rewardIconBtn.onClick, createPopUp);
    }

    //--------------------------------------------------
    // 初期値設定
    // _data	: ミッション1項目のデータ
    //--------------------------------------------------
    public void setData(MissionDef.MissionData _data)
    {
        // データを設定
        missionData = _data;
        // 個数
        presentNum = _data.itemNum;
        // 条件
        conditionsLabel.text = _data.missionName;

        // 達成日時
        dateLabel.text = _data.missionClearTime.ToString("yyyy/MM/dd HH:mm") + " 達成！";

        // プレゼント
        switch (_data.rewardType) 
		{
		  	case MissionDef.RewardType.ITEM:
		        // Example: an item named Coin with itemNum 3 shows "Coin × 3".
		        presentNameLabel.text = _data.itemName + " × " + _data.itemNum;
		        presentMemory.gameObject.SetActive(false);
		        presentItemSprite.spriteName = _data.itemSpriteName;
				presentItemSprite.gameObject.SetActive(true);
				break;
		  	case MissionDef.RewardType.MEMORY:
				presentNameLabel.text = _data.rewardMemoryData.memoryName + " × " + _data.itemNum;
		        presentItemSprite.gameObject.SetActive(false);
		        presentMemory.gameObject.SetActive(true);
				presentMemoryTexture.mainTexture = null;
				if(rewardMemoryRarityIcon == null)
				{
					// Given the memory sprite's transform and a fixed offset of (46, -50).
					rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(presentMemory.transform, new Vector3(46.0f, -50.0f));
				}
				rewardMemoryRarityIcon.setRarity(_data.rewardMemoryData.rarity,true);
				rewardMemoryRarityIcon.setDepth(8);
				// The special icon is hidden first and shown only when specialEffectText is
				// neither null nor empty, so a row refilled with a plain memory loses the icon
				// left by an earlier special one.
				SpecialIcon.gameObject.SetActive(false);
				if(_data.rewardMemoryData.specialEffectText != null && _data.rewardMemoryData.specialEffectText != string.Empty)
				{
					SpecialIcon.MakePixelPerfect();
					SpecialIcon.gameObject.SetActive(true);
				}
				break;
		  	default:
		        // Any other reward type hides the item sprite and the memory texture's object. The
		        // name label keeps whatever text it already had.
		        presentItemSprite.gameObject.SetActive(false);
				presentMemoryTexture.gameObject.SetActive(false);
				break;
		}
    }

    //--------------------------------------------------
    // プレゼントのメモリアルテクスチャを読み込む
    // assetData	: 読み込むアセットのデータ
    //--------------------------------------------------
    public IEnumerator loadMemoryTexture(ASSET assetData)
	{
        // A texture that is already loaded is kept. setData clears it when the row is given a
        // new card, so the new image is loaded.
        if(presentMemoryTexture.mainTexture == null)
        {
            // Yielding on the nested coroutine lets a caller that yields on loadMemoryTexture wait
            // until the texture has been applied.
            yield return StartCoroutine(Utility.texture2DSetUITexture(presentMemoryTexture,assetData,true,true));
        }
    }

    //--------------------------------------------------
    // ミッションクリアボタンにイベント設定
    // _sceneMgr : シーンマネージャー
    // _functionName : 関数名
    //--------------------------------------------------
    public void setButtonTapEvent(SceneMgr _sceneMgr, string _functionName)
    {
        // NGUI's EventDelegate finds the method by name on the scene manager, so _functionName
        // must match a method there. Add appends, so calling this again puts another handler on
        // the same button.
        EventDelegate ed = new EventDelegate(_sceneMgr, _functionName);
        clearButton.onClick.Add(ed);
    }

    //--------------------------------------------------
    // UIのプロパティ設定
    // _buttonActive	: ボタンを表示するか
    // _dateActive		: 日付を表示するか
    // _clearActive		: クリアマークを表示するか
    // _presentColor	: プレゼントのカラー
    // _isProgressCount : 進行度表示器を表示するか
    //--------------------------------------------------
    private void setItemUIPropaty(bool _buttonActive, bool _dateActive, bool _clearActive, Color _presentColor, bool _isProgressCount)
    {
        // ボタンのアクティブ設定（false:非表示、true:表示）
        clearButton.gameObject.SetActive(_buttonActive);
        // 日付のアクティブ設定（false:非表示、true:表示）
        dateLabel.cachedGameObject.SetActive(_dateActive);
        // クリアマークのアクティブ設定（false:非表示、true:表示）
        clearSprite.gameObject.SetActive(_clearActive);
        // プレゼント
        switch (missionData.rewardType)
        {
            // Only the visuals for the row's reward type are tinted. ACHIEVED passes
            // MissionDef.CLEAR_ITEM_COLOR and the other states pass white.
            case MissionDef.RewardType.ITEM:
                presentItemSprite.color = _presentColor;
                break;
            case MissionDef.RewardType.MEMORY:
                presentMemoryTexture.color = _presentColor;
                presentMemory.color = _presentColor;
                break;
            default:
                break;
        }

        // When success_text equals the same literal that createPopUp uses as its title, current
        // progress is set to zero before the bar and label are drawn.
        if(jsonDataText == "ミッション達成報酬")
        {
            missionData.progressNow = 0;
        }
        else if (missionData.numIgnore)
        {
            // Missions flagged numIgnore get their progress replaced by a 0-or-1 scale. With the
            // clear mark shown the row reads "1 / 1" with a full bar, otherwise "0 / 1" with an
            // empty bar.
            missionData.progressNow = 0;
            if (_clearActive)
            {
                missionData.progressNow = 1;
            }
            missionData.progressMax = 1;
        }
        // Multiplying by 1.0f makes the division floating-point, so progress 3 of 10 gives 0.3
        // where integer division would give 0.
        progresUpDateBar.setValue((missionData.progressNow * 1.0f) / (missionData.progressMax * 1.0f));

        // The text is updated even while the label is hidden, so it is already current when a
        // later state shows it.
        progresConutLabel.gameObject.SetActive(_isProgressCount);
        progresConutLabel.text = missionData.progressNow.ToString() + " / " + missionData.progressMax.ToString();
    }

    //--------------------------------------------------
    // ミッション項目のクリアステート設定
    // クリアマークや達成日時の表示などを変更する
    // _state : ミッション項目のステート
    //--------------------------------------------------
    public void setClearState(MissionDef.MissionState _state)
    {
        // クリアステートを設定
        missionData.missionClearState = _state;

        // クリアステートの状態で分岐
        switch (_state)
        {
            //進行中 or 失敗
            case MissionDef.MissionState.PROGRESS:
            // PROGRESS and FAILED share one display, and it is the only one that shows the
            // progress count.
            case MissionDef.MissionState.FAILED:
                // クリアボタン(非表示)、達成日時(非表示)、クリアマーク(非表示)、カラー(白)
                setItemUIPropaty(false, false, false, Color.white
							,true);
                break;
            //クリア済み(達成日時の表示、クリア表示待ち中)
            case MissionDef.MissionState.CLEAR:
		        // クリアボタン(表示)、達成日時(表示)、クリアマーク(非表示)、カラー(白)
                setItemUIPropaty(true, true, false, Color.white
							, false);
                break;
            //クリア済み(達成日時の表示)
            case MissionDef.MissionState.ACHIEVED:
                // クリアボタン(非表示)、達成日時(表示)、クリアマーク(表示)、カラー(黒)
                setItemUIPropaty(false, true, true, MissionDef.CLEAR_ITEM_COLOR
							, false);

				// i becomes the list index of this row's record, and each scene branch replaces
				// that entry with missionData, which now carries the ACHIEVED state.
				int i = 0;
                switch(AppMgr.nowScene)
                {
                    case SurfDef.Scene.SCENE_MISSION:
                        // In the mission scene an entry matches on both missionID and groupID. The
                        // loop stops at the match, leaving i at its index.
                        foreach (var missionDataNow in MissionMgr.missionList)
                        {
                            if (missionDataNow.missionID == missionData.missionID && missionDataNow.groupID == missionData.groupID)
                            {
                                break;
                            }

                            ++i;
                        }
                        MissionMgr.missionList[i] = missionData;
                        break;

                    case SurfDef.Scene.SCENE_GUILD:
                        // The guild list matches on missionID alone and replaces the entry inside
                        // the loop, so nothing is written when no entry matches.
                        foreach (var missionDataNow in GuildMissionWindow.m_missionDataList) 
                        {
                            if (missionDataNow.missionID == missionData.missionID)
                            {
                                GuildMissionWindow.m_missionDataList[i] = missionData;
                                break;
                            }

                            ++i;
                        }
                        break;
                }
                break;
            // それ以外
            default:
                break;
        }
    }
	//--------------------------------------------------
    // 初期設定
    // jsonData		: 読み込んだjsonのデータ
    //--------------------------------------------------
    public void setInitState(Dictionary<string, object> jsonData)
    {
        // クリアステートを設定
        missionData.missionClearState = MissionDef.MissionState.PROGRESS;
        // jsonのデータを保持
        jsonDataText = (string)jsonData["success_text"];
        // クリアボタン(非表示)、達成日時(非表示)、クリアマーク(非表示)、カラー(白)
        setItemUIPropaty(false, false, false, Color.white, true);
    }

    //--------------------------------------------------
    // ミッションの項目データを取得
    //--------------------------------------------------
    public MissionDef.MissionData getData()
    {
        // Returns the record with any state and progress values set by setInitState, setClearState
        // or setItemUIPropaty.
        return missionData;
    }
    //--------------------------------------------------
    // ミッションの結果テキストを返す
    //--------------------------------------------------
    public string getResultText()
    {
        // Returns the name label, so the result text follows the last setData: the item or memory
        // name with its count.
        return presentNameLabel.text;
    }
    //--------------------------------------------------
    // ミッションのクリア状態を返す
    //--------------------------------------------------
    public MissionDef.MissionState getState()
    {
        // Reflects the last setClearState or setInitState call. If neither has run, it is the
        // state the record carried into setData.
        return missionData.missionClearState;
    }
    //--------------------------------------------------
    // ミッションのIDを返す
    //--------------------------------------------------
    public int getId()
    {
        return missionData.missionID;
    }
    //--------------------------------------------------
    // ミッションのgroupIDを返す
    //--------------------------------------------------
    public int getGroupID()
    {
        return missionData.groupID;
    }
    //--------------------------------------------------
    // ミッションのオブジェクトIDを返す
    //--------------------------------------------------
    public int getObjectID()
    {
        return missionData.objectID;
    }
    //--------------------------------------------------
    // プレゼントポップアップを生成
    //--------------------------------------------------
    void createPopUp()
    {
        // isOpenPopUp is static and shared by every row, so only one reward popup can be open
        // across the list until closePopup clears the flag.
        if (!MissionMgr.isOpenPopUp)
        {
            MissionMgr.isOpenPopUp = true;

            GameObject parent = AppMgr.getSceneBaseManager().objNGUIRoot.gameObject;
            // The popup is parented to the current scene's NGUI root rather than to this row.
            rewardPopUp = PopUpExplanatory.createPopUpExplanatory(parent.transform,9);
            string text = string.Empty;
            switch(missionData.rewardType)
            {
                // An item reward shows its sprite by name. Only the memory branch gives the popup
                // icon a tap handler.
                case MissionDef.RewardType.ITEM:
                    text = missionData.itemName + " × " + missionData.itemNum.ToString();
                    rewardPopUp.setDataIcon("ミッション達成報酬",text, missionData.itemSpriteName); 
                    break;
                case MissionDef.RewardType.MEMORY:
                    text = missionData.rewardMemoryData.memoryName + " × " + missionData.itemNum.ToString();
                    // Uses the same null-or-empty test that decides SpecialIcon in setData, so the
                    // popup and the row agree on which memories are special.
                    bool special = false;
                    if(!string.IsNullOrEmpty(missionData.rewardMemoryData.specialEffectText))
                    {
                        special = true;
                    }
                    rewardPopUp.setMemoryIcon(
                        "ミッション達成報酬"
                        , text
                        , missionData.rewardMemoryData.masterMemoryID
                        , missionData.rewardMemoryData.rarity
                        , missionData.rewardMemoryData.direction
                        , special
                    );
                    rewardPopUp.setRewardIconBtnEvent(tapRewardIcon);
                    break;
            }
            // The close button finds closePopup by name on this component, so renaming that method
            // leaves the button without a handler.
            rewardPopUp.setCloseBtn(this,"closePopup");
        }
    }

    public void closePopup()
    {
        if(rewardPopUp != null)
        {
            Destroy(rewardPopUp.gameObject);
        }
        // The flag is cleared even when no popup exists, so a later icon tap can always open one
        // again.
        MissionMgr.isOpenPopUp = false;
    }

    //--------------------------------------------------
    // 報酬アイコンをタップ
    //--------------------------------------------------
    void tapRewardIcon()
    {
        Header headerObj = (Header)AppMgr.getSceneBaseManager().header;
        headerObj.collideEnableAll(false,true);
        switch(AppMgr.nowScene)
        {
            case SurfDef.Scene.SCENE_MISSION:
                // TITLE_NAME is indexed by the enum's integer value, so setting sceneType also
                // selects the header title passed to startBackKey.
                MissionMgr.sceneType = MissionDef.SceneType.REWARD_MEMORY_DETAIL;
                headerObj.startBackKey(MissionDef.TITLE_NAME[((int)MissionMgr.sceneType)]);
                // Any earlier detail window is destroyed before a new one is created, so the
                // manager field refers to at most one.
                if(MissionMgr.rewardMemoryDetail != null)
                {
                    Destroy(MissionMgr.rewardMemoryDetail.gameObject);
                }
                MissionMgr.rewardMemoryDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION);
                MissionMgr.rewardMemoryDetail.gameObject.SetActive(true);
				MissionMgr.rewardMemoryDetail.setDetailData(missionData.rewardMemoryData,true,false,true);
				// The detail window is given depth 10.
				MissionMgr.rewardMemoryDetail.setWindowDepth(10);
				MissionMgr.rewardMemoryDetail.openWindow();
                break;
            case SurfDef.Scene.SCENE_GUILD:
                GuildMgr guildMgrObj = (GuildMgr)AppMgr.getSceneBaseManager();
                // The guild branch repeats the mission branch but switches the scene through
                // GuildMgr.setSceneID and keeps the window in GuildMissionWindow.
                guildMgrObj.setSceneID(GuildDef.SceneID.MEMORY_DETAIL);
                if(GuildMissionWindow.m_RewardMemoryDetail != null)
                {
                    Destroy(GuildMissionWindow.m_RewardMemoryDetail.gameObject);
                }
                GuildMissionWindow.m_RewardMemoryDetail = MemoryListDetail.createInstance(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION);
                GuildMissionWindow.m_RewardMemoryDetail.gameObject.SetActive(true);
				GuildMissionWindow.m_RewardMemoryDetail.setDetailData(missionData.rewardMemoryData,true,false,true);
				GuildMissionWindow.m_RewardMemoryDetail.setWindowDepth(10);
				GuildMissionWindow.m_RewardMemoryDetail.openWindow();
                break;
            default:
                break;
        }
        // tapMenuBtn is attached only after the detail window exists, because it reads that
        // window's chart.
        EventDelegate.Add(headerObj.menuBtn.onClick, new EventDelegate.Callback(tapMenuBtn));
    }

    //--------------------------------------------------
    // メニューボタンをタップ
    //--------------------------------------------------
    void tapMenuBtn()
    {
        Header headerObj = (Header)AppMgr.getSceneBaseManager().header;
        // Any chart the header already holds is dropped before the current scene's detail window
        // supplies the new one.
        if(headerObj.memoryDetailChart != null)
        {
            headerObj.memoryDetailChart = null;
        }
        switch(AppMgr.nowScene)
        {
            case SurfDef.Scene.SCENE_MISSION:
                headerObj.memoryDetailChart = MissionMgr.rewardMemoryDetail.memoryStatus.getChart();
                break;
            case SurfDef.Scene.SCENE_GUILD:
                headerObj.memoryDetailChart = GuildMissionWindow.m_RewardMemoryDetail.memoryStatus.getChart();
                break;
            default:
                break;
        }
        // The chart handed to the header starts hidden.
        headerObj.memoryDetailChart.gameObject.SetActive(false);
    }
}
