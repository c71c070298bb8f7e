/*
 * Drives the status window shown between sets: a chosen character's name, stat values, two radar
 * charts and stamina bar, plus the item and support buttons. Start resolves child references
 * lazily, and setData and openWindow also call it when the window has not been initialized.
 * setData redraws only when the character's user ID differs from nowViewCharaID, unless forced;
 * resetViewChara clears that ID to 0. Each draw first resets the stat labels to their normal
 * colors, then colors the labels of buffed stats. tapBtn routes the item buttons by their names.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetTime : MonoBehaviour {

	//	シーン情報
	private TweenScale tweenScale;
    public BattleItemWindow itemWindow;

	//	キャラステータス操作
	private int nowViewCharaID;
	private UISprite charaSprite;
	private UILabel nameLabel;
	public UILabel powNameLabel;
    public UILabel spdNameLabel;
    public UILabel tecNameLabel;
    public UILabel brnNameLabel;
    public UILabel stmNameLabel;
    public UILabel jmpNameLabel;
    public UILabel serveNameLabel;
    public UILabel receiveNameLabel;
    public UILabel tossNameLabel;
    public UILabel spikeNameLabel;
    public UILabel blockNameLabel;

	public UILabel powLabel;
    public UILabel spdLabel;
    public UILabel tecLabel;
    public UILabel brnLabel;
    public UILabel stmLabel;
    public UILabel jmpLabel;

    /// <summary>
    /// Overwritten in Start with the POW value label's color, which setStatusLabelColor then
    /// restores as the normal color.
    /// </summary>
    public Color statusLabelNormalColor = Color.white;
	
	private RadarChart statusChart;
	private RadarChart bonusChart;
	private ProgressUpdateBar staminaBar;
	private Transform charaInfoParent;
	public  UIButton supportBtn;
	public  UIButton itemBtn;
    public StatusChangeButton statusChangeButton;

    private static Dictionary<string, int> pm;

	private void Start() {
		// charaInfoParent doubles as the initialized flag, so repeat calls from setData or
		// openWindow do nothing.
		if(this.charaInfoParent != null) { return; }

        tweenScale = this.gameObject.GetComponent<TweenScale>();
        itemWindow = this.gameObject.transform.FindChild("ItemWindow").GetComponent<BattleItemWindow>();
        supportBtn = this.gameObject.transform.FindChild("SupportBtn").GetComponent<UIButton>();
		charaInfoParent = this.gameObject.transform.FindChild("CharacterInfomation").gameObject.transform;
		
		charaSprite = this.charaInfoParent.FindChild("CharacterSprite").GetComponent<UISprite>();
		nameLabel = this.charaInfoParent.FindChild("StatusBase/NameLabel").GetComponent<UILabel>();
		statusChart = this.charaInfoParent.FindChild("StatusBase/RadarChart/ChartStatus").GetComponent<RadarChart>();
		bonusChart = this.charaInfoParent.FindChild("StatusBase/RadarChart/ChartBonus").GetComponent<RadarChart>();
		staminaBar = this.charaInfoParent.FindChild("StatusBase/StaminaSlider").GetComponent<ProgressUpdateBar>();

        // Captured before any recoloring, so the normal color is the label's color as set in the
        // prefab.
        this.statusLabelNormalColor = this.powLabel.color;

        // Character info stays hidden until setData shows a character.
        this.charaInfoParent.gameObject.SetActive(false);
	}

	/// <summary>
	/// ステータスキャラクタの設定
	/// </summary>
	/// <param name="data">キャラデータ</param>
	public void setData(Character data, bool isSameOk = false) {
		if(this.charaInfoParent == null) { this.Start(); }

		if(data == null || data.charaData == null || data.charaData.userCharaId == 0) { return; }
		if(this.nowViewCharaID == data.charaData.userCharaId && isSameOk == false) { return; }

		this.nowViewCharaID = data.charaData.userCharaId;
		if(this.nowViewCharaID == 0) { return; }

		this.charaInfoParent.gameObject.SetActive(true);
        
		Character.Status totalStatus;
		totalStatus 
			= new Character.Status();
		
		// totalStatus copies only the six base stats and is the profile drawn by statusChart.
		totalStatus.power	= data.charaData.totalStatus.power;
		totalStatus.speed	= data.charaData.totalStatus.speed;
		totalStatus.technique = data.charaData.totalStatus.technique;
		totalStatus.brain	= data.charaData.totalStatus.brain;
		totalStatus.staminaMax	= data.charaData.totalStatus.staminaMax;
		totalStatus.jump	= data.charaData.totalStatus.jump;

		totalStatus.chartMaxStatus = totalStatus.highStatusPoint();

		Character.Status bonusStatus;
		bonusStatus 
			= new Character.Status();
		bonusStatus = data.charaData.totalStatus;

        // Each shown stat is the base stat times the stamina rate, truncated, plus the buff: power
        // 100, rate 0.8 and buff 5 give 80 + 5 = 85. staminaMax comes from the stamina status plus
        // its buff instead.
        float rate = data.getStaminaCalcParamRate();
        Character.Status setBuff = data.getBuffStatus();
        bonusStatus.power 	= (int)(bonusStatus.power * rate) + setBuff.power;
		bonusStatus.jump	= (int)(bonusStatus.jump * rate) + setBuff.jump;
		bonusStatus.speed	= (int)(bonusStatus.speed * rate) + setBuff.speed;
        bonusStatus.technique	= (int)(bonusStatus.technique * rate) + setBuff.technique;
        bonusStatus.brain	= (int)(bonusStatus.brain * rate) + setBuff.brain;
		bonusStatus.staminaMax	= data.getStaminaStatus().staminaMax + setBuff.staminaMax;
		
		this.nameLabel.text 
			= data.charaData.familyName + " " + data.charaData.firstName;

		this.powLabel.text 
			= bonusStatus.power.ToString();
		this.spdLabel.text 
			= bonusStatus.speed.ToString();
		this.tecLabel.text 
			= bonusStatus.technique.ToString();
		this.brnLabel.text 
			= bonusStatus.brain.ToString();
		// The STM label shows staminaNow, which this method does not recalculate.
		this.stmLabel.text 
			= bonusStatus.staminaNow.ToString();
		this.jmpLabel.text 
			= bonusStatus.jump.ToString();

		// 最大値が低い方に合わせる
		int plainLowChartLine = totalStatus.highStatusPoint();
		if(plainLowChartLine < bonusStatus.highStatusPoint())
		{
			plainLowChartLine = bonusStatus.highStatusPoint();
		}

		// チャート表示
		this.statusChart.initPlane(totalStatus, plainLowChartLine, null);
		this.statusChart.progressStart();
		this.bonusChart.initPlane(bonusStatus, plainLowChartLine, null);
		this.bonusChart.progressStart();

		// バフがかかっているステータスを黄色に
		this.setStatusLabelColor(data.getSupportBuffStatus());

		// キャラ画像・サイズ
		this.charaSprite.spriteName 
			= data.charaData.masterCharaId.ToString("d3");
		// The sprite is sized pixel-perfect first and then given the fixed SET_TIME_CHARA_SIZE
		// scale; an ABSprite also stores that scale in m_PerfectAfterScale.
		this.charaSprite.MakePixelPerfect();

		this.charaSprite.transform.localScale
			= BattleDef.SET_TIME_CHARA_SIZE;

		ABSprite aBSprite = this.charaSprite as ABSprite;
		if(aBSprite != null) {
			aBSprite.m_PerfectAfterScale
				= BattleDef.SET_TIME_CHARA_SIZE;
		}

		// stamina
		float setStaminaRate = 0.2f * ((float)data.charaData.totalStatus.staminaNow / (float)data.charaData.totalStatus.staminaMax);
		this.staminaBar.valueUpdateStart(0f, setStaminaRate, 0, data.charaData.totalStatus.staminaNow, data.charaData.totalStatus.staminaMax);


		//強制帯びしてある場合は解除する
		if(statusChangeButton != null) statusChangeButton.TapChangeButton(true);
	}

	/// <summary>
	/// サポート(調整中)ボタンのEnableの切り替え
	/// </summary>
	/// <param name="enable"></param>
	public void supportBtnEnable(bool enable) {
		Color color = Color.gray;

		if(enable == true) {
			color = Color.white;
		}

		this.supportBtn.setBtnColorInChild(color);
		this.supportBtn.enabled = enable;
	}

	/// <summary>
	/// アイテムボタンのEnableの切り替え
	/// </summary>
	/// <param name="enable"></param>
	public void itemBtnEnable(bool enable) {
		Color color = Color.gray;
		
		if(enable == true) {
			color = Color.white;
		}

		this.itemBtn.setBtnColorInChild(color);
		this.itemBtn.enabled = enable;
	}

	/// <summary>
	/// 表示しているキャラクタIDを取得する
	/// </summary>
	public int getViewCharaID() {
		return this.nowViewCharaID;
	}

	/// <summary>
	/// ウインドウ表示
	/// </summary>
	public void openWindow() {

        this.gameObject.SetActive(true);
		if(this.tweenScale == null) { this.Start(); }
		this.tweenScale.PlayForward();

		// ボタンの有効無効
		this.itemBtnEnable(true);
		this.supportBtnEnable(false);
		if(BattleMgr.myTeam.supportCount != 0) {
			this.supportBtnEnable(true);
		}
	}

	/// <summary>
	/// 表示しているキャラIDのリセット
	/// </summary>
	public void resetViewChara() {
		this.nowViewCharaID = 0;
		this.charaInfoParent.gameObject.SetActive(false);
	}

	/// <summary>
	/// ウインドウ非表示にする
	/// アイテムも非表示に強制的にもすする
	/// </summary>
	public void closeWindow() {
		this.resetViewChara();
        this.itemWindow.sizeOff();
		this.gameObject.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// ステータス表示Label配色
	/// </summary>
	private void setStatusLabelColor(Character.Status buffStatus) {
        // 全Labelを白くする
        // ステータス
        this.powNameLabel.color = Color.white;
        this.spdNameLabel.color = Color.white;
        this.tecNameLabel.color = Color.white;
        this.brnNameLabel.color = Color.white;
        this.stmNameLabel.color = Color.white;
        this.jmpNameLabel.color = Color.white;

        // 行動ボタン
        this.serveNameLabel.color = Color.white;
        this.receiveNameLabel.color = Color.white;
        this.tossNameLabel.color = Color.white;
        this.spikeNameLabel.color = Color.white;
        this.blockNameLabel.color = Color.white;

        // ステータス時の行動ボタン
        this.powLabel.color = this.statusLabelNormalColor;
        this.spdLabel.color = this.statusLabelNormalColor;
        this.tecLabel.color = this.statusLabelNormalColor;
        this.brnLabel.color = this.statusLabelNormalColor;
        this.stmLabel.color = this.statusLabelNormalColor;
        this.jmpLabel.color = this.statusLabelNormalColor;
        this.statusChangeButton.serve.color = this.statusLabelNormalColor;
        this.statusChangeButton.receive.color = this.statusLabelNormalColor;
        this.statusChangeButton.toss.color = this.statusLabelNormalColor;
        this.statusChangeButton.spike.color = this.statusLabelNormalColor;
        this.statusChangeButton.block.color = this.statusLabelNormalColor;


        // POWが上昇している場合：アタックとブロックの文字色を黄色に変更する
        if( buffStatus.power > 0 )
        {
            // 攻防
            this.powNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.powLabel.color = BattleDef.BUFF_LABEL_COLOR;

            // 行動
            this.spikeNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.spike.color = BattleDef.BUFF_LABEL_COLOR;
            this.blockNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.block.color = BattleDef.BUFF_LABEL_COLOR;
        }

        // SPDが上昇している場合：サーブ・レシーブ・トス・アタックの文字色を黄色に変更する
        if( buffStatus.speed > 0 )
        {
            // ステータス
            this.spdNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.spdLabel.color = BattleDef.BUFF_LABEL_COLOR;

            // 行動
            this.statusChangeButton.serve.color = BattleDef.BUFF_LABEL_COLOR;
            this.serveNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.receive.color = BattleDef.BUFF_LABEL_COLOR;
            this.receiveNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.toss.color = BattleDef.BUFF_LABEL_COLOR;
            this.tossNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.spikeNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.spike.color = BattleDef.BUFF_LABEL_COLOR;
        }

        // TECが上昇している場合：レシーブ・トス・ブロックの文字色を黄色に変更する
        if( buffStatus.technique > 0 )
        {
            // ステータス
            this.tecNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.tecLabel.color = BattleDef.BUFF_LABEL_COLOR;

            // 行動
            this.statusChangeButton.receive.color = BattleDef.BUFF_LABEL_COLOR;
            this.receiveNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.toss.color = BattleDef.BUFF_LABEL_COLOR;
            this.tossNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.blockNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.block.color = BattleDef.BUFF_LABEL_COLOR;
        }

        // BRNが上昇している場合：サーブ・レシーブ・トス・ブロックの文字色を黄色に変更する
        if( buffStatus.brain > 0 )
        {
            // ステータス
            this.brnNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.brnLabel.color = BattleDef.BUFF_LABEL_COLOR;

            // 行動
            this.statusChangeButton.serve.color = BattleDef.BUFF_LABEL_COLOR;
            this.serveNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.receive.color = BattleDef.BUFF_LABEL_COLOR;
            this.receiveNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.toss.color = BattleDef.BUFF_LABEL_COLOR;
            this.tossNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.blockNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.block.color = BattleDef.BUFF_LABEL_COLOR;
        }

        // STMが上昇している場合：STA値を黄色に変更する
        if( buffStatus.staminaMax > 0 )
        {
            // スタミナ
            this.stmNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.stmLabel.color = BattleDef.BUFF_LABEL_COLOR;
        }

        // JMPが上昇している場合：サーブ・アタック、ジャンプ値の文字色を黄色に変更する
        if( buffStatus.jump > 0 )
        {
            // ジャンプ値
            this.jmpNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.jmpLabel.color = BattleDef.BUFF_LABEL_COLOR;

            // 行動
            this.statusChangeButton.serve.color = BattleDef.BUFF_LABEL_COLOR;
            this.serveNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.spikeNameLabel.color = BattleDef.BUFF_LABEL_COLOR;
            this.statusChangeButton.spike.color = BattleDef.BUFF_LABEL_COLOR;
        }
	}

	/// <summary>
	/// Dispatches on the name of the UIButton that fired the click; names other than ItemBtn and
	/// ItemBackBtn are ignored. Opening the item window first clears the character view.
	/// </summary>
	public void tapBtn()
	{
		string senderName
			= UIButton.current.name;

        switch(senderName) {
		case "ItemBtn":
			this.resetViewChara();
            itemWindow.openWindow();
			break;
		case "ItemBackBtn":
			this.itemWindow.closeWindow();
			break;
		}
	}
}
