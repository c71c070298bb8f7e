/*
 * Drives one equipment-slot icon on the character detail screen, showing a memory's texture,
 * rarity stars, addition count, skill name and level, and one of three switchable detail panels.
 * createInstance loads the prefab and fills in the slot type, slot number, memory data and manager
 * before it calls init. init styles the slot from the CharacterEquipmentIconDef tables, wires tap
 * and long-tap to the manager, and calls updateView. updateView fills the labels from memoryData
 * or shows an empty placeholder, and TapChangeButton picks the visible panel from displaySwitch,
 * which changeDisplay cycles. loadMemoryTexture and clearMemory swap the shown memory and its
 * addition effect, while setMemoryData only stores it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterEquipmentIcon : MonoBehaviour {
    /// <summary>
    /// Upper bound for displayed numbers: the addition count and the main-bonus differences are
    /// capped here, so an addition of 12000 reads "+9999".
    /// </summary>
    private const int DISPLAY_LIMIT_ADD = 9999;

    /// <summary>
    /// Panel modes in the order changeDisplay cycles them, which is also the index order into
    /// CharacterDetailDef.SWIRCH_SORT_BTN_LABEL.
    /// </summary>
    public enum DisplaySwitch {
        SKILL_EXPLANATORY,
        SKILL_PARAMETER,
        MEMORY_PARAMETER,
    }

    public GameObject Grayout;

    private CharacterEquipmentIconDef.EquipementType equipementType;
    private int equipementNo;

    private MemoryData memoryData;
    public GameObject memoryIconObj;

    public UILabel typeLabel;               //タイプラベル
    public ABSprite BGSprite;               //背景
    public UITexture memoryTexture;         //メモリーテクスチャ
    public UILabel emptyLabel;              //未装備ラベル
    public UILabel addLabel;                //素質数
    public UILabel memoryNameLabel;         //メモリー名
    public ABSprite memoryParameter;        //メモリーパラメーター
    public UILabel memoryParameterPOW;      //メモリーパラメーターパワー
    public UILabel memoryParameterSPD;      //メモリーパラメータースピード
    public UILabel memoryParameterTEC;      //メモリーパラメーターテクニック
    public UILabel memoryParameterBRN;      //メモリーパラメーターブレイン
    public UILabel memoryParameterSTM;      //メモリーパラメータースタミナ
    public UILabel memoryParameterJMP;      //メモリーパラメータージャンプ
    public ABSprite memoryParameterLabel;   //メモリーパラメーターラベル
    public UILabel memoryParameterPOWLabel; //メモリーパラメーターパワーラベル
    public UILabel memoryParameterSPDLabel; //メモリーパラメータースピードラベル
    public UILabel memoryParameterTECLabel; //メモリーパラメーターテクニックラベル
    public UILabel memoryParameterBRNLabel; //メモリーパラメーターブレインラベル
    public UILabel memoryParameterSTMLabel; //メモリーパラメータースタミナラベル
    public UILabel memoryParameterJMPLabel; //メモリーパラメータージャンプラベル
    public UILabel skillNameLabel;          //スキル名
    public UILabel skillLVLabel;            //スキルLVアップ時の
    public UILabel skillExplanatoryLabel;   //スキル説明ラベル
    public ABSprite skillParameter;         //スキルパラメーター
    public UILabel skillParameterTotal;     //スキルトータル値
    public UILabel skillParameterReceive;      //スキルレセプション
    public UILabel skillParameterToss;         //スキルトス
    public UILabel skillParameterSpike;        //スキルスパイク
    public UILabel skillParameterBlock;        //スキルブロック
    public UILabel skillParameterServe;        //スキルサーブ
    public ABSprite skillParameterLabel;    //スキルパラメーターラベル
    public UILabel skillParameterTotalLabel;//スキルトータル値ラベル
    public UILabel skillParameterReceiveLabel; //スキルレセプションラベル
    public UILabel skillParameterTossLabel; //スキルトスラベル
    public UILabel skillParameterSpikeLabel;//スキルスパイクラベル
    public UILabel skillParameterBlockLabel;//スキルブロックラベル
    public UILabel skillParameterServeLabel;//スキルサーブラベル

    public UIButton iconButton;
    public UIButtonLongTap longTapButton;
    private CharacterDetailMgr charaDetailMgr;

	public UILabel mainBonusLabel;
	public StatusChangeButton statusChangeButton;

    public DisplaySwitch displaySwitch;

    /// <summary>
    /// Shared by every icon, and set by changeDisplay to the mode most recently chosen on any
    /// instance.
    /// </summary>
    public static DisplaySwitch lastDisplaySiwtch = 0;

	private AdditionEffect additionEffect;
	public ABSprite SpecialIcon;

    public GameObject lockFilterObj;

	public GameObject rarityIconObj;
    public ABSprite raritySprite;
    public ABSprite rarity6Sprite;

    /// <summary>
    /// True by default and set to false by init for the MAIN slot. When false, updateView shows
    /// stats combined with the main-memory bonus instead of the memory's own stats.
    /// </summary>
    public bool subMemoryFlag = true;

    /// <summary>
    /// Tweens played together by unlockTweenStart, whose callback waits for the latest-ending one.
    /// </summary>
    public List<UITweener> unlockTweens = new List<UITweener>();
    /// <summary>
    /// Shows exactly one of the three detail panels, keyed by displaySwitch. With no memory it
    /// always falls back to the explanation panel. It does not change displaySwitch, so
    /// changeDisplay must run first to advance the mode.
    /// </summary>
    public void TapChangeButton()
    {
        if (memoryData != null)
        {
            switch (displaySwitch)
            {
                case DisplaySwitch.SKILL_EXPLANATORY:
                    skillExplanatoryLabel.gameObject.SetActive(true);
                    skillParameter.gameObject.SetActive(false);
                    skillParameterLabel.gameObject.SetActive(false);

                    memoryParameter.gameObject.SetActive(false);
                    memoryParameterLabel.gameObject.SetActive(false);

                    break;
                case DisplaySwitch.SKILL_PARAMETER:
                    skillExplanatoryLabel.gameObject.SetActive(false);
                    skillParameter.gameObject.SetActive(true);
                    skillParameterLabel.gameObject.SetActive(true);

                    memoryParameter.gameObject.SetActive(false);
                    memoryParameterLabel.gameObject.SetActive(false);
                    break;
                case DisplaySwitch.MEMORY_PARAMETER:
                    skillExplanatoryLabel.gameObject.SetActive(false);
                    skillParameter.gameObject.SetActive(false);
                    skillParameterLabel.gameObject.SetActive(false);

                    memoryParameter.gameObject.SetActive(true);
                    memoryParameterLabel.gameObject.SetActive(true);
                    break;


            }
        }
        else
        {
            skillExplanatoryLabel.gameObject.SetActive(true);
            skillParameter.gameObject.SetActive(false);
            skillParameterLabel.gameObject.SetActive(false);

            memoryParameter.gameObject.SetActive(false);
            memoryParameterLabel.gameObject.SetActive(false);
        }
        // Runs even with no memory, so the switch button's label always follows the current mode.
        charaDetailMgr.charaWindow.SwitchBtnLabel.text = CharacterDetailDef.SWIRCH_SORT_BTN_LABEL[(int)displaySwitch];
    }


    /// <summary>
    /// Order matters here: Awake has already run inside Instantiate, and every field that init
    /// reads, charaDetailMgr above all, must be set before init is called.
    /// </summary>
    public static CharacterEquipmentIcon createInstance(Transform _parent, int _equipmentID, CharacterEquipmentIconDef.EquipementType _equipementType, MemoryData _data, CharacterDetailMgr _mgr)
    {
        CharacterEquipmentIcon equipmentIcon = Instantiate(Resources.Load<CharacterEquipmentIcon>("Prefab/CharacterDetail/Dynamic/CharacterEquipmentIcon"));
        // Parenting and then resetting the local position and scale puts the icon at the parent's
        // origin at its prefab size.
        equipmentIcon.gameObject.transform.parent = _parent;
        equipmentIcon.gameObject.transform.localPosition = Vector3.zero;
        equipmentIcon.gameObject.transform.localScale = Vector3.one;

        equipmentIcon.equipementNo = _equipmentID;

        equipmentIcon.equipementType = _equipementType;

        equipmentIcon.memoryData = _data;

        equipmentIcon.charaDetailMgr = _mgr;
		// Takes the manager's shared status button rather than one from the prefab.
		equipmentIcon.statusChangeButton = _mgr.statusChangeButton;
        equipmentIcon.init();

        return equipmentIcon;
    }

    /// <summary>
    /// Runs before createInstance assigns any data, so it only builds the addition effect under the
    /// texture and hides the empty label until updateView decides.
    /// </summary>
    void Awake()
    {
		additionEffect = AdditionEffect.createInstance(memoryTexture.transform);

        emptyLabel.gameObject.SetActive(false);

    }

    /// <summary>
    /// Styles the icon by slot type and slot number, updates the switch button label, renders
    /// through updateView, and hooks the icon's input to the manager.
    /// </summary>
    private void init()
    {
        switch (equipementType)
        {
            case CharacterEquipmentIconDef.EquipementType.MAIN:
                // The background object is renamed per slot; SUB and LOCK append the slot number,
                // so SUB slot 2 becomes "SUB2".
                BGSprite.gameObject.name = "MAIN";

				mainBonusLabel.gameObject.SetActive(true);
                // Only the main slot shows the bonus label and switches updateView to
                // bonus-combined stats.
                subMemoryFlag = false;
                break;
            case CharacterEquipmentIconDef.EquipementType.SUB:
                BGSprite.gameObject.name = ("SUB" + equipementNo.ToString());

				mainBonusLabel.gameObject.SetActive(false);
                break;
            case CharacterEquipmentIconDef.EquipementType.LOCK:
                BGSprite.gameObject.name = ("LOCK" + equipementNo.ToString());

				mainBonusLabel.gameObject.SetActive(false);
                break;
            case CharacterEquipmentIconDef.EquipementType.DRESS:
                BGSprite.gameObject.name = "DRESS";

				mainBonusLabel.gameObject.SetActive(false);
                break;
        }
        // Only SUB gets the number in its visible label ("SUB2"); LOCK keeps plain "LOCK" even
        // though its object name carries the number.
        typeLabel.text = CharacterEquipmentIconDef.TYPE_NAME[(int)equipementType] + ((equipementType == CharacterEquipmentIconDef.EquipementType.SUB) ? equipementNo.ToString() : string.Empty);
        // The Def arrays are indexed by the enum's integer value, so their order must match
        // EquipementType.
        typeLabel.gradientTop = CharacterEquipmentIconDef.TYPE_COLOR_TOP[(int)equipementType];
        typeLabel.gradientBottom = CharacterEquipmentIconDef.TYPE_COLOR_BOTTOM[(int)equipementType];

        BGSprite.spriteName = CharacterEquipmentIconDef.BG_SPRITE_NAME[(int)equipementType];

        charaDetailMgr.charaWindow.SwitchBtnLabel.text = CharacterDetailDef.SWIRCH_SORT_BTN_LABEL[(int)displaySwitch];

        updateView();

        EventDelegate.Add(iconButton.onClick, new EventDelegate.Callback(charaDetailMgr.tapBtn));

        // The long-tap delegate targets the manager method by name, and its first parameter is
        // bound to this icon, so the handler receives the tapped icon.
        longTapButton.onLongTap = new EventDelegate(charaDetailMgr, "tapMemoryEquipmentIcon");
		EventDelegate.Parameter param = longTapButton.onLongTap.parameters[0];
		param.obj = this;
    }

    /// <summary>
    /// Fills the labels from memoryData. A null memory gives a placeholder with long-tap disabled,
    /// and the main slot adds bonus figures to the stats.
    /// </summary>
    public void updateView()
    {
        if (memoryData == null)
        {
            skillExplanatoryLabel.gameObject.SetActive(true);
            skillParameter.gameObject.SetActive(false);
            skillParameterLabel.gameObject.SetActive(false);

            memoryParameter.gameObject.SetActive(false);
            memoryParameterLabel.gameObject.SetActive(false);

            rarityIconObj.SetActive(false);

            addLabel.gameObject.SetActive(false);

            emptyLabel.gameObject.SetActive(true);

            longTapButton.enabled = false;

            // Placeholder texts for an empty slot; the return skips all memory-dependent fields.
            memoryNameLabel.text = "なし";
            skillNameLabel.text = "-";
            skillLVLabel.text = "LV -";
            skillExplanatoryLabel.text = "-";

            SpecialIcon.gameObject.SetActive(false);

            return;
        }

        // Applies the panel visibility for the current mode before the values are filled in.
        TapChangeButton();

        longTapButton.enabled = true;

        rarityIconObj.SetActive(true);
        // Each rarity step is 21 pixels of star sprite, so rarity 4 gives a width of 84.
        raritySprite.width = memoryData.rarity * 21;
        raritySprite.gameObject.transform.localPosition = new Vector3(95f, -70f, 0f);

        rarity6Sprite.gameObject.SetActive(false);

        // At or above the maximum rarity, the regular stars drop one step and the separate
        // top-rarity sprite sits beside them, with both shifted left to fit.
        if (memoryData.rarity >= SurfDef.RARITY_MAX)
        {
            raritySprite.width = (memoryData.rarity - 1) * 21;
            raritySprite.gameObject.transform.localPosition = new Vector3(75f, -70f, 0f);
            rarity6Sprite.gameObject.transform.localPosition = new Vector3(85f, -70f, 0f);
            rarity6Sprite.gameObject.SetActive(true);
        }

        addLabel.gameObject.SetActive(true);
        // Zero or negative additions hide the label; positive ones are capped at
        // DISPLAY_LIMIT_ADD.
        if (memoryData.addition > 0)
        {
            addLabel.text = "+" + (memoryData.addition > DISPLAY_LIMIT_ADD ? DISPLAY_LIMIT_ADD : memoryData.addition);
        }
        else
        {
            addLabel.gameObject.SetActive(false);
        }

        memoryNameLabel.text = memoryData.memoryName;
        skillNameLabel.text = memoryData.skillData.skillName;
        // additionLV is zero-based for display, so 0 reads "LV 1".
        skillLVLabel.text = "LV " + (memoryData.additionLV + 1);
        skillExplanatoryLabel.text = memoryData.skillData.skillExplnatory;

        SpecialIcon.gameObject.SetActive(false);
        // The special icon appears only when the memory carries special effect text.
        if (memoryData.specialEffectText != string.Empty)
        {
            SpecialIcon.MakePixelPerfect();
            SpecialIcon.gameObject.SetActive(true);
        }

        if (subMemoryFlag)
        {
            memoryParameterPOW.text = memoryData.memoryStatus.power.ToString();
            memoryParameterTEC.text = memoryData.memoryStatus.technique.ToString();
            memoryParameterSTM.text = memoryData.memoryStatus.staminaMax.ToString();
            memoryParameterSPD.text = memoryData.memoryStatus.speed.ToString();
            memoryParameterBRN.text = memoryData.memoryStatus.brain.ToString();
            memoryParameterJMP.text = memoryData.memoryStatus.jump.ToString();

            skillParameterTotal.text = memoryData.memoryStatus.calcTotalPower().ToString();

            skillParameterServe.text = memoryData.memoryStatus.getServeStatus().ToString();
            skillParameterReceive.text = memoryData.memoryStatus.getReceiveStatus().ToString();
            skillParameterToss.text = memoryData.memoryStatus.getTossStatus().ToString();
            skillParameterSpike.text = memoryData.memoryStatus.getSpikeStatus().ToString();
            skillParameterBlock.text = memoryData.memoryStatus.getBlockStatus().ToString();
        }
        else
        {

            // Builds a fresh status from the memory's stats plus AppMgr.mainMemoyBonus via
            // addStatus, leaving memoryStatus itself unchanged for the difference below.
            Character.Status subMemoryStatus;

            subMemoryStatus = new Character.Status();

            subMemoryStatus.addStatus(memoryData.memoryStatus, AppMgr.mainMemoyBonus);

            // Each value is written as combined value, "[-]" to close the preceding NGUI color
            // tag, MAIN_MEMORY_BONUS, then the gain over the plain stat capped at 9999; power 120
            // against 100 ends in " (+20)".
            memoryParameterPOW.text = subMemoryStatus.power.ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.power - memoryData.memoryStatus.power > DISPLAY_LIMIT_ADD ? "9999" : (subMemoryStatus.power - memoryData.memoryStatus.power).ToString()) + ")";
            memoryParameterTEC.text = subMemoryStatus.technique.ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.technique - memoryData.memoryStatus.technique > DISPLAY_LIMIT_ADD ? "9999" : (subMemoryStatus.technique - memoryData.memoryStatus.technique).ToString()) + ")";
            memoryParameterSTM.text = subMemoryStatus.staminaMax.ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.staminaMax - memoryData.memoryStatus.staminaMax > DISPLAY_LIMIT_ADD ? "9999" : (subMemoryStatus.staminaMax - memoryData.memoryStatus.staminaMax).ToString()) + ")";
            memoryParameterSPD.text = subMemoryStatus.speed.ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.speed - memoryData.memoryStatus.speed > DISPLAY_LIMIT_ADD ? "9999" : (subMemoryStatus.speed - memoryData.memoryStatus.speed).ToString()) + ")";
            memoryParameterBRN.text = subMemoryStatus.brain.ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.brain - memoryData.memoryStatus.brain > DISPLAY_LIMIT_ADD ? "9999" : (subMemoryStatus.brain - memoryData.memoryStatus.brain).ToString()) + ")";
            memoryParameterJMP.text = subMemoryStatus.jump.ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.jump - memoryData.memoryStatus.jump > DISPLAY_LIMIT_ADD ? "9999" : (subMemoryStatus.jump - memoryData.memoryStatus.jump).ToString()) + ")";

            skillParameterTotal.text = subMemoryStatus.calcTotalPower().ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.calcTotalPower() - memoryData.memoryStatus.calcTotalPower() > DISPLAY_LIMIT_ADD ? "9999" : (subMemoryStatus.calcTotalPower() - memoryData.memoryStatus.calcTotalPower()).ToString()) + ")";

            // The skill-based values repeat the same pattern using each status getter on both
            // statuses.
            skillParameterServe.text = subMemoryStatus.getServeStatus().ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.getServeStatus() - memoryData.memoryStatus.getServeStatus() > 9999 ? "9999" : (subMemoryStatus.getServeStatus() - memoryData.memoryStatus.getServeStatus()).ToString()) + ")";
            skillParameterReceive.text = subMemoryStatus.getReceiveStatus().ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.getReceiveStatus() - memoryData.memoryStatus.getReceiveStatus() > 9999 ? "9999" : (subMemoryStatus.getReceiveStatus() - memoryData.memoryStatus.getReceiveStatus()).ToString()) + ")";
            skillParameterToss.text = subMemoryStatus.getTossStatus().ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.getTossStatus() - memoryData.memoryStatus.getTossStatus() > 9999 ? "9999" : (subMemoryStatus.getTossStatus() - memoryData.memoryStatus.getTossStatus()).ToString()) + ")";
            skillParameterSpike.text = subMemoryStatus.getSpikeStatus().ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.getSpikeStatus() - memoryData.memoryStatus.getSpikeStatus() > 9999 ? "9999" : (subMemoryStatus.getSpikeStatus() - memoryData.memoryStatus.getSpikeStatus()).ToString()) + ")";
            skillParameterBlock.text = subMemoryStatus.getBlockStatus().ToString() + "[-]" + MemoryDef.MAIN_MEMORY_BONUS + " (+" +
                (subMemoryStatus.getBlockStatus() - memoryData.memoryStatus.getBlockStatus() > 9999 ? "9999" : (subMemoryStatus.getBlockStatus() - memoryData.memoryStatus.getBlockStatus()).ToString()) + ")";
        }
    }

    /// <summary>
    /// Coroutine that replaces memoryData with the entry found by _memoryUserID, then loads its
    /// small icon texture and refreshes the addition effect. It does not call updateView, so labels
    /// stay as they were until that runs.
    /// </summary>
    public IEnumerator loadMemoryTexture(int _memoryUserID)
    {
		// On a failed lookup TryGetValue leaves memoryData null, so the icon ends up with no
		// texture and no memory.
		if(!AppMgr.memoryDataList.TryGetValue(_memoryUserID,out memoryData))
		{
            memoryTexture.mainTexture = null;
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR,"メモリー読み込み失敗：masterID = " + _memoryUserID);
            emptyLabel.gameObject.SetActive(false);
			yield break;
		}

		ASSET assetData = new ASSET();
		assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, memoryData, -1);

        emptyLabel.gameObject.SetActive(false);
        // Waits for the texture load, run on the AssetLoader instance, to finish before the effect
        // is configured.
        yield return AssetLoader.Instance.StartCoroutine(Utility.texture2DSetUITexture(memoryTexture, assetData, true, true));

        // The effect setup and sizing run only after the texture has been assigned to
        // memoryTexture.
        additionEffect.setData(memoryData, AdditionEffect.MemorySizeType.S, true);

        additionEffect.changeTexSize(memoryTexture);

    }

    /// <summary>
    /// Resets the texture, effect, empty label, addition and rarity to the empty state. The name
    /// and skill labels are left unchanged until updateView runs.
    /// </summary>
    public void clearMemory()
    {
        memoryData = null;

        memoryTexture.mainTexture = null;

        additionEffect.resetEffectAll();

        emptyLabel.gameObject.SetActive(true);

        addLabel.gameObject.SetActive(false);

        rarityIconObj.SetActive(false);
    }

    /// <summary>
    /// Stores the memory only; the caller must run updateView or loadMemoryTexture to refresh the
    /// display.
    /// </summary>
    public void setMemoryData(MemoryData _data)
    {
        memoryData = _data;
    }
    public MemoryData getMemoryData()
    {
        return memoryData;
    }

    /// <summary>
    /// Advances the mode SKILL_EXPLANATORY → SKILL_PARAMETER → MEMORY_PARAMETER and back to the
    /// start. It only changes state; TapChangeButton applies it.
    /// </summary>
    public void changeDisplay()
    {
        if (displaySwitch >= DisplaySwitch.MEMORY_PARAMETER)
        {
            displaySwitch = DisplaySwitch.SKILL_EXPLANATORY;
        }
        else
        {
            ++displaySwitch;
        }
        lastDisplaySiwtch = displaySwitch;
    }

    /// <summary>
    /// Restarts every unlock tween from its beginning and attaches cb to the one that ends latest,
    /// so cb fires after the whole animation.
    /// </summary>
    public void unlockTweenStart(EventDelegate.Callback cb)
    {
        UITweener last = null;

        foreach (UITweener tween in unlockTweens)
        {
            tween.ResetToBeginning();
            tween.PlayForward();

            // A tween ending later (delay 0.2 + duration 0.5 = 0.7) replaces one ending at 0.6. On
            // a tie the earlier tween in the list stays, because the comparison is strict.
            if (last == null || last.delay + last.duration < tween.delay + tween.duration)
            {
                last = tween;
            }
        }

        EventDelegate.Add(last.onFinished, cb);
    }
}

/// <summary>
/// Per-slot-type lookup tables, each indexed by (int)EquipementType.
/// </summary>
public class CharacterEquipmentIconDef
{
    public enum EquipementType
    {
        MAIN,
        SUB,
        DRESS,
        LOCK,
    }

    public static string[] TYPE_NAME =
    { "MAIN", "SUB", "きせかえ中", "LOCK" };

    public static string[] BG_SPRITE_NAME =
    { "window_2", "window_3", "window_4", "window_3" };

    /// <summary>
    /// MAIN and DRESS share one gradient, and SUB and LOCK share the other.
    /// </summary>
    public static Color[] TYPE_COLOR_TOP =
    { new Color(1.0f, 0.94509802f, 0.0f, 1f), new Color(0.7372549f, 0.9529412f, 1f, 1f),new Color(1.0f, 0.94509802f, 0.0f, 1f),new Color(0.7372549f, 0.9529412f, 1f, 1f)  };

    public static Color[] TYPE_COLOR_BOTTOM =
    { new Color(1.0f, 0.6862745f, 0.011764706f, 1f), new Color(0f, 0.6156863f, 0.76862746f, 1f), new Color(1.0f, 0.6862745f, 0.011764706f, 1f), new Color(0f, 0.6156863f, 0.76862746f, 1f) };
}
