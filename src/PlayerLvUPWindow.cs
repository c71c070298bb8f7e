/*
 * Shows the rank-up popup. setInfo fills the name, old and new rank and cost labels, plays sounds,
 * and may prepare a support-unlock notice. scaleCallBack then starts the position tweens and
 * unblocks input. tapNext either opens the notice or hands control back to the current training or
 * battle scene. Awake finds the child labels by path and is guarded so it can run both from Unity
 * and from setInfo.
 */
using UnityEngine;


public class PlayerLvUPWindow : EventWindow
{
    /// <summary>
    /// AP表示時に問題が起きないように、9999でカットする。
    /// </summary>
    private const int DISPLAY_LIMIT_AP = 9999;

    /// <summary>
    /// プレイヤーを示すラベル群
    /// </summary>
    private UILabel nameLabel;
    private UILabel wasLvLabel;
    private UILabel newLvLabel;
    private UILabel apLabel;

    /// <summary>
    /// サポート解放時に参照するウィンドウ
    /// </summary>
    private PopUpExplanatory friendUnLockWindow;
    public UITexture bgTexture;

    /// <summary>
    /// サポートアンロックがあるかどうか
    /// </summary>
    private bool isSupportUnLock = false;

	private System.Collections.Generic.List<TweenPosition> posTweens = new System.Collections.Generic.List<TweenPosition>();
	
	protected override void Awake()
	{		
		//二重生成対策
		if (this.wasLvLabel != null)
		{
			// If the labels are already found, setup has run, so a second call (Unity's Awake
			// after setInfo, or the reverse) does nothing.
			return;
		}
		
		Transform top = this.gameObject.transform;
		
		base.Awake();

		//プレイヤー情報ラベルを取得
        this.nameLabel = top.FindChild("Window/Tweens/Rank/Label_all/RankLabel").GetComponent<UILabel>();
        this.wasLvLabel = top.FindChild("Window/Tweens/Rank/Label_all/PreLabel").GetComponent<UILabel>();
        this.newLvLabel = top.FindChild("Window/Tweens/Rank/Label_all/NewLabel").GetComponent<UILabel>();
        this.apLabel    = top.FindChild("Window/Tweens/AP/Label_all/APLabel").GetComponent<UILabel>();


        //サポート解放ウィンドウを取得
        this.friendUnLockWindow = top.FindChild("Window/PopUpExplantoryWindow").GetComponent<PopUpExplanatory>();
        this.friendUnLockWindow.setCloseBtn(this, "tapSupportWindow");

		// Input stays blocked until scaleCallBack runs.
		this.collide.enabled = false;
	}

    public void setInfo(int wasLv, int newLV, int preCost, int newCost, int wasSupportNow, int newSupportNow, int wasFriend, int newFriend)
	{
		AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.GASHA_LOT2, true);
		AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.CHEER_VOIS_MIDDLE, true);
		
        if (this.wasLvLabel == null)
		{
			// setInfo may run before Unity calls Awake on a newly instantiated window, so the
			// child lookup is forced here.
			this.Awake();
		}

        //プレイヤー情報のセット
        this.nameLabel.text = AppMgr.userData.userName + TrainingDef.USER_RANK_UP_NAME_TEXT;
        this.wasLvLabel.text = wasLv.ToString();
        this.newLvLabel.text = newLV.ToString();
        // Both costs pass through LabelNumberLimit with the 9999 cap. The new value follows an
        // NGUI colour tag.
        this.apLabel.text = LabelNumberLimit.ToString(preCost, DISPLAY_LIMIT_AP) + " →" + "　[FBFF00]" + LabelNumberLimit.ToString(newCost, DISPLAY_LIMIT_AP);
        this.isSupportUnLock = false;

        //ウィンドウ用の情報をセット
        if (wasSupportNow != newSupportNow)
        {
            // The notice is prepared only when the support count changes. tapNext shows it on the
            // next tap.
            this.friendUnLockWindow.setDataTextOnly(
                TrainingDef.TRAINING_SUPPORT_UN_LOCK_TITLE_TEXT,
                string.Format(TrainingDef.TRAINING_SUPPORT_UN_LOCK_EXPL_TEXT, wasSupportNow, newSupportNow)
                );
            this.isSupportUnLock = true;
        }

		// Tweens are reset and hidden here, then shown and played in scaleCallBack.
		foreach (TweenPosition tween in posTweens)
		{
			tween.ResetToBeginning();
			tween.gameObject.SetActive(false);
		}
		if (TutorialMgr.Instance.SetPass(TutorialDef.SUB_TUTORIAL_TYPE.RANK_UP))
		{
			SubTutorial.Play(TutorialDef.SERIF_CAT.RANK_UP, AppMgr.getSceneBaseManager(), 20, null);
		}
	}
	
	public void scaleCallBack()
	{
		foreach (TweenPosition tween in posTweens)
		{
			tween.gameObject.SetActive(true);
			tween.PlayForward();
		}
		this.collide.enabled = true;
	}

    public void tapNext()
	{		
        //サポート解放情報があれば、サポート解放ウィンドウを出し、早期リターンする。
        if (this.isSupportUnLock)
        {
            this.friendUnLockWindow.openWindow();
            // Clearing the flag lets the following tapNext continue to the scene step.
            this.isSupportUnLock = false;
            return;
        }
		
		// Only the training and battle scenes are handled. In any other scene, tapNext does
		// nothing after the notice.
		if(AppMgr.nowScene == SurfDef.Scene.SCENE_TRAINING){
			TrainingMgr scene = AppMgr.getSceneBaseManager() as TrainingMgr;			
			scene.actionCourtWindow.closeEventWindow();
		}
		
		if(AppMgr.nowScene == SurfDef.Scene.SCENE_BATTLE){
			BattleMgr scene = AppMgr.getSceneBaseManager() as BattleMgr;
			scene.battleResultCallTrainingClear();
		}		
	}

	/// <summary>
	/// サポート解放ウィンドウを閉じる
	/// </summary>
	public void tapSupportWindow()
    {
		//ローカルインスタンスではないので、openWindowOnlyにしてはならない。
        this.friendUnLockWindow.closeWindow();
	}

}
