/*
 * Lets the player choose how many of one owned item to use, in steps of one or ten. setData builds
 * the item icon and opens the window. ChangeUseNum clamps the count and caps it where recovery
 * would reach the maximum, then refreshes the buttons and the before/after text. The caller
 * supplies the OK action through setOKBtnEvent and reads the chosen count with getUseNum.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemValueWindow : MonoBehaviour {

    public TweenScale itemValueWindowTween;

    public UIButton plusBtn;
    public UIButton minBtn;
    public UIButton plusBtnTen;
    public UIButton minBtnTen;
    public UIButton cancelBtn;
    public UIButton okBtn;

    private ItemMixIcon itemValueIcon;
    public UILabel recoveryTextLabel;
    
    private MasterDataItem.ItemType itemType = 0;

    public static ItemValueWindow createInstance(Transform parentTrans) {

        ItemValueWindow instance = Instantiate(Resources.Load<ItemValueWindow>("Prefab/Training/ItemValueWindow"));

        instance.transform.parent = parentTrans;

        instance.transform.localPosition = Vector3.zero;

        instance.transform.localScale = Vector3.one;

        // Cancel closes the window. All four step buttons share tapBtn, which tells them apart by
        // name.
        EventDelegate.Add(instance.cancelBtn.onClick, new EventDelegate.Callback(instance.closeWindow));
        EventDelegate.Add( instance.plusBtn.onClick, new EventDelegate.Callback(instance.tapBtn));
        EventDelegate.Add( instance.minBtn.onClick, new EventDelegate.Callback(instance.tapBtn));
        EventDelegate.Add( instance.plusBtnTen.onClick, new EventDelegate.Callback(instance.tapBtn));
        EventDelegate.Add( instance.minBtnTen.onClick, new EventDelegate.Callback(instance.tapBtn));

        return instance;
    }

    public void setData( int itemID , MasterDataItem.ItemType type) {

        // Any previous icon is destroyed, so reopening the window for another item leaves just one
        // icon.
        if (itemValueIcon != null) {
            Destroy(itemValueIcon.gameObject);
        }

        itemType = type;

        itemValueIcon = ItemMixIcon.Create(itemValueWindowTween.transform);

        // The owned count comes from AppMgr.userData.itemValueList under itemID.
        itemValueIcon.setData( itemID , AppMgr.userData.itemValueList[itemID] , 0 );

        //0個のアイコンの色を変える
        itemValueIcon.tapIcon();

        // A step of zero lifts the count to the minimum of one and refreshes the buttons and text.
        ChangeUseNum( 0 );
        itemValueIcon.selectObj.SetActive( false );

        openWindow();
    }


    public void ChangeUseNum( int num ) {

        if (itemValueIcon != null) {

            // The previous count, used to search upward again if AP would overflow.
            int noVal =  itemValueIcon.selectNum;

            // Keeps the count within 1 to ownNum. With 5 owned, adding ten to 4 gives 5, and
            // taking ten from 3 gives 1.
            if (itemValueIcon.selectNum + num <= 1) {

                itemValueIcon.selectNum = 1;
            }
            else if ( itemValueIcon.selectNum + num > itemValueIcon.ownNum ) {

                itemValueIcon.selectNum = itemValueIcon.ownNum;
            }
            else
            {
                itemValueIcon.selectNum += num;
            }

            itemValueIcon.OnValidate();

            int usedValue = 0;
            //回復計算
            switch (itemType)
            {
                case MasterDataItem.ItemType.RECOVERY_AP:
                    // Each unit restores round(apMax × itemValue / 100), added on top of apNow.
                    usedValue = AppMgr.userData.apNow + Mathf.RoundToInt(AppMgr.userData.apMax * (AppMgr.getItemMasterData(itemValueIcon.masterId).itemValue / 100f)) * itemValueIcon.selectNum;
                    if (usedValue >= AppMgr.userData.apMax)
                    {
                        // When the total reaches apMax, the count is rebuilt upward from the
                        // previous value and stops at the first count that reaches apMax. Take
                        // apMax 100, a 50% item, apNow 30, 5 owned and a previous count of 1. Plus
                        // ten clamps to 5 (280), so counting restarts at 1 and stops at 2 (130).
                        int max = itemValueIcon.selectNum;
                        itemValueIcon.selectNum = noVal;

                        for (int idx = noVal; idx < max; ++idx) {

                            ++itemValueIcon.selectNum;
                            usedValue = AppMgr.userData.apNow + Mathf.RoundToInt(AppMgr.userData.apMax * (AppMgr.getItemMasterData(itemValueIcon.masterId).itemValue / 100f)) * itemValueIcon.selectNum;
                            if (isRecoveryMax(itemType, usedValue))
                            {
                                break;
                            }
                        }

                        itemValueIcon.OnValidate();
                    }
                    // Recomputed after any adjustment so the label shows the final count.
                    usedValue = AppMgr.userData.apNow + Mathf.RoundToInt(AppMgr.userData.apMax * (AppMgr.getItemMasterData(itemValueIcon.masterId).itemValue / 100f)) * itemValueIcon.selectNum;
                    break;
                case MasterDataItem.ItemType.RECOVERY_LEAGUE:
                    // League tickets add one per item, and the count is cut to just fill the gap.
                    // With a max of 5, 3 held and 4 chosen, the count becomes 2.
                    if (AppMgr.userData.leagueTicketNow + itemValueIcon.selectNum >= AppMgr.userData.leagueTicketMax) {

                        itemValueIcon.selectNum = AppMgr.userData.leagueTicketMax - AppMgr.userData.leagueTicketNow;
                        itemValueIcon.OnValidate(); //再計算
                    }
                    usedValue = AppMgr.userData.leagueTicketNow + itemValueIcon.selectNum;
                    break;
                case MasterDataItem.ItemType.EVENT_FEVER:
                    // Fever items are not capped here, and isRecoveryMax returns false for them,
                    // so only ownNum limits the count.
                    usedValue = AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId] + itemValueIcon.selectNum * HeaderDef.FEVER_UP_COUNT;
                    break;
                case MasterDataItem.ItemType.EVENT_CLUB_SPECIAL:
                    usedValue = AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId] + itemValueIcon.selectNum * HeaderDef.FEVER_UP_COUNT_CLUB_DIARY;
                    break;
            }

            // All buttons are re-enabled first, then the limits below gray out the ones that can't
            // apply. Plus is blocked when one more would exceed ownNum or the value is already
            // full; minus is blocked at a count of one.
            plusBtn.setBtnColorInChild(Color.white,true);
            plusBtn.enabled = true;
            minBtn.setBtnColorInChild(Color.white, true);
            minBtn.enabled = true;
            plusBtnTen.setBtnColorInChild(Color.white, true);
            plusBtnTen.enabled = true;
            minBtnTen.setBtnColorInChild(Color.white, true);
            minBtnTen.enabled = true;

            //⇒を超えていたら此処
            if ( itemValueIcon.selectNum + 1 > itemValueIcon.ownNum || isRecoveryMax(itemType, usedValue) ) {
                plusBtn.setBtnColorInChild(Color.gray, true);
                plusBtn.enabled = false;
                plusBtnTen.setBtnColorInChild(Color.gray, true);
                plusBtnTen.enabled = false;
            }

            if ( itemValueIcon.selectNum <= 1 ) {
                minBtn.setBtnColorInChild(Color.gray, true);
                minBtn.enabled = false;
                minBtnTen.setBtnColorInChild(Color.gray, true);
                minBtnTen.enabled = false;

            }

            switch(itemType)
            {
                case MasterDataItem.ItemType.RECOVERY_AP:
                    recoveryTextLabel.text = string.Format(HeaderDef.RECOVERY_VALUE_AP, AppMgr.userData.apNow, usedValue);
                    break;
                case MasterDataItem.ItemType.RECOVERY_LEAGUE:
                    recoveryTextLabel.text = string.Format(HeaderDef.RECOVERY_VALUE_LEAGUE, AppMgr.userData.leagueTicketNow, usedValue);
                    break;
                case MasterDataItem.ItemType.EVENT_FEVER:
                case MasterDataItem.ItemType.EVENT_CLUB_SPECIAL:
                    recoveryTextLabel.text = string.Format(HeaderDef.RECOVERY_VALUE_FEVER, AppMgr.eventFeverCountList[AppMgr.nowSelectedEventId], usedValue);
                    break;
            }
        }
    }

    public void tapBtn() {

        switch (UIButton.current.name) {

            case "PlusBtn":
                ChangeUseNum(1);
                break;

            case "MinBtn":
                ChangeUseNum(-1);
                break;

            case "PlusBtnTen":
                ChangeUseNum(10);
                break;

            case "MinBtnTen":
                ChangeUseNum(-10);
                break;
        }

        itemValueIcon.selectObj.SetActive( false );
    }

    public void openWindow() {

        // Resetting before playing makes every reopen start the scale animation from its first
        // frame.
        itemValueWindowTween.ResetToBeginning();
        itemValueWindowTween.PlayForward();
    }

    public void closeWindow() {

        itemValueWindowTween.PlayReverse();
    }

    private bool isRecoveryMax(MasterDataItem.ItemType itemType, int usedValue)
    {
        bool flag = false;
        // Only AP and league have a ceiling; every other type returns false.
        switch (itemType)
        {
            case MasterDataItem.ItemType.RECOVERY_AP:
                flag = (usedValue >= AppMgr.userData.apMax);
                break;
            case MasterDataItem.ItemType.RECOVERY_LEAGUE:
                flag = (usedValue >= AppMgr.userData.leagueTicketMax);
                break;
        }

        return flag;
    }

    public void setOKBtnEvent(EventDelegate.Callback callback)
    {
        // OKボタンはタップすると常に閉じる仕様なので一度全てuiEventListenerを削除してから設定
        List<EventDelegate> listenerList = new List<EventDelegate>(okBtn.onClick);
        // The handlers are copied first because removing them from okBtn.onClick while enumerating
        // it would change the list mid-loop. Exactly one handler remains afterwards.
        foreach (EventDelegate eventDelegate in listenerList)
        {
            EventDelegate.Remove(okBtn.onClick, eventDelegate);
        }
        EventDelegate.Add(okBtn.onClick, new EventDelegate(callback));
    }

    public int getUseNum()
    {
        return itemValueIcon.selectNum;
    }
}
