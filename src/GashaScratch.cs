/*
 * Runs a bonus bottle pick for one gasha lot, from the reward preview through to the prize popup.
 * create builds the prefab, its two character instances and the ball, and stores the rewards. play
 * must then run as a coroutine and drives every phase with timed waits. It blocks twice on shared
 * state: first on selectBottle, which tapBottle sets, then on isApiComp, which callBack sets after
 * it has stored the server's prize in the reward fields and updated the lot's local flags.
 * createRewardPopup reads those fields, and closing the popup destroys the whole object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Bonus bottle minigame: shows rewards, hides and shuffles the bottles, waits for a pick, calls
/// the server and shows the prize popup. cb is invoked when the popup closes.
/// </summary>
public class GashaScratch : MonoBehaviour
{
    /// <summary>
    /// Index-aligned with items: bottle i shows reward i. Bottles destroyed in play then compare
    /// equal to null under Unity's object equality.
    /// </summary>
    public List<ScratchBottle> bottles = new List<ScratchBottle>();
    /// <summary>
    /// create replaces this list with the caller's own list, not a copy, so the empty initial list
    /// is only a default.
    /// </summary>
    [HideInInspector]
    public List<GashaData.Lot.ScratchReward> items = new List<GashaData.Lot.ScratchReward>(); //内部でGashaDataから持ってきた情報を使ってアイテム取得後の情報を作る

    public UISprite touchStart;
    public List<UILabel> titleLabel;
    public UILabel tapSelectLabel;
    public Transform charaParent;

    public UISprite ballSprite;

    private const string REWARD_POPUP_TITLE = "おまけ報酬獲得";

    /// <summary>
    /// Only one popup is kept; createRewardPopup destroys any earlier one before creating a new
    /// one.
    /// </summary>
    private PopUpExplanatory rewardPopup = null;

    /// <summary>
    /// The waiting character shows until a bottle is picked. Then it is deactivated, and
    /// chibiChara, which was held at scale zero, is scaled back to one.
    /// </summary>
    private TrainingChara chibiCharaWait;
    private TrainingChara chibiChara;

    /// <summary>
    /// Set at most once, by tapBottle. Its rewardId is sent as position_id and marks the taken
    /// position in callBack, so it must be non-null before callScratchApi runs.
    /// </summary>
    private ScratchBottle selectBottle;
    public ScratchBottleClash scratchBottleClash;
    public EventDelegate.Callback cb; //GashaResultに処理を渡すためのコールバック

    /// <summary>
    /// Stays false through the reveal and shuffle so that early taps are ignored.
    /// </summary>
    private bool bottleSelectable = false;

    /// <summary>
    /// Only callBack sets this. play waits on it after the smash effect, so a slow server lengthens
    /// that wait.
    /// </summary>
    private bool isApiComp;

    private int gashaId = 0;
    private int gashaLotId = 0;
    private GashaData gashaData;

    /// <summary>
    /// Filled from the server response in callBack and read by createRewardPopup. They keep their
    /// defaults until the response arrives.
    /// </summary>
    private int rewardId = 0;
    private GashaData.Lot.RewardType rewardType = GashaData.Lot.RewardType.ITEM;
    private int rewardNum = 0;
    private string rewardName = "";
    private int rewardRarity = 0;

    /// <summary>
    /// Builds the minigame. The action character and ball start at scale zero so only the waiting
    /// character shows until a bottle is picked.
    /// </summary>
    public static GashaScratch create(Transform parent, int gashaId, int gashaLotId, List<GashaData.Lot.ScratchReward> items, GashaData gashaData)
    {
        // Loading by component type makes Instantiate return the GashaScratch component directly
        // rather than a GameObject.
        GashaScratch gashaScratch = GameObject.Instantiate(Resources.Load<GashaScratch>("Prefab/Gasha/Dynamic/GashaScratch"));
        gashaScratch.transform.parent = parent;
        gashaScratch.transform.localPosition = Vector3.zero;
        gashaScratch.transform.localScale = Vector3.one;
        gashaScratch.gashaId = gashaId;
        gashaScratch.gashaLotId = gashaLotId;
        gashaScratch.gashaData = gashaData;
        gashaScratch.tapSelectLabel.text = GashaDef.SCRATCH_GASHA_BOTTLE_SELECT_TEXT;

        foreach (UILabel title in gashaScratch.titleLabel)
        {
            title.text = GashaDef.SCRATCH_GASHA_TITLE;
        }

        gashaScratch.chibiChara = GameObject.Instantiate(Resources.Load<TrainingChara>("Prefab/Training/TrainingCharacter"));
        gashaScratch.chibiChara.transform.parent = gashaScratch.charaParent;
        gashaScratch.chibiChara.transform.localPosition = Vector3.zero;
        gashaScratch.chibiChara.transform.localScale = Vector3.one;

        //リーダーキャラの情報は取れないので、メインチームのポジがリなら一番戦闘力高いキャラ、リでなければメインチームリーダーを表示
        int charaID = AppMgr.userData.leaderCharaID;

        // A leader in the Li position is swapped for the highest-power character of the main
        // team's first six slots. Missing ids are skipped, and ties keep the earlier slot. If no
        // character has positive power, the leader stays.
        if (AppMgr.charaDataList[AppMgr.userData.leaderCharaID].position == BattleDef.CharaPos.Li)
        {
            foreach (TeamData teamData in AppMgr.teamDataList)
            {
                if (teamData.teamNo == AppMgr.userData.mainTeamNo)
                {
                    // charaIDList must hold at least six entries, or this indexing throws.
                    List<int> charaIdList = new List<int>();
                    charaIdList.Add(teamData.charaIDList[0]);
                    charaIdList.Add(teamData.charaIDList[1]);
                    charaIdList.Add(teamData.charaIDList[2]);
                    charaIdList.Add(teamData.charaIDList[3]);
                    charaIdList.Add(teamData.charaIDList[4]);
                    charaIdList.Add(teamData.charaIDList[5]);

                    int maxPow = 0;
                    foreach (int id in charaIdList)
                    {
                        CharaData charaData;
                        if (AppMgr.charaDataList.TryGetValue(id, out charaData) == false)
                        {
                            continue;
                        }

                        int pow = charaData.totalStatus.calcTotalPower();
                        if (pow > maxPow)
                        {
                            charaID = id;
                            maxPow = pow;
                        }
                    }
                    break;
                }
            }
        }
        // Action pose uses model 4 and the waiting pose model 1, giving animation ids "04_1" and
        // "01_1".
        int modelID = 4;
        string anim_id = "0" + modelID + "_" + 1;

        // The action character uses the chosen charaID, which is the leader or the main team's
        // strongest member.
        gashaScratch.chibiChara.createCharacter(anim_id, charaID);

        // A second instance under the same parent and position shows the waiting pose. Both
        // overlap, and scale or activation picks which one is visible.
        gashaScratch.chibiCharaWait = GameObject.Instantiate(Resources.Load<TrainingChara>("Prefab/Training/TrainingCharacter"));
        gashaScratch.chibiCharaWait.transform.parent = gashaScratch.charaParent;
        gashaScratch.chibiCharaWait.transform.localPosition = Vector3.zero;
        gashaScratch.chibiCharaWait.transform.localScale = Vector3.one;

        int startModelID = 1;
        string anim_id_wait = "0" + startModelID + "_" + 1;

        gashaScratch.chibiCharaWait.createCharacter(anim_id_wait, charaID);
        
        gashaScratch.items = items;

        // Hidden by scale rather than SetActive so that play can reveal the character and the ball
        // in one step by restoring scale one.
        gashaScratch.chibiChara.gameObject.transform.localScale = Vector3.zero;
        
        gashaScratch.ballSprite.gameObject.transform.localScale = Vector3.zero;
        
        return gashaScratch;
    }

    /// <summary>
    /// スクラッチ演出再生
    /// 終わったらコールバックでGashaResultを飛ばす
    /// </summary>
    /// <returns></returns>
    public IEnumerator play()
    {
        var scene = AppMgr.getSceneBaseManager();
        List<ScratchItem> itemList = new List<ScratchItem>();
        // Bottle i shows reward i. Bottles whose reward is null are destroyed, and rewards beyond
        // the bottle count are ignored. Later loops null-check bottles for this reason.
        for (int i = 0; i < items.Count; i++)
        {
            // Rewards past the last bottle get no icon and no bottle.
            if (bottles.Count > i)
            {
                if (items[i] != null)
                {

                    ScratchItem item;
                    // Memory rewards pass the raw reward id and rarity. Other rewards map the item
                    // id through getItemIconId and use rarity 0.
                    if(items[i].rewardType == GashaData.Lot.RewardType.MEMORY)
                    {
                        //メモリーガチャだった場合、itemMasterで別のアイコンを持ってくる
                        item = ScratchItem.create(bottles[i].transform, LeagueRewardItemData.RewardType.MEMORY, (int)items[i].rewardItemId, items[i].rewardRarity , items[i].rewardNum);
                    }
                    else
                    {
                        item = ScratchItem.create(bottles[i].transform, LeagueRewardItemData.RewardType.ITEM, AppMgr.getItemIconId(items[i].rewardItemId), 0 , items[i].rewardNum);
                    }
                    itemList.Add(item);
                    // Only created icons go into itemList, so the hide loop later touches only
                    // icons that were shown.
                    Utility.playForward(item.showTweens);
                }
                else
                {
                    Destroy(bottles[i].gameObject);
                }
            }
        }

        //タッチ待
        touchStart.gameObject.SetActive(true);
        // Any held left button or touch starts the sequence.
        yield return new WaitUntil(() => Input.GetMouseButton(0));

        touchStart.gameObject.SetActive(false);

        //アイコン隠す
        foreach (ScratchItem item in itemList)
        {
            // Icons hide one at a time, 0.1 s apart. Four icons take 0.4 s, then a further 0.5 s
            // pause follows.
            Utility.playForward(item.hideTweens);
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);

        //ボトル移動
        foreach (ScratchBottle bottle in bottles)
        {
            if(bottle != null)
            {
                Utility.playForward(bottle.setPosTweens);
            }
        }

        yield return new WaitForSeconds(0.5f);

        //シャッフル
        scene.objSound.PlaySE(SurfDef.SE.RECEIVE_A, true);

        // The delayed repeat makes the shuffle sound play twice, at 0 s and 0.75 s, within the 2 s
        // shuffle wait.
        scene.objSound.DelayPlaySE(SurfDef.SE.RECEIVE_A, 0.75f,true); //チャカチャカ

        foreach (ScratchBottle bottle in bottles)
        {
            if (bottle != null)
            {
                Utility.playForward(bottle.shuffleTweens);
            }
        }

        yield return new WaitForSeconds(2f); //チャカチャカを聞かせるために

        scene.objSound.PlaySE(SurfDef.SE.BATTLE_START, true);

        //ボトルを選択してください
        bottleSelectable = true;
        // From here tapBottle accepts one pick.
        tapSelectLabel.gameObject.SetActive(true);

        //ボトル選択待
        yield return new WaitUntil(() => selectBottle != null);

        chibiCharaWait.gameObject.SetActive(false);
        chibiChara.gameObject.transform.localScale = Vector3.one;
        ballSprite.gameObject.transform.localScale = Vector3.one;

        tapSelectLabel.gameObject.SetActive(false);

        //APIだけここで呼んで、成功のレスポンスをもらったら演出を再生する
        callScratchApi(gashaId, gashaLotId);

        // The API call runs in the background while the throw animation starts, so the effect does
        // not wait for the server.
        chibiChara.play(0f);

        //ボール演出
        TrainingBallMoveData.scratchMoveList[1] = new TrainingDef.ActionData(selectBottle.transform.localPosition, 0.3f, 5, 20f);

        // The second step of the shared static path was just aimed at the picked bottle. The ball
        // coroutine is not awaited; the fixed 1.1 s wait below covers its flight.
        StartCoroutine(TrainingAction.ballMove(TrainingBallMoveData.scratchMoveList, transform, null, ballSprite));

        yield return new WaitForSeconds(1.1f);

        //ボトル粉砕演出
        selectBottle.gameObject.SetActive(false);
        // The smash effect takes the hidden bottle's position and scale so it appears in the
        // bottle's place.
        scratchBottleClash.play();
        scratchBottleClash.transform.localPosition = selectBottle.transform.localPosition;
        scratchBottleClash.transform.localScale = selectBottle.transform.localScale;

        yield return new WaitForSeconds(1f); //粉々を見る

        //次に行く前にAPIのレスポンス待ち
        yield return new WaitUntil(() => isApiComp);

        //ロット演出
        scene.objSound.PlaySE(SurfDef.SE.GASHA_LOT2,true);

        // The popup is parented to this object and is destroyed with it when closed.
        createRewardPopup(this.transform);

        yield break;
    }

    /// <summary>
    /// スクラッチボトルがタッチされた
    /// </summary>
    /// <param name="bottle"></param>
    public void tapBottle(GameObject bottle)
    {
        // Only the first tap after selection opens counts.
        if (!bottleSelectable || selectBottle != null)
        {
            return;
        }
        // If the tapped object has no ScratchBottle, selectBottle stays null and a later tap can
        // still pick.
        selectBottle = bottle.GetComponent<ScratchBottle>();
    }

    public void callScratchApi(int gashaId, int gashaLotId)
    {
        SceneMgr scene = AppMgr.getSceneBaseManager();
        WWWForm form = new WWWForm();

        // callScratchApi must run after a bottle is picked, since position_id reads selectBottle.
        form.AddField("gasha_id", gashaId);
        form.AddField("gasha_lot_id", gashaLotId);
        // The picked bottle's rewardId is sent as the position.
        form.AddField("position_id", selectBottle.rewardId);
        // callBack receives the raw response text.
        scene.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "gasha/gasha/scratch", callBack, form);
    }

    /// <summary>
    /// Records the prize and updates the local copy of lot 0. Once every reward in the list is
    /// marked taken, all reward flags and bottle positions reset so the next round starts full.
    /// </summary>
    public void callBack(string text)
    {
        // The response must be a JSON object containing scratch_reward, or the casts and lookups
        // throw.
        Dictionary<string, object> res = Json.Deserialize(text) as Dictionary<string, object>;

        IDictionary scratchReward = (IDictionary)res["scratch_reward"];

        rewardType = (GashaData.Lot.RewardType)Convert.ToInt32(scratchReward["reward_type"]);
        rewardId = Convert.ToInt32(scratchReward["reward_item_id"]);
        rewardNum = Convert.ToInt32(scratchReward["reward_num"]);
        rewardName = Convert.ToString(scratchReward["reward_name"]);
        rewardRarity = Convert.ToInt32(scratchReward["rarity"]);    //レアリティが入ってるので、あとで渡す


        // reward_id keys the lot's scratchRewardList, while reward_item_id is the item shown. An
        // unknown reward_id leaves every flag unchanged. All updates here go to entry 0 of the
        // lot's list.
        if (gashaData.lotList[gashaLotId][0].scratchRewardList.ContainsKey(Convert.ToInt32(scratchReward["reward_id"])))
        {
            gashaData.lotList[gashaLotId][0].scratchRewardList[Convert.ToInt32(scratchReward["reward_id"])].getFlag = true;
        }

        //ガシャする前の時点でキープしているスクラッチ報酬情報に対し、渡された報酬IDにフラグを立てる
        //ガシャデータに変更を反映させる
                
        //リストの残数に対して、報酬を引ききっていたらフラグをリセットする
        
        bool isClearByAll = true;
        // Runs after the new flag is set. With three rewards of which two were already taken, this
        // pick makes all three true and triggers the reset below.
        foreach(GashaData.Lot.ScratchReward scratchGetData in gashaData.lotList[gashaLotId][0].scratchRewardList.Values)
        {
            if (scratchGetData.getFlag == false)
            {
                isClearByAll = false;
                break;
            }
        }

        //その箱はもう取得してるよとする
        gashaData.lotList[gashaLotId][0].scratchPosList[selectBottle.rewardId] = true;

        //オールであればリセット

        if (isClearByAll)
        {
            // Only a field of each value changes here, so the keys are enumerated directly.
            foreach (int id in gashaData.lotList[gashaLotId][0].scratchRewardList.Keys)
            {
                gashaData.lotList[gashaLotId][0].scratchRewardList[id].getFlag = false;
            }

            // The keys are copied first so the loop does not enumerate the dictionary it assigns
            // into through the indexer.
            List<int> idList = new List<int>(gashaData.lotList[gashaLotId][0].scratchPosList.Keys);
            foreach (int id in idList)
            {
                //当たりが出るまでのリストのボトルを初期化
                gashaData.lotList[gashaLotId][0].scratchPosList[id] = false;
            }
        }
        // Set last so play() continues only after the local state is updated.
        isApiComp = true;
    }

	void Start()
	{
	}
	
	void Update()
	{
	}

    //スクラッチ演出のポップアップ
    public void createRewardPopup(Transform parent)
    {
        // Replaces any popup already open.
        if (this.rewardPopup != null)
        {
            Destroy(this.rewardPopup.gameObject);
        }

        // The argument 17 is passed to createPopUpExplanatory as given.
        this.rewardPopup = PopUpExplanatory.createPopUpExplanatory(parent, 17);

        string additionalMessage = string.Empty;

        MasterDataItem addItem = AppMgr.getItemMasterData(rewardId);

        switch (rewardType)
        {
            case GashaData.Lot.RewardType.ITEM:
                additionalMessage = rewardName + " × " + rewardNum;
                // The icon name pads the icon id to three digits, so icon id 7 gives "item_007".
                this.rewardPopup.setDataIcon(GashaDef.SCRATCH_GASHA_POPUP_TEXT, additionalMessage, "item_" + AppMgr.getItemIconId(rewardId).ToString("000"));

                break;
            case GashaData.Lot.RewardType.MEMORY:
                additionalMessage = rewardName + " × " + rewardNum;

                // Memory rewards use the id and rarity from the response instead of an item icon.
                this.rewardPopup.setMemoryIcon(GashaDef.SCRATCH_GASHA_POPUP_TEXT, additionalMessage, rewardId, rewardRarity, MemoryDef.MemoryDirection.HORIZONTAL ,false);
                break;
            // Other reward types get no icon or count text, only the fixed line below.
            default:
                break;
        }
        this.rewardPopup.setTextOnly("プレゼントBOXに送られました", GashaData.Lot.REWARD_POPUP_POS);

        // The close button runs the callback, closes the popup and destroys the whole minigame.
        this.rewardPopup.setCloseBtn(delegate ()
        {
            //コールバックが無い場合もあるのでnullチェック
            if (cb != null)
            {
                cb(); //GashaResultにスクラッチ終了を投げ
            }
            // The popup is closed before the object is destroyed, and the callback runs first so
            // the receiver sees the finished state.
            this.rewardPopup.closeWindow();
            Destroy(this.gameObject);
        }

        );
    }
}
