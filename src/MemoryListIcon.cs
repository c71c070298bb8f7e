/*
 * Builds and maintains one tile in a scrolling list of memory items. A static factory clones the
 * prefab under a parent and fills the labels, exp gauge, lock mark, rarity badge and special
 * marker from a MemoryData, while the icon texture itself is loaded later. After
 * startTextureUpdateLoad arms a flag, Update waits until the tile's world Y lies between -0.9 and
 * 0.8, then starts the texture coroutine and attaches an addition effect once. changeDisplay
 * toggles which overlays are visible. The static sortFunction compares two tiles through the
 * shared static sortType, so every tile in a grid sorts by the same key.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MemoryListIcon : MonoBehaviour
{

    //ソート対象
    static public SortDef.SortType sortType = SortDef.SortType.LV;

    /// <summary>
    /// MemoryListIconを生成
    /// </summary>
    public static MemoryListIcon createMemoryListIcon(GameObject _parentObj, MemoryData _memoryData)
    {
        // The prefab is loaded by resource path and cloned; the clone is then reparented, with its
        // scale and local position reset, so the tile starts at the parent's origin until a grid
        // layout moves it.
        MemoryListIcon _mInfo = UnityEngine.Object.Instantiate(
                        Resources.Load<MemoryListIcon>("Prefab/MemoryList/MemoryListIcon")) as MemoryListIcon;
        _mInfo.transform.parent = _parentObj.transform;
        _mInfo.transform.localScale = Vector3.one;
        _mInfo.transform.localPosition = Vector3.zero;
        // setMemoryData needs the prefab's serialized child references, so it can only run after
        // instantiation; running it here means the caller always receives a populated tile.
        _mInfo.setMemoryData(_memoryData);
        return _mInfo;
    }
    /// <summary>
    /// Set by setMemoryData and read by Update, the comparer and getMemoryData; Update dereferences
    /// it once the load flag is armed, so data must be set before startTextureUpdateLoad.
    /// </summary>
    private MemoryData memoryData;
    //MemoryTexture
    public UITexture memoryTexture;

    //LVLabel
    public UILabel lvLabel;

    //GaugeSprite
    public ABSprite gaugeSprite, gaugeContentSprite;

    //QuestionLabel
    public UILabel QuestionLabel;

    public GameObject CircleLoading;

    public UILabel additionLabel;

    public UISprite lockSprite;

    public ABSprite SpecialIcon;

    /// <summary>
    /// Stays null unless assigned in the inspector or created by Update for data with a positive
    /// additionLV; MemoryListMgr.Update reads this field to show or hide the effect by screen
    /// position.
    /// </summary>
    public AdditionEffect additionEffect;

    void Update()
    {
        // The load waits until the tile scrolls into a world-Y band between -0.9 and 0.8, both
        // exclusive; e.g. a tile at y 1.2 keeps waiting, one at 0.3 starts loading this frame.
        // Clearing the flag at the end makes this run once per startTextureUpdateLoad call.
        if (isTextureUpdateLoad)
        {
            if (this.transform.position.y < 0.8f)
            {
                if (this.transform.position.y > -0.9f)
                {
                    if (CircleLoading != null)
                        CircleLoading.SetActive(true);

                    StartCoroutine(loadMemoryTexture(memoryData));

                    // Only a positive additionLV creates an effect; the null check below also
                    // covers an effect that was assigned beforehand.
                    if (memoryData.additionLV > 0)
                        additionEffect = AdditionEffect.createInstance(transform, memoryTexture);

                    if (additionEffect != null)
                    {
                        // Size type S matches the MEMORY_S bundle that loadMemoryTexture reads
                        // from, and the effect is then resized to the texture widget.
                        additionEffect.setData(memoryData, AdditionEffect.MemorySizeType.S, true);
                        additionEffect.changeTexSize(memoryTexture);
                    }

                    isTextureUpdateLoad = false;
                }
            }
        }
    }

    /// <summary>
    /// Armed by startTextureUpdateLoad and cleared by Update once loading has started.
    /// </summary>
    private bool isTextureUpdateLoad = false;

    public void startTextureUpdateLoad()
    {
        isTextureUpdateLoad = true;
    }

    /// <summary>
    /// Yields on the texture-setter coroutine, so when this coroutine finishes the texture has been
    /// applied to memoryTexture. It uses the data passed in, not the field.
    /// </summary>
    public IEnumerator loadMemoryTexture(MemoryData data)
    {
        //テクスチャ取得
        ASSET asset = Utility.packageMemoryIconAssetData(
            AssetBundleDef.BundleNameType.MEMORY_S,
            data);

        //テクスチャセット
        yield return StartCoroutine(Utility.texture2DSetUITexture(memoryTexture, asset));
        yield break;
    }

    //回想アイコンデータインポート
    public void setMemoryData(MemoryData _memoryData)
    {
        memoryData = _memoryData;

        // A tap sound is added only for a positive master ID; AddComponent runs on each such call,
        // so repeated calls on the same tile add further TapSound components.
        if (memoryData.masterMemoryID > 0)
        {
            TapSound component;
            component = this.gameObject.AddComponent<TapSound>();
            component.SEType = SurfDef.SE.BUTTON_OK;
        }

        //LVLabel
        bool isDisplayAdditxonLabel = _memoryData.addition > 0 ? true : false;
        if (isDisplayAdditxonLabel)
        {
            // Values above 9999 are clamped: an addition of 12000 shows "+9999", 57 shows "+57";
            // zero or less empties and hides the label.
            int limitNum = _memoryData.addition > 9999 ? 9999 : _memoryData.addition;
            additionLabel.text = "+" + limitNum.ToString();
        }
        else
        {
            additionLabel.text = string.Empty;
        }

        additionLabel.gameObject.SetActive(isDisplayAdditxonLabel);

        // The level text passes 9999 as the limit to LabelNumberLimit, the same cap the addition
        // label uses.
        lvLabel.text = "Lv " + LabelNumberLimit.ToString(_memoryData.memoryStatus.lv, 9999);

        //レアリティアイコン作成
        if (rewardMemoryRarityIcon == null)
        {
            // The rarity badge is created once per tile at the fixed local offset (75, -60) and
            // reused on later calls; only its rarity and depth are refreshed.
            rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(transform, new Vector3(75f, -60f));
        }

        rewardMemoryRarityIcon.setRarity(memoryData.rarity);
        rewardMemoryRarityIcon.setDepth(8);

        LockUpdate();

        // Fill is exp over nextExp in float arithmetic, so 30 exp with nextExp 120 gives 0.25.
        gaugeContentSprite.fillAmount = 1.0f * ((_memoryData.exp * 1.0f) / (_memoryData.nextExp * 1.0f));

        // The spinner is turned on here; MemoryListMgr.initMemoryList turns it off after bundle
        // downloads settle, and Update turns it on again when the texture load begins.
        if (CircleLoading != null)
            CircleLoading.gameObject.SetActive(true);

        QuestionLabel.gameObject.SetActive(false);

        SpecialIcon.gameObject.SetActive(false);

        // The special marker appears only for a non-null, non-empty effect text; MakePixelPerfect
        // runs first so the sprite is sized to its source before it is shown.
        if (memoryData.specialEffectText != null && memoryData.specialEffectText != String.Empty)
        {
            SpecialIcon.MakePixelPerfect();
            SpecialIcon.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Created lazily by setMemoryData; until then changeIconView skips the badge.
    /// </summary>
    MemoryRarityIconS rewardMemoryRarityIcon = null;

    public void LockUpdate()
    {
        // Called again by MemoryListMgr when the detail window closes, so lock changes made there
        // show on the tile.
        lockSprite.gameObject.SetActive(memoryData.isLock ? true : false);
    }

    public UITexture getIconTexture()
    {
        return memoryTexture;
    }
    public MemoryData getMemoryData()
    {
        return memoryData;
    }

    /// <summary>
    /// 表示対象の変更
    /// </summary>
    /// <param name="_state">表示状態</param>
    public void changeDisplay(MemoryListDef.MemoryDisplayState _state)
    {
        // Flags are passed as (rarity, gauge, level, addition): LEVEL shows gauge and level,
        // RARITY only the badge, NONE hides all four, ALL shows all four. A state without a case
        // changes nothing.
        switch (_state)
        {
            case MemoryListDef.MemoryDisplayState.LEVEL:
                changeIconView(false, true, true, false);
                break;
            case MemoryListDef.MemoryDisplayState.RARITY:
                changeIconView(true, false, false, false);
                break;
            case MemoryListDef.MemoryDisplayState.NONE:
                changeIconView(false, false, false, false);
                break;
            case MemoryListDef.MemoryDisplayState.ALL:
                changeIconView(true, true, true, true);
                break;
        }
    }

    /// <summary>
    /// 表示対象の切替
    /// </summary>
    /// <param name="rarityView">レアリティを表示するかどうか</param>
    /// <param name="gaugeView">経験値ゲージを表示するかどうか</param>
    /// <param name="lvView">Lvを表示するかどうか</param>
    private void changeIconView(bool rarityView, bool gaugeView, bool lvView, bool addView)
    {
        //レアリティ
        if (rewardMemoryRarityIcon != null)
        {
            rewardMemoryRarityIcon.gameObject.SetActive(rarityView);
        }
        //ゲージ
        gaugeSprite.gameObject.SetActive(gaugeView);
        gaugeContentSprite.gameObject.SetActive(gaugeView);
        //レベル
        lvLabel.gameObject.SetActive(lvView);
        // ALL re-activates the addition label even when setMemoryData hid it for a zero addition;
        // its text is then empty.
        additionLabel.gameObject.SetActive(addView);
    }

    /// <summary>
    /// Comparison used as the grid's custom sort: it reads the MemoryListIcon of each transform and
    /// dispatches on the static sortType, so changing sortType changes the order at the next
    /// reposition. A negative result puts _a first. A sort type without a case, such as SCHOOL,
    /// returns 0 for every pair.
    /// </summary>
    public static int sortFunction(Transform _a, Transform _b)
    {

        // Every transform the grid passes must carry a MemoryListIcon, since each case
        // dereferences these results.
        MemoryListIcon _mInfoA = _a.gameObject.GetComponent<MemoryListIcon>() as MemoryListIcon;
        MemoryListIcon _mInfoB = _b.gameObject.GetComponent<MemoryListIcon>() as MemoryListIcon;
        int returnSort = 0;

        //表示対象によって、ソートする
        switch (sortType)
        {
            case SortDef.SortType.TOTAL:
                {
                    // TOTAL and FAVORITE receive the icons themselves, while the other keys
                    // compare only the MemoryData.
                    returnSort = SortCaluculation.CompareByTotalListIcon(_mInfoA, _mInfoB);
                    break;
                }
            case SortDef.SortType.LV: //レベル差分
                {
                    returnSort = SortCaluculation.CompareByLevel(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.RARITY: //レアリティ
                {
                    returnSort = SortCaluculation.CompareByRarity(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.GET: //取得順
                {
                    returnSort = SortCaluculation.CompareByGet(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.FAVORITE: //お気に入り順
                {
                    returnSort = SortCaluculation.CompareByFavorite(_mInfoA, _mInfoB, _mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.SERVE: //サーブ
                {
                    returnSort = SortCaluculation.CompareByServe(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.RECEIVE: //レシーブ
                {
                    returnSort = SortCaluculation.CompareByReceive(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.TOSS: //トス
                {
                    returnSort = SortCaluculation.CompareByToss(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.SPIKE: //スパイク
                {
                    returnSort = SortCaluculation.CompareBySpike(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.BLOCK: //ブロック
                {
                    returnSort = SortCaluculation.CompareByBlock(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.POW: //POW
                {
                    returnSort = SortCaluculation.CompareByPow(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.SPD: //SPD
                {
                    returnSort = SortCaluculation.CompareBySpd(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.TEC: //TEC
                {
                    returnSort = SortCaluculation.CompareByTec(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.BRN: //BRN
                {
                    returnSort = SortCaluculation.CompareByBrn(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.STM: //STM
                {
                    returnSort = SortCaluculation.CompareByStm(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.JMP: //JMP
                {
                    returnSort = SortCaluculation.CompareByJmp(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            case SortDef.SortType.ID: //ID
                {
                    returnSort = SortCaluculation.CompareByCharacterId(_mInfoA.memoryData, _mInfoB.memoryData);
                    break;
                }
            default:
                break;
        }

        //指定したソート順で値を返す
        return returnSort;
    }
}
