/*
 * List icon showing one character's position, portrait sprite, a status value chosen by sort type,
 * and a bond level bar. changeCharaInfo and updateView refresh the labels from charaData, and both
 * finish with changeViewStatus for the centre text. setBondsBar fills the bar and stores the level
 * that getBondsLv returns for sorting. Awake looks up the child widgets and turns the collider
 * off, so whoever wants taps must turn it back on.
 */
using UnityEngine;

/// <summary>
/// 絆レベル一覧に表示されるキャラクターアイコンスクリプト
/// </summary>
public class CharacterBondsLvIcon : MonoBehaviour {

    /// <summary> DB上のユーザー固有ID </summary>
    public int userId;

    public UILabel positionLabel;
    public UIButton charaSprite;
    public UISprite charaSpriteEffect;
    public UISprite setTeamSprite;
    public UISprite leaderSprite;
    public UILabel statusLabel;
    /// <summary>
    /// Holds the last sort type applied. changeViewStatus keeps it when called with NULL_MAX.
    /// </summary>
    private TeamOrganizeDef.SortType sortType;

    public BondsLvBar bondsBar;
    public CharaData charaData = new CharaData();

    /// <summary>
    /// 編成ロック
    /// </summary>
    private bool isLock = false;
    /// <summary>
    /// Bond level set by setBondsBar, at least 1 once set and 0 before that.
    /// </summary>
    private int lvBonds = 0;
    private UILabel bondsLvLabel;

    /// <summary> 指定項目で表示される絆Lvの上限値 </summary>
    private const int DISPLAY_LIMIT_BOND_LV = 999;

    /// <summary>
    /// The widgets are found by child path within the prefab. The collider is disabled here, so the
    /// icon ignores taps until something enables it again.
    /// </summary>
    private void Awake(){
        Transform _parent = gameObject.transform;
        positionLabel = _parent.FindChild("PositionSprite/Label").GetComponent<UILabel>();
        statusLabel = _parent.FindChild("StatusLabel").GetComponent<UILabel>();
        setTeamSprite = _parent.FindChild("SetSprite").GetComponent<UISprite>();
        charaSpriteEffect = _parent.FindChild("SpriteEffect").GetComponent<UISprite>();
        charaSprite = gameObject.GetComponent<UIButton>();
		gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// 中央に表示するキャラ状態の文字列を変更する
    /// </summary>
    public void changeViewStatus(TeamOrganizeDef.SortType type = TeamOrganizeDef.SortType.NULL_MAX) {
        // The label is cleared first, so a null character or one with user ID 0 shows nothing.
        statusLabel.text = string.Empty;
        if (charaData == null || charaData.userCharaId == 0) {
            return;
        }
        // NULL_MAX means keep the previous sort type, so a refresh after a data change still shows
        // the stat chosen last.
        if (type != TeamOrganizeDef.SortType.NULL_MAX) {
            sortType = type;
        }
        // Numbers are left-aligned; only the school name case below switches to centre.
        statusLabel.pivot = UIWidget.Pivot.Left;
        switch (sortType) {
            case TeamOrganizeDef.SortType.LV:
                statusLabel.text = "LV " + charaData.totalStatus.lv;
                break;
            case TeamOrganizeDef.SortType.POW:
                statusLabel.text = string.Empty + charaData.totalStatus.power;
                break;
            case TeamOrganizeDef.SortType.SPD:
                statusLabel.text = string.Empty + charaData.totalStatus.speed;
                break;
            case TeamOrganizeDef.SortType.TEC:
                statusLabel.text = string.Empty + charaData.totalStatus.technique;
                break;
            case TeamOrganizeDef.SortType.BRN:
                statusLabel.text = string.Empty + charaData.totalStatus.brain;
                break;
            case TeamOrganizeDef.SortType.STM:
                statusLabel.text = string.Empty + charaData.totalStatus.staminaMax;
                break;
            case TeamOrganizeDef.SortType.JMP:
                statusLabel.text = string.Empty + charaData.totalStatus.jump;
                break;
            case TeamOrganizeDef.SortType.SCHOOL:
                // schoolType is used directly as the key into the school master list.
                statusLabel.text = string.Empty + AppMgr.schoolMasterDataList[charaData.schoolType].name;
                statusLabel.pivot = UIWidget.Pivot.Center;
                break;
            // Any sort type without a case here leaves the label empty.
            default:
                break;
        }
    }

    public void changeCharaInfo(CharaData chara) {
        if (isLock) {
            return;
        }
        // Null clears the display and replaces the data with a fresh object marked out with a
        // zero user ID.
        if (chara == null) {
            charaData = new CharaData();
            charaData.teamClass = TeamOrganizeDef.TeamClass.OUT;
            statusLabel.text = string.Empty;
            positionLabel.text = "-";
            charaSprite.normalSprite = TeamOrganizeDef.NO_SET_CHARA_ICON_NAME;
            charaData.userCharaId = 0;
            return;
        }
        // The fresh object is replaced at once, so the icon holds a reference to the caller's
        // CharaData, not a copy.
        charaData = new CharaData();
        charaData = chara;
        // A character with position 0 and user ID 0 counts as empty and shows the no-set icon.
        if ((chara.position == 0 && chara.userCharaId == 0)) {
            statusLabel.text = string.Empty;
            positionLabel.text = "-";
	        charaSprite.normalSprite = TeamOrganizeDef.NO_SET_CHARA_ICON_NAME;
        } else {
            positionLabel.text = chara.position.ToString();
		    // The sprite name is the master ID padded to three digits, so 12 gives "012". A master
		    // ID of 0 falls back to the no-set icon.
		    charaSprite.normalSprite = chara.masterCharaId.ToString("000");
			if (chara.masterCharaId == 0) {
				charaSprite.normalSprite = TeamOrganizeDef.NO_SET_CHARA_ICON_NAME;
			}
        }
        changeViewStatus(TeamOrganizeDef.SortType.NULL_MAX);
    }

	public int getBondsLv()
	{
		return lvBonds;
	}

    /// <summary>
    /// キャラ解説Window戻った時に値を更新するように
    /// </summary>
    public void updateView() {
        if (isLock) {
            return;
        }
        // Position defaults to a dash and is shown only when it is non-zero.
        positionLabel.text = "-";
        if (charaData.position != 0) {
            positionLabel.text = charaData.position.ToString();
        }
		charaSprite.normalSprite = charaData.masterCharaId.ToString("000");
		if (charaData.masterCharaId == 0) {
			charaSprite.normalSprite = TeamOrganizeDef.NO_SET_CHARA_ICON_NAME;
		}
		changeViewStatus (TeamOrganizeDef.SortType.NULL_MAX);
    }

    /// <summary>
    /// キャラ情報を初期化する
    /// </summary>
    public void resetCharaInfo() {
        if (isLock) {
            return;
        }
        statusLabel.text = string.Empty;
        positionLabel.text = "-";
        // The sprite is reset to the name "0" here, not to the no-set icon name that
        // changeCharaInfo uses.
        charaSprite.normalSprite = "0";
    }

    /// <summary>
    /// キャラアイコンをグレーにする
    /// </summary>
    public void setGraySprite(bool enable) {
        Color btnColor = Color.white;
        if (enable) {
            btnColor = Color.gray;
        }
        // Graying out also disables the button component. Passing false restores white and turns
        // the button back on.
        charaSprite.setBtnColorInChild(btnColor, true);
        charaSprite.enabled = !enable;
    }

    /// <summary>
    /// キャラアイコンの当たり判定をオフにする
    /// </summary>
    public void iconCollideOff() {
        GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// 絆バーの設定
    /// </summary>
    /// <param name="exp">絆の経験値データ</param>
    /// <param name="_isVarValueSet">絆データが存在する場合にtrue</param>
    public void setBondsBar(TrainingMgr.trainingExpInfo exp, bool _isVarValueSet){
        // The bar and its level label are looked up only on the first call, when bondsBar is still
        // null.
        if (bondsBar == null)
        {
            bondsBar = gameObject.transform.FindChild("BondsBar").GetComponent<BondsLvBar>();
            bondsLvLabel = bondsBar.transform.FindChild("LvLabel").GetComponent<UILabel>();
        }
        bondsBar.gameObject.SetActive(true);

        // 絆データがある場合のみバーに値を設定する
        if (_isVarValueSet) {
            // The fill is current exp over exp needed for the next level. For example, 30 / 120
            // gives 0.25.
            bondsBar.setValue((float)exp.wasBondsExp / (float)exp.wasNextBondsExp);
        }else {
            bondsBar.setValue(0f);
        }
        lvBonds = Mathf.Max(1, exp.wasBondsLv);   // 絆Lvは最低でも1として扱う
        // The level is passed with 999 as the display cap.
        bondsLvLabel.text = "絆LV " + LabelNumberLimit.ToString(lvBonds, DISPLAY_LIMIT_BOND_LV);
    }

}
