/*
 * Shows the top panel for one training event: its period, accumulated and next-target points, new
 * and clear badges, time-bonus state and next point reward. Create clones the prefab and stores
 * the scene manager and reward board. It then sets the flags, hides the point-reward widgets when
 * they don't apply, and computes nextRewardData. UpdateView later refreshes the labels from
 * eventData. The button handlers open the next-reward popup, the full reward board or the
 * time-bonus message, and the popup's memory icon opens a detail window held on the scene manager.
 * nextRewardData and assetData are shared by popup creation, the popup's close handler and the
 * icon tap.
 */
using UnityEngine;

using System.Collections.Generic;

public class EventTrainingTop : MonoBehaviour {

    const string TOP_SPRITE_PREFIX = "SpecialTrainingTop";

    public UILabel termLabel;

    public UILabel newLabel;
    public UILabel clearLabel;
    public UIButton charangeBtn;
    public UILabel totalPointNameLabel;
    public UILabel totalPointLabel;
    public UILabel nextPointLabel;

    public ABSprite topSprite;

    public BoxCollider nextRewardBtnCollision;
    public UIButton nextRewardBtn;
    public NewYearBlockView newYearBlock;
    public ABSprite bgSprite;
    public UIButton guerrillaBtn;

    private PopUpExplanatory rewardPopup;
    public EventTrainingPointRewardBoard rewardBoard;

    private TrainingDef.PointRewardData nextRewardData;

    private TrainingMgr sceneMgr;

    private ASSET assetData;

    [Space()]

    //ヘッダー部分の情報
    public bool newFlag;
    public bool clearFlag;

    public EventTrainingData eventData;

    public List<GameObject> generalTrainingHideObjcts = new List<GameObject>();

    public static EventTrainingTop Create(
        Transform parent, 
        Vector3 position, 
        EventTrainingData data,
        Transform rewardListParent,
        TrainingMgr sceneMgr,
        EventTrainingPointRewardBoard rewardBoard) {

        string prefabPath = "Prefab/Training/Dynamic/EventTrainingTop";

        EventTrainingTop instance = Resources.Load<EventTrainingTop>(prefabPath);

        instance = Instantiate(instance) as EventTrainingTop;

        instance.gameObject.transform.parent = parent;

        instance.gameObject.transform.localScale = Vector3.one;

        instance.gameObject.transform.localPosition = position;

        instance.sceneMgr = sceneMgr;

        instance.rewardBoard = rewardBoard;

        //詳細画像を設定
        instance.topSprite.spriteName = TOP_SPRITE_PREFIX + "_" + data.eventID.ToString();

        instance.eventData = data;

        // Only the two named event types relabel the total; other types keep the prefab's label
        // text.
        switch (data.eventType)
        {
            case EventData.EventType.TRAINIG:
                instance.totalPointNameLabel.text = "累計" + TrainingDef.EVENT_TRAINING_POINT_NAME;
                break;
            case EventData.EventType.CLUB_DIARY:
                instance.totalPointNameLabel.text = "累計" + TrainingDef.EVENT_CLUB_DIARY_POINT_NAME;
                break;
        }

        // The flags come from the entry in AppMgr.eventTrainingDataList under this id, not from
        // the data argument, so that list must already hold the event.
        instance.updateClearNewFlag(data.eventID);

        // 特訓系イベントかポイント報酬がない場合は、ポイント報酬周りの表示を変更する
        if (data.eventType == EventData.EventType.SP_TRAINING || data.pointRewardList == null || data.pointRewardList.Count == 0) {

            foreach( GameObject obj in instance.generalTrainingHideObjcts) {

                obj.SetActive( false );
            }
        }
        // Runs even when the widgets were hidden. With a null reward list it returns at once and
        // leaves nextRewardData unchanged.
        instance.updateNextRewardData();

        return instance;
    }

    public void UpdateView() {

        clearLabel.gameObject.SetActive(clearFlag);

        newLabel.gameObject.SetActive(newFlag);

        totalPointLabel.text = string.Format("{0:N0}", eventData.totalPoint.ToString("N0"));
        nextPointLabel.text = string.Format("{0:N0}", eventData.nextPoint.ToString("N0"));

        updateGuerrillaObj();

        //期間文字列生成
        try
        {
            // Start and end are passed through ToString and Convert.ToDateTime. Any exception
            // while parsing or formatting goes to the catch, which logs it and shows "-". Hours
            // and minutes are zero-padded but month and day are not, so a 3/5 9:00 start reads
            // "3/5 09:00".
            System.DateTime startDataTime = System.Convert.ToDateTime(eventData.startDate.ToString());
            System.DateTime endDataTime = System.Convert.ToDateTime(eventData.endDate.ToString());

            termLabel.text = string.Format("【期間】{0}/{1} {2}:{3} ～ {4}/{5} {6}:{7} まで", 
                                            startDataTime.Month,
                                            startDataTime.Day,
                                            startDataTime.Hour.ToString("00"),
                                            startDataTime.Minute.ToString("00"),
                                            endDataTime.Month, 
                                            endDataTime.Day,
                                            endDataTime.Hour.ToString("00"),
                                            endDataTime.Minute.ToString("00")
                                            );
        }
        catch (System.Exception e)
        {

            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, e.Message);
            termLabel.text = "-";
        }


    }

    public void updateClearNewFlag(int eventID)
    {
        // newFlag and clearFlag start true and are ANDed over every training menu. Each stays true
        // only when all menus are new, or all are cleared. An event with no menus leaves both
        // true.
        EventTrainingData data = AppMgr.eventTrainingDataList[eventID];

        newFlag = true;
        clearFlag = true;

        foreach(EventTrainingData.EventTrainingMenuInfo info in data.eventTrainingList.Values)
        {
            newFlag &= info.trainingData.isNew;
            clearFlag &= info.trainingData.isClear;
        }
    }

    public void createRewardPopup() {

        SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();

        // Any earlier popup is destroyed before a new one is built, so repeated taps keep a single
        // popup.
        if (rewardPopup != null) {

            Destroy(rewardPopup.gameObject);
        }
        //（新）報酬一覧のPOPUPを生成
        rewardPopup = PopUpExplanatory.createPopUpExplanatory(sceneBaseManager.objNGUIRoot.transform);


        // Recomputed here so the popup reflects the latest totalPoint.
        updateNextRewardData();

        string rewardNameText = string.Empty;
        switch (nextRewardData.data.rewardType) {

            case TrainingDef.RewardType.ITEM:
                rewardNameText = nextRewardData.data.rewardName + " × " + nextRewardData.data.rewardValue;
                // The item sprite is "item_" plus the icon id padded to three digits, so icon 7
                // gives "item_007".
                rewardPopup.setDataIcon("次回報酬", rewardNameText, "item_" + AppMgr.getItemIconId(nextRewardData.data.rewardItemID).ToString("000") );
                break;

            case TrainingDef.RewardType.MEMORY:

                // In this branch the memory icon's bundle data is kept in assetData, so
                // closeRewardPopUp can unload that bundle when the popup closes.
                rewardNameText = nextRewardData.data.rewardMemoryData.memoryName + " × " + nextRewardData.data.rewardValue.ToString();

                //ボスアイコンの画像を取得
                assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, nextRewardData.data.rewardMemoryData);

                bool specialEffect = false;
                if(nextRewardData.data.rewardMemoryData.specialEffectText != null && nextRewardData.data.rewardMemoryData.specialEffectText != string.Empty)
                {
                    specialEffect = true;
                }

                rewardPopup.setMemoryIcon("次回報酬", rewardNameText, nextRewardData.data.rewardItemID, nextRewardData.data.rewardMemoryData.rarity, nextRewardData.data.rewardMemoryData.direction , specialEffect );
                rewardPopup.setPanelDepth(7);

                // Tapping the memory icon opens its detail window through tapRewardIcon.
                rewardPopup.setRewardIconBtnEvent( tapRewardIcon );
                break;
        }

        string pointRewardText = TrainingDef.POINT_REWARD_POPUP_TEXT;
        switch(eventData.eventType)
        {
            case EventData.EventType.TRAINIG:
                pointRewardText += TrainingDef.EVENT_TRAINING_POINT_NAME;
                break;
            case EventData.EventType.CLUB_DIARY:
                pointRewardText += TrainingDef.EVENT_CLUB_DIARY_POINT_NAME;
                break;
        }

        // The popup text gets the event's point name appended, and any {0} in it is filled with
        // nextPoint.
        string pointRewardTextInsert = string.Format(pointRewardText , eventData.nextPoint );

        rewardPopup.setTextOnly( pointRewardTextInsert, TrainingDef.POINT_REWARD_POPUP_POS );

        //リワード用のポップ時にヘッダーの巻き戻しボタンを押せないようにする。
        sceneBaseManager.header.collideEnableAll(true, true);
        //ポイント報酬詳細画面のための閉じるボタンを設定する。
        rewardPopup.setCloseBtn( this, "closeRewardPopUp");
    }

    private void closeRewardPopUp() {

        if (rewardPopup != null) {

            // Only the memory branch loaded assetData, so the bundle is unloaded only for memory
            // rewards. The type check reads nextRewardData, which createRewardPopup refreshed
            // before building the popup.
            if(nextRewardData.data.rewardType == TrainingDef.RewardType.MEMORY)
            {
                //アセットを削除する
                AssetBundleManager.UnloadAssetBundle(assetData.bundleName);
                Resources.UnloadUnusedAssets();
            }
            rewardPopup.closeWindow();
        }
    }

    public void tapBtn() {

        // One handler serves several buttons and branches on the tapped button's GameObject name.
        // Renaming a button in the prefab stops its action without any error.
        switch (UIButton.current.name) {

            case "NextRewardBtn":

                createRewardPopup();
                break;

            case "RewardAllBtn":

                AppMgr.nowSelectedEventId = eventData.eventID;
                // The scene type is switched first because its integer value indexes
                // TrainingDef.TITLE_NAME for the header title.
                sceneMgr.sceneType = TrainingDef.TrainingSceneType.POINT_REWARD_LIST;
                AppMgr.getSceneBaseManager().header.startBackKey( TrainingDef.TITLE_NAME[(int)sceneMgr.sceneType]);

                rewardBoard.Open(eventData);
                break;

            case "ChallengeBtn":

                // Challenge only records the selected event id; this method does no navigation.
                AppMgr.nowSelectedEventId = eventData.eventID;
                break;
        }
    }

    public void updateGuerrillaObj() {

        // The time bonus counts as active when getGuerrilla returns data whose eventData is
        // non-null. Both the button and the background choice follow this one check.
        bool guerrillaObjActive = false;
        
        //ゲリラが取れたら表示
        if ( EventData.getGuerrilla( eventData.eventID ).eventData != null ) {

            guerrillaObjActive = true;
        }

        guerrillaBtn.gameObject.SetActive( guerrillaObjActive );

        //ゲリラが存在するなら背景変更
        if (guerrillaObjActive) {
            bgSprite.spriteName = "SpecialTrainingBgGuerrilla";
        }
        else {
            bgSprite.spriteName = "SpecialTrainingBg";
        }
    }

    public void tapGuerrillaBtn() {

        EventData.GuerrillaData data = EventData.getGuerrilla( eventData.eventID );

        // Default text for an ended bonus. While the bonus is active it is replaced by the bonus
        // time text and its explanation.
        string txt = "タイムボーナスは終了いたしました。";

        if (data.eventData != null){

            txt = EventData.getGuerrillaTimeTxt(eventData.eventID) + "\n\n" + data.bonusExplanatory;
        }

        MessageBox confirmWindow = MessageBox.Create(AppMgr.getSceneBaseManager().objNGUIRoot.transform, MessageBoxDef.MessageBoxType.OK, txt, "タイムボーナス詳細", true);

        confirmWindow.textLabel.color = Color.white;

        confirmWindow.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate()
        {
            confirmWindow.hideAnimation();
        });
    }

    public void tapRewardIcon() {

        // The current scene type is saved in preSceneType before switching to the reward-detail
        // type. That type's integer value indexes both the title table and the explanation table.
        sceneMgr.preSceneType = sceneMgr.sceneType;
        sceneMgr.sceneType = TrainingDef.TrainingSceneType.REWARD_POPUP_DATEIL;

        sceneMgr.header.collideEnableAll(true, false);
        sceneMgr.header.startBackKey(TrainingDef.TITLE_NAME[(int)sceneMgr.sceneType]);
        sceneMgr.header.setExplanatory( TrainingDef.EXPLANATORY_NAME[(int)sceneMgr.sceneType]);

        // Any existing memory detail window is destroyed and recreated, so only one exists. The
        // new one is filled with the next reward's memory data.
        if (sceneMgr.rewardMemoryDetail != null) {

            Destroy(sceneMgr.rewardMemoryDetail.gameObject);
        }
        sceneMgr.rewardMemoryDetail = MemoryListDetail.createInstance(sceneMgr.objNGUIRoot.transform, MemoryDef.DETAIL_WINDOW_CREATE_POSITION);
        sceneMgr.rewardMemoryDetail.gameObject.SetActive( true );

        sceneMgr.rewardMemoryDetail.setDetailData(nextRewardData.data.rewardMemoryData, true, false, true);

        sceneMgr.rewardMemoryDetail.openWindow();
    }


    private void updateNextRewardData(){

        // With no reward list, nextRewardData and the button are left untouched.
        if (eventData.pointRewardList == null) {
            return;
        }

        int count = 0;
        // Counts the rewards already reached and stops at the first one whose needPoint exceeds
        // totalPoint, so count ends as that entry's index. With needPoints 100, 300 and 600 and a
        // totalPoint of 350, count reaches 2 and the 600 entry becomes next. The scan follows list
        // order.
        foreach( TrainingDef.PointRewardData data in eventData.pointRewardList ) {

            if ( data.needPoint <= eventData.totalPoint ) {

                ++count;
            }
            else {
                nextRewardData = eventData.pointRewardList[ count ];
                break;
            }
        }

        // When every entry is reached, a looping last reward (loopPoint above zero) stays the next
        // target. Otherwise the next-reward button is disabled and grayed, and nextRewardData
        // keeps its previous value.
        if (eventData.pointRewardList.Count > 0 && eventData.pointRewardList.Count <= count)
        {
            int lastIndex = eventData.pointRewardList.Count - 1;
            TrainingDef.PointRewardData lastData = eventData.pointRewardList[lastIndex];

            if(lastData.loopPoint > 0)
            {
                nextRewardData = lastData;
            }else{
                nextRewardBtnCollision.enabled = false;
                nextRewardBtn.setBtnColorInChild(Color.gray,true);
            }
        }
    }
}
