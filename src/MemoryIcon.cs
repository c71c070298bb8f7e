/*
 * Shows one memory as a clickable icon in NGUI lists. It fills a prefab's child widgets from a
 * MemoryData entry: the level gauge and label, the "+" addition value, the rarity stars, and the
 * lock, equipped and special-effect marks. The usual path is createInstance, then init, and later
 * startTextureUpdateLoad, which lets Update start loadMemoryTexture only once the icon is within a
 * vertical band of the screen. Selection state lives in the light effect's active flag.
 * changeViewStatus swaps the gauge for a single sorted stat. clearMemoryTexture empties the icon
 * and sets memoryData to null until init or setMemoryData is called again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static SurfDef;
using UnityEngine;

/// <summary> メモリのアイコン実体 </summary>
public class MemoryIcon : MonoBehaviour
{ 
    #region プロパティ
    /// <summary> 表示上限となるLV </summary>
    private const int          DISPLAY_LIMIT_LV = 9999;
    /// <summary> 表示上限となる付加値 </summary>
    private const int          DISPLAY_LIMIT_ADD = 9999;
    /// <summary> プレイヤーキャラ本体 </summary>
    private GameObject         charaObj;
    /// <summary> LV経験値ゲージのスプライト </summary>
    private ABSprite           lvGaugeSprite;
    /// <summary> LV経験値ゲージの中身のスプライト </summary>
    private ABSprite           lvGaugeContentSprite;
    /// <summary> Lvラベル </summary>
    private UILabel            lvLabel;
    /// <summary> 付加ラベル </summary>
    private UILabel            addLabel;
    /// <summary> レアリティアイコン </summary>
    public  MemoryRarityIconS  rewardMemoryRarityIcon;
    /// <summary> 枠のライト演出 </summary>
    public  ABSprite           lightEffect;
    /// <summary> 選択した際の順番ラベル </summary>
    private UILabel            selNumLabel;
    /// <summary> メモリのテクスチャ </summary>
    private UITexture          memoryImg;
    /// <summary> タップのイベントを挿入したい時に使う </summary>
    public  UIButton           iconTapBtn;
    /// <summary> メモリのデータ </summary>
    public  MemoryData         memoryData { get; set; }
    /// <summary> 装備している時に出すアイコン </summary>
    private GameObject         equipmentIcon;
    /// <summary> ロック時のアイコン </summary>
    public  GameObject         lockIcon;
    /// <summary> ドラッグスクロール </summary>
    public  UIDragScrollView   dragScrollView;
    /// <summary> フレームのスプライト </summary>
    private ABSprite           frameSprite;
    /// <summary> メモリサイズの変更(ストーリーメモリなど) </summary>
    public  GameObject         memorySize;
    /// <summary> 長押ボタン </summary>
    public  UIButtonLongTap    longTapButton;
    /// <summary> メモリ合成シーンを持つ際は格納する(nullはメモリ合成以外) </summary>
    public  SceneMgr           sceneMgr;
    /// <summary> 特殊効果マーク </summary>
    public  ABSprite           SpecialIcon;
    //評価スコア表示用 
    /// <summary> ステータス </summary>
    public UILabel m_StatusLabel;
    /// <summary> ステータス名 </summary>
    public UILabel m_StatusNameLabel;
    /// <summary> 付加値演出用エフェクト </summary>
    public AdditionEffect additionEffect;
    
    #endregion

    #region 更新系
    /// <summary> 更新 </summary>
    private bool isTextureUpdateLoad;
    #endregion

    [HideInInspector]
    public bool m_detailOpen;


    /// <summary>
    /// Last rate passed to changeViewStatus. It stays 1.0 until that method runs with another
    /// value.
    /// </summary>
    public float m_SpecialRate = 1.0f;
    #region メソッド　定義


    /// <summary> シーン呼び出し時に行ってほしい処理 </summary>
    private void Awake()
    {
        // The starting active state is saved so it can be restored at the end of Awake once the
        // lookups and hide calls below have run on an active object.
        bool activeFlag = gameObject.activeSelf;
        if(!activeFlag)
        {
            gameObject.SetActive(true);
        }
        // Every child path here has to exist in the prefab, because FindChild returning null would
        // make the chained call throw. LockSprite is the only child checked first.
        lightEffect= transform.FindChild("Light").GetComponent<ABSprite>();
        
        selNumLabel = transform.FindChild("SelNum").GetComponent<UILabel>();
        charaObj = transform.FindChild("Chara").gameObject;
        lvGaugeSprite = transform.FindChild("LvGauge").GetComponent<ABSprite>();
        lvGaugeContentSprite = transform.FindChild("LvGauge/GaugeContents").GetComponent<ABSprite>();
        lvLabel = transform.FindChild("LvGauge/LvLabel").GetComponent<UILabel>();
        addLabel = transform.FindChild("Chara/AddLabel").GetComponent<UILabel>();
        memoryImg = transform.FindChild("Chara/MemorySize/MemoryImg").GetComponent<UITexture>();
        iconTapBtn = transform.GetComponent<UIButton>();

        equipmentIcon = transform.FindChild("SetSprite").gameObject;
        if( transform.FindChild("LockSprite") != null )
        {
            lockIcon = transform.FindChild("LockSprite").gameObject;
        }
        dragScrollView = transform.GetComponent<UIDragScrollView>();
        frameSprite = transform.FindChild("IconFrame").GetComponent<ABSprite>();
        memorySize = transform.FindChild("Chara/MemorySize").gameObject;
        longTapButton = transform.GetComponent<UIButtonLongTap>();
        
        // Selection number, light, equipped mark and addition label all start hidden. setSelected,
        // setEquipIcon and updateAdditionView turn them on later.
        selNumLabel.                            gameObject.SetActive(false);
        lightEffect.                            gameObject.SetActive(false);
        equipmentIcon.                          gameObject.SetActive(false);
        addLabel.                               gameObject.SetActive(false);

        if(!activeFlag)
        {
            gameObject.SetActive(false);
        }

        // A rarity icon assigned in the inspector is kept. Otherwise one is made under the Chara
        // object at a fixed offset.
        if( rewardMemoryRarityIcon == null )
        {
            rewardMemoryRarityIcon = MemoryRarityIconS.createInstance(this.charaObj.transform, new Vector3(75.0f, -60.0f));
        }
    }
    /// <summary> 更新 </summary>
    private void Update()
    {
        // The rarity grid is repositioned every frame while a load is pending, even if the
        // distance check below returns early.
        if( isTextureUpdateLoad )
        {
            rewardMemoryRarityIcon.rarityGrid.repositionNow = true;
            rewardMemoryRarityIcon.rarityGrid.Reposition();

            // 距離による制限を設ける
            if( transform.position.y >= 0.8f ){ return; }
            if( transform.position.y <= -0.9f ){ return; }
            
            // memoryData has to be set by init or setMemoryData before the flag is raised, since
            // its userMemoryID picks the entry to load.
            StartCoroutine(loadMemoryTexture(memoryData.userMemoryID));
            isTextureUpdateLoad = false;
        }
    }
    /// <summary> テクスチャの遅延読み込みを開始 </summary>
    public void startTextureUpdateLoad()
    {
        // Only raises the flag; the actual load happens in a later Update once the position check
        // passes.
        isTextureUpdateLoad = true;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="_memoryData">メモリのデータ</param>
    public void init(MemoryData _memoryData)
    {
        // Every other display method in this class reads this stored reference, so it is set
        // before any of them run.
        memoryData = _memoryData;
        
        //活動補正の考慮漏れで0になる事が稀にあるので念のため
        if (memoryData.memoryStatus.totalPower <= 0)
            memoryData.memoryStatus.totalPower = memoryData.memoryStatus.calcTotalPower();

        // LV情報
        updateLvView();
        // Both views read memoryData and must come after the assignment above. A zero or negative
        // addition hides the label.
        updateAdditionView();
        
        // レアリティ情報
        setMemoryRarity(memoryData.rarity);

        // Lvゲージの初期化
        lvGaugeContentSprite.fillAmount = _memoryData.exp * 1.0f / (_memoryData.nextExp * 1.0f);
        
        // ロック情報の更新
        if( lockIcon != null )
        {
            // With no LockSprite child, lockIcon stays null and the lock state is simply not
            // shown.
            lockIcon.gameObject.SetActive(memoryData.isLock);
        }
        
        // 特殊効果情報更新
        if( SpecialIcon != null )
        {
            SpecialIcon.gameObject.SetActive(false);
        }

        // The mark appears when effect text exists and either the scene is not the raid scene, or
        // the effect's rate list has the selected event id. Raid scenes without a matching event
        // hide it.
        if(memoryData.specialEffectText!=string.Empty)
        {
            // レイド画面じゃない　または　効果が適用される
            if( AppMgr.nowScene != SurfDef.Scene.SCENE_RAID || memoryData.specialEffectRateList.ContainsKey(AppMgr.nowSelectedEventId) )
            {
                SpecialIcon.MakePixelPerfect();
                SpecialIcon.gameObject.SetActive(true);
            }
            else
            {
                SpecialIcon.gameObject.SetActive(false);
            }
        }
        

        // 長押システム初期化 //メモリ合成画面のみ
        if (sceneMgr != null)
        {
            // Long tap is wired only when a SceneMgr was passed to createInstance. In the
            // character detail scene it calls that manager's tapMemoryIcon with this icon as the
            // first parameter. In every other scene the long-tap component is disabled.
            switch(AppMgr.nowScene) 
            {
            case SurfDef.Scene.SCENE_CHARACTER_DETAIL:
                {
                    longTapButton.onLongTap     = new EventDelegate(sceneMgr, "tapMemoryIcon");
                    // The parameter is fetched from the delegate just built and its obj set to
                    // this, so the handler receives the tapped icon.
                    EventDelegate.Parameter param = longTapButton.onLongTap.parameters[0];
                    param.obj                     = this;
                }
                break;

            default:
                longTapButton.enabled = false;
                break;
            }
        }
        else
        {
            // 処理なしで通過してください
        }
        
    }

    /// <summary>
    /// ロック情報を更新するコード
    /// </summary>
    public void LockUpdate()
    {
        // Reads isLock from memoryData again, so it reflects any change made to the shared data
        // after init.
        if( lockIcon != null )
        {
            lockIcon.gameObject.SetActive(memoryData.isLock);
        }
    }

    /// <summary>
    /// メモリのテクスチャ読み込み
    /// </summary>
    /// <param name="_memoryUserID">ユニークのメモリid</param>
    public IEnumerator loadMemoryTexture(int _memoryUserID)
    {
        // データサーチ
        memoryData = AppMgr.memoryDataList[_memoryUserID];
        // The stored data is replaced by the list entry for the given id before use. A master id
        // of zero or less clears the image, logs an error and ends without touching the marks or
        // effects.
        if(memoryData.masterMemoryID <= 0) // 詳細を握っていない | 取得していないデータを所持している
        {
            memoryImg.mainTexture = null;
            AppMgr.DebugLog( DebugLogType.ERROR, "メモリー読み込み失敗：masterID = " + memoryData.masterMemoryID );
            yield break;
        }
        
        ASSET assetData = new ASSET();
        // The freshly constructed ASSET above is replaced by the result of this call.
        assetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, memoryData);

        // The texture load runs as a coroutine on the AssetLoader singleton rather than on this
        // icon. The steps below run at once without waiting for the image.
        AssetLoader.Instance.StartCoroutine(Utility.texture2DSetUITexture(memoryImg, assetData, true, true, null));

        // 特殊効果画像表示
        SpecialIcon.gameObject.SetActive(false);
        // Same rule as in init: shown unless in the raid scene without a matching event rate.
        if(memoryData.specialEffectText!=string.Empty)
        {
            if( AppMgr.nowScene != SurfDef.Scene.SCENE_RAID || memoryData.specialEffectRateList.ContainsKey(AppMgr.nowSelectedEventId) )
            {
                SpecialIcon.MakePixelPerfect();
                SpecialIcon.gameObject.SetActive(true);
            }
            else
            {
                SpecialIcon.gameObject.SetActive(false);
            }
        }
        
        // The addition effect is created only when the memory has an addition level above zero.
        // Once created it is kept and refreshed on every later load, including loads of memories
        // whose addition level is zero.
        if (additionEffect == null && memoryData.additionLV > 0)
        {
           additionEffect = AdditionEffect.createInstance(memoryImg.transform);
        }
        
        if (additionEffect != null)
        {
            additionEffect.setData(memoryData, AdditionEffect.MemorySizeType.S,true);
            additionEffect.changeTexSize(memoryImg);
        }
    
    }

    /// <summary>
    /// メモリのテクスチャ消去
    /// </summary>
    public void clearMemoryTexture()
    {
        if (additionEffect != null)
        {
            // Effects are reset before memoryData is set to null. After this call, methods that
            // read memoryData need init or setMemoryData first; changeIconView is the only one
            // that checks for null.
            additionEffect.resetEffectAll();
        }
        
        memoryData = null;
        memoryImg.mainTexture = null;
        equipmentIcon.gameObject.SetActive(false);
        addLabel.gameObject.SetActive(false);
        rewardMemoryRarityIcon.gameObject.SetActive(false);
        lvLabel.gameObject.SetActive(false);
        if( lockIcon != null )
        {
            lockIcon.gameObject.SetActive(false);
        }

        // 特殊効果画像表示 無事あれば
        if( SpecialIcon != null )
        {
            SpecialIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// キャラが居るかどうか
    /// </summary>
    /// <param name="_isEnable">true:居る, false:いない</param>
    public void setMemoryActive(bool _isEnable)
    {
        // Hides or shows the whole Chara subtree, which holds the image, addition label and rarity
        // icon, without changing memoryData.
        charaObj.SetActive(_isEnable);
    }
    /// <summary>
    /// キャラのレアリティ表示
    /// </summary>
    /// <param name="_rarity">レアリティ</param>
    public void setMemoryRarity(int _rarity)
    {
        rewardMemoryRarityIcon.gameObject.SetActive(true); // 一応
        // The rarity is written back into the shared MemoryData as well as shown, so other holders
        // of that entry see the new value.
        memoryData.rarity = _rarity;
        rewardMemoryRarityIcon.setRarity(_rarity, true);
        // Stars are always drawn at depth 12.
        rewardMemoryRarityIcon.setDepth(12);
    }

    /// <summary>
    /// メモリのデータ設定
    /// </summary>
    /// <param name="_userID">ユーザーのメモリID</param>
    public bool setMemoryData(int _userID)
    {
        // The local variable shadows the property, so the property is only replaced when the id is
        // found. A missing id returns false and keeps the current data.
        MemoryData memoryData = new MemoryData();
        if (AppMgr.memoryDataList.TryGetValue(_userID, out memoryData))
        {
            this.memoryData = memoryData;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 装備しているかどうか
    /// </summary>
    public void setEquipIcon(bool enable)
    {
        // true enables the button, shows the equipped mark and draws the image white. false
        // disables the button, hides the mark and draws it gray.
        Color enableColor = Color.white;
        if (enable)
        {
            GetComponent<UIButton>().enabled = true;
            enableColor = Color.white;
        }
        else
        {
            GetComponent<UIButton>().enabled = false;
            enableColor = Color.gray;
        }
        memoryImg.color = enableColor;
        equipmentIcon.gameObject.SetActive(enable);
    }
    /// <summary>
    /// アイコン表示切り替えのみ
    /// </summary>
    /// <param name="enable"></param>
    public void setEquipIconDispCtl(bool enable)
    {
        // Only the mark changes; the button state and image color are left as they are.
        equipmentIcon.gameObject.SetActive(enable);
    }    

    /// <summary>
    /// ロック状態かどうか
    /// </summary>
    public void setLockIcon(bool enable)
    {
        if (lockIcon != null)
        {
            lockIcon.gameObject.SetActive(enable);
        }
    }

    /// <summary>
    /// 装備しているかどうか
    /// </summary>
    public void setEquipIconColor(bool enable)
    {
        // true draws the image gray and false draws it white. The button and equipped mark are not
        // changed.
        Color enableColor = Color.white;
        if (enable)
        {
            enableColor = Color.gray;
        }

        memoryImg.color = enableColor;
    }

    /// <summary>
    /// メモリのデータ取得
    /// </summary>
    public MemoryData GetMemoryData()
    {
        return memoryData;
    }

    /// <summary>
    /// 装備状態によるアイコン表示の切り替え
    /// </summary>
    /// <param name="_isEquipment">true:選択可能, false:装備中</param>
    public void changeIconView(bool _isEquipment)
    {
        // Does nothing after clearMemoryTexture has set the data to null.
        if (memoryData == null)
        {
            return;
        }

        // The argument means selectable, so it is inverted for isEquipment and for the mark. true
        // gives isEquipment false, an enabled button, no mark and a white image.
        memoryData.isEquipment = !_isEquipment;
        iconTapBtn.enabled = _isEquipment;
        equipmentIcon.SetActive(!_isEquipment);
        if (_isEquipment)
        {
            memoryImg.color = Color.white;
        }
        else
        {
            memoryImg.color = Color.gray;
        }
    }

    /// <summary>
    /// LVゲージ・レアリティの表示切り替え
    /// </summary>
    /// <param name="_viewType">表示の種類</param>
    public void dispChange(MemoryMixDef.DispType _viewType)
    {
        // Any value other than the three listed leaves both widgets as they are.
        switch (_viewType)
        {
        case MemoryMixDef.DispType.LV:
            lvGaugeSprite.              gameObject.SetActive(true);
            rewardMemoryRarityIcon.     gameObject.SetActive(false);
            break;
        case MemoryMixDef.DispType.RARITY:
            lvGaugeSprite.              gameObject.SetActive(false);
            rewardMemoryRarityIcon.     gameObject.SetActive(true);
            break;
        case MemoryMixDef.DispType.NON:
            lvGaugeSprite.              gameObject.SetActive(false);
            rewardMemoryRarityIcon.     gameObject.SetActive(false);
            break;
        }
    }

    /// <summary>
    /// メモリのテクスチャが表示されているか
    /// </summary>
    public bool checkMemoryTextureView()
    {
        // A master id of zero or less clears the texture in loadMemoryTexture. Until the asset
        // coroutine assigns a texture, the check also reports false.
        return memoryImg.mainTexture != null;
    }

    /// <summary>
    /// LV表示の更新
    /// </summary>
    public void updateLvView()
    {
        // The level is formatted by LabelNumberLimit with DISPLAY_LIMIT_LV as the limit. The gauge
        // is exp over nextExp as floats, so exp 30 and nextExp 120 give a fill of 0.25.
        lvLabel.text = "LV " + LabelNumberLimit.ToString(memoryData.memoryStatus.lv, DISPLAY_LIMIT_LV);
        lvGaugeContentSprite.fillAmount = memoryData.exp * 1.0f / (memoryData.nextExp * 1.0f);
    }

    /// <summary>
    /// 付加値表示の更新
    /// </summary>
    public void updateAdditionView()
    {
        // Zero or negative additions hide the label and skip the text update.
        if (memoryData.addition <= 0)
        {
            addLabel.gameObject.SetActive(false);
            return;
        }

        addLabel.gameObject.SetActive(true);
        // Values over the limit are clamped: 12345 shows as "+9999", and 12 shows as "+12".
        addLabel.text = "+" + (memoryData.addition > DISPLAY_LIMIT_ADD ? DISPLAY_LIMIT_ADD : memoryData.addition).ToString();
    }
    
    /// <summary>
    /// メモリのデータからメモリアイコン作成
    /// </summary>
    /// <param name="_parent">親</param>
    /// <param name="_position">位置</param>
    /// <param name="_scale">サイズ</param>
    /// <param name="_memoryData">メモリのデータ</param>
    public static MemoryIcon createInstance(Transform _parent, Vector3 _position, Vector3 _scale, MemoryData _memoryData, MemoryIconDef.FrameType _frameType, SceneMgr _sceneMgr = null)
    {
        // The prefab is loaded from Resources on every call. The fields filled in Awake, such as
        // frameSprite and lightEffect, are used right below.
        MemoryIcon memoryIcon = Instantiate(Resources.Load<MemoryIcon>("Prefab/MemoryMix/MemoryIcon")) as MemoryIcon;
        memoryIcon.gameObject.transform.parent      = _parent;
        memoryIcon.gameObject.transform.localPosition = _position;
        memoryIcon.gameObject.transform.localScale    = _scale;
        // sceneMgr is set before init because init decides the long-tap setup from it.
        memoryIcon.sceneMgr = _sceneMgr;
        memoryIcon.init(_memoryData);
        // The frame, light, frame position and image scale tables are all indexed by the frame
        // type's integer value, so each table needs an entry for every frame type used.
        memoryIcon.frameSprite.spriteName = MemoryIconDef.FRAME_NAME            [(int)_frameType];
        memoryIcon.lightEffect.   spriteName = MemoryIconDef.FRAME_LIGHT_NAME      [(int)_frameType];
        // Only the cross frame for horizontal cards rotates the light to fit the wide image.
        if (_frameType == MemoryIconDef.FrameType.CROSS && _memoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL)
        {
        	memoryIcon.lightEffect.transform.localRotation = Quaternion.Euler(MemoryIconDef.FRAME_LIGHT_ROTATION);
        }
        // Pixel-perfect sizing runs after the sprite names are set, so the sizes match the sprites
        // just chosen.
        memoryIcon.frameSprite.               MakePixelPerfect();
        memoryIcon.lightEffect.                  MakePixelPerfect();
        memoryIcon.frameSprite.transform.localPosition = MemoryIconDef.FRAME_POSITION [(int)_frameType];
        memoryIcon.memorySize.transform.localScale        = MemoryIconDef.MEMORY_SCALE [(int)_frameType];
        return memoryIcon;
    }

    /// <summary>
    /// メモリの選択した時の順番を予定してする
    /// </summary>
    /// <param name="n">順番</param>
    public void setSelectedNum(int n)
    {
        // Only sets the text. The label stays hidden until setSelected(true).
        selNumLabel.text = n.ToString();
    }
    /// <summary>
    /// 選択中のライトをoff/on
    /// </summary>
    public void setSelected( bool _active )
    {
        // Light and number are toggled together, and isSelected reads the light, so the light's
        // active flag is the selection state.
        lightEffect         .gameObject.SetActive(_active);
        selNumLabel         .gameObject.SetActive(_active);
    }

    /// <summary>
    /// 機能：Memoryデータを返す
    /// </summary>
    public MemoryData getMemoryData()
    {
        return memoryData;
    }

    /// <summary>
    /// 選択されているかどうか
    /// </summary>
    /// <returns></returns>
    public bool isSelected()
    {
        // Reflects only setSelected calls and the hidden state set in Awake.
        return lightEffect.gameObject.activeSelf;
    }

    /// <summary>
    /// ボタンのコライダーを無効にする
    /// </summary>
    public void setButtonCollideOff()
    {
        // Icons without a BoxCollider are left unchanged.
        BoxCollider collider = GetComponent<BoxCollider>();
        if( collider == null )
        {
            return;
        }

        collider.enabled = false;
    }

    /// <summary>
    /// 機能：詳細画面に移行した際に利用する　サイズもアイコン、中身もアイコンだし
    /// </summary>
    public void changeViewStatus(SortDef.SortType type = SortDef.SortType.NULL_MAX
    	, float _specialRate = 1.0f
    	)
    {
        // The gauge is hidden first and shown again only in the default branch, so any listed stat
        // type replaces the gauge with the stat label.
        lvGaugeSprite.        gameObject.SetActive(false);
        lvGaugeContentSprite.gameObject.SetActive(false);

        m_StatusLabel.text = String.Empty;
        // This name is kept for every listed type. The default branch, which covers NULL_MAX and
        // any unlisted type, clears it again.
        m_StatusNameLabel.text = SortDef.SORT_NAME[(int)type];

		// The addition label is moved to the same fixed position on every call, whatever the type.
		addLabel.transform.localPosition = new Vector3( -75.0f ,-21.5f,0f);
        switch(type)
        {
        default:
            m_StatusNameLabel.text = String.Empty;
            lvGaugeSprite.        gameObject.SetActive(true);
            lvGaugeContentSprite.gameObject.SetActive(true);
            break;
        	case SortDef.SortType.SERVE: 		 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.getServeStatus();		break;
        	case SortDef.SortType.RECEIVE: 		 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.getReceiveStatus();	break;
        	case SortDef.SortType.TOSS: 		 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.getTossStatus();		break;
        	case SortDef.SortType.SPIKE: 	 	 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.getSpikeStatus();		break;
        	case SortDef.SortType.BLOCK: 		 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.getBlockStatus();		break;
        	case SortDef.SortType.POW: 			 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.power;			break;
        	case SortDef.SortType.SPD: 			 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.speed;			break;
        	case SortDef.SortType.TEC: 			 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.technique;		break;
        	case SortDef.SortType.BRN: 			 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.brain;			break;
        	case SortDef.SortType.STM: 			 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.staminaMax;		break;
        	case SortDef.SortType.JMP: 			 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.jump;				break;
            case SortDef.SortType.TOTAL: 		 m_StatusLabel.text = String.Empty + memoryData.memoryStatus.totalPower;		break;
        }
        // A rate of 1.0 or less, or an empty label, goes to the else branch.
        if(_specialRate > 1.0f && m_StatusLabel.text != String.Empty)
        {
        	// The label must hold a plain integer here. If it's empty, as it is for unlisted
        	// types, it is left as it is. For example, 200 with a rate of 1.5 shows as 300, in an
        	// orange-red color code.
        	m_StatusLabel.text = "[FF3500FF]" + (int)(int.Parse(m_StatusLabel.text) * _specialRate);
        }
        else
        {
	        // Only this branch resets the label color to white.
	        m_StatusLabel.color = Color.white;
        }
        // Stored even when the rate was not applied, such as for an unlisted type.
        m_SpecialRate = _specialRate;
    }
    #endregion
}
