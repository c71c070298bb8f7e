/*
 * Runs the scene that plays back a gasha pull. Start takes the dropped memories from
 * GashaAnimData, moves the highest-rarity one to the front, and rolls the wing effects and the
 * four colour-up flags. A coroutine then loads the cut-in textures. Tapping the start object runs
 * a chain of tween onFinished callbacks: startAnim, start2ndAnim, start3rdAnim,
 * startTtransitionAnim, an optional startCutinHinataJump, startCutin1Anim, startCutin2_1Anim and
 * cutin2_1AnimEnd. At four of these steps a set flag raises gashaEffectColor by one, so the ball
 * sprites climb toward the top rarity. startResultAnim and result then show each memory in turn,
 * and startResultWindow ends the flow with the reward popup, gauge and scratch coroutines; named
 * buttons go through tapBtn, which switches on UIButton.current.name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Members used but not declared here, such as objNGUIRoot, BGTexture, objSound, isNextLoading,
/// webClient, changeScene and the circle-loading calls, are inherited from SceneMgr or its bases.
/// </summary>
public class GashaAnimationMgr : SceneMgr
{
  /// <summary>
  /// Static, so it is shared by every instance and outlives this scene; Update reads it to decide
  /// whether the memory charts must stay stopped while a gasha gauge exists.
  /// </summary>
  public static GashaDef.EventTrainingGashaState ETGashaState = GashaDef.EventTrainingGashaState.NORMAL;

  /// <summary>
  /// Collects the UITextures that memory images are loaded into, one per result production and one
  /// per result-grid cell; it is only appended to.
  /// </summary>
  private List<UITexture> textureList    = new List<UITexture>();
  /// <summary>
  /// Dropped memories in display order; after Start the entry with the highest rarity is at index
  /// 0, and viewdCount indexes into this list.
  /// </summary>
  private List<GashaDef.GashaMemoryData> dropMemoryList  = new List<GashaDef.GashaMemoryData>();

  /// <summary>
  /// Current stage of the scene; Update, tapBtn (NextBtn) and backToTop branch on it, so each stage
  /// method sets it before doing anything else.
  /// </summary>
  private GashaDef.GashaAnimSceneType sceneType  = GashaDef.GashaAnimSceneType.START_ANIM;

  /// <summary>
  /// Root objects of each animation stage. The stage methods destroy them as the flow moves on, and
  /// DestroyProdction clears whatever is left.
  /// </summary>
  private GameObject startObj  = null;
  private GameObject transitionObj = null;
  private GameObject cutin1Obj  = null;
  private GameObject cutin2Obj  = null;
  private GameObject resultObj  = null;
  private GameObject hinataJumpObj = null;

  /// <summary>
  /// Index of the memory whose result production is showing; result advances it by one, and
  /// startResultWindow reuses it as a loop index before it is reset to 0.
  /// </summary>
  private int       viewdCount  = 0;
  private TweenPosition resultWindow = null;
  private UILabel   toPresentBoxLabel = null;

  public  GashaResultList gashaResultList  = null;

  /// <summary>
  /// Highest rarity among the drops, found in Start; it picks the wing-effect table, the colour-up
  /// count, the toss variant and the late emission colour.
  /// </summary>
  private int       memoryMaxRarity  = 0;

  private MemoryListDetail memoryDetail  = null;

  private TweenPosition  memoryDetailTween  = null;

  private MemoryAutoMixWindow autoMixWindow  = null;

  private GashaDef.GashaMemoryData autoMixMemoryData  = null;


  private CharaGetProduction charaGetProduction = null;

  private MemoryStatus memoryStatus = null;

  /// <summary>
  /// Four flags, one per ProductionUpID step; a true entry makes that step raise gashaEffectColor
  /// by one. Filled once in caluculationRarityUpProduction.
  /// </summary>
  private List<bool> gashaProductionList = new List<bool>();

  /// <summary>
  /// Rarity colour of the ball effects, built into sprite names as a two-digit suffix;
  /// UpRarityColor raises it and never takes it past 6.
  /// </summary>
  private int gashaEffectColor = 1;

  /// <summary>
  /// Wing flags rolled in computeGashaEffect: wingEffect1 shows the wing in the second cut-in, and
  /// wingEffect2 shows it on the first result and triggers the late emission repaint.
  /// </summary>
  private GashaEffectData gashaEffectData  = null;

  /// <summary>
  /// Tween of the stage now playing; a held mouse button in Update jumps to its end and goes
  /// straight to the result production.
  /// </summary>
  private UITweener productionTween = null;

  /// <summary>
  /// Set while a result production is playing and cleared by result or by the tap skip in Update,
  /// so the skip branch runs once per memory.
  /// </summary>
  private GashaResult resultProduction = null;

  /// <summary>
  /// Position tween of the memory status panel in the current result production; the tap skip in
  /// Update moves it to its end point and stops it.
  /// </summary>
  private UITweener getProduction = null;

  /// <summary>
  /// Set by startResultWindow; while true, Update waits for charaGetProduction to compare equal to
  /// null and then shows the result and starts the follow-up coroutines.
  /// </summary>
  private bool isCharaGetProduction = false;

  /// <summary>
  /// Name of the toss stage chosen in start3rdAnim ("3" or "3_2"); changeTossBallColor builds its
  /// sprite paths from it, so it must be set first.
  /// </summary>
  private string tossObjName = string.Empty;

  /// <summary>
  /// Cut-in textures keyed by the integer value of GashaDef.TextureID, filled by loadCutInTexture
  /// and read through getTexture.
  /// </summary>
  private Dictionary<int, Texture2D> assetTextureList = new Dictionary<int, Texture2D>();

  public TweenScale tooManyMemoryWindowTween = null;
  public UILabel tooManyMemoryMemoryLabel = null;
  public GashaConfWindow gashaConfWindow = null;
  public UIGrid buttons = null;
  /// <summary>
  /// Retry buttons that Start greys out and disables when GashaAnimData.onceFlag is set.
  /// </summary>
  public List<UIButton> retryButtons = null;

  public GameObject Gray = null;
  /// <summary>
  /// Records that the cut-in chain was skipped by a tap, so the first result recomputes its colour
  /// with caluculationSkipRarityColor.
  /// </summary>
  private bool isTapSkipBtn = false;

  private GashaGauge gashaGauge = null;
  /// <summary>
  /// Guards gashaGaugeStart against a second run while the first is still downloading atlases,
  /// before gashaGauge has been assigned.
  /// </summary>
  private bool gashaGaugeLoading = false;

  private PopUpExplanatory rewardPopup = null;
  /// <summary>
  /// Static lot of the pull; if it is null, the base colour falls back to 3 and no reward popup is
  /// shown.
  /// </summary>
  public static GashaData.Lot pullGashaLot = null;
  public GameObject skipButton = null;

  //---------------------------------------------------
  // Coroutine
  //---------------------------------------------------
  protected override IEnumerator exeLoading()
  {
    // Hides the background after the base loading finishes; startResultWindow and the auto-mix
    // paths turn it back on.
    yield return StartCoroutine(base.exeLoading());
    BGTexture.gameObject.SetActive(false);
    yield return 0;
  }

  //-----------------------------------------
  // 初期化
  //-----------------------------------------
  protected override void Start ()
  {
    base.Start();

    // Create animation obj.
    startObj = (GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/Gasha_Start")) as GameObject);
    // Parents the start animation under the NGUI root and resets its scale, because Instantiate
    // leaves the object at the scene root.
    startObj.transform.parent = objNGUIRoot.transform;
    startObj.transform.localScale = Vector3.one;

    // TapButton
    UIButton uiBtn = startObj.transform.FindChild("1/Dammy/Tap").gameObject.AddComponent<UIButton>();
    // The Tap child gets a UIButton at runtime that starts the animation chain; startAnim then
    // hides Tap, so the chain starts only once.
    EventDelegate.Add( uiBtn.onClick, new EventDelegate.Callback( this.startAnim ) );


    // Result window.
    resultWindow = objNGUIRoot.transform.FindChild("GashaResultList").GetComponent<TweenPosition>();
    toPresentBoxLabel = resultWindow.transform.FindChild("Window/PrecautionaryLabel").GetComponent<UILabel>();

    // Detail
    memoryDetailTween = objNGUIRoot.transform.FindChild("Detail").GetComponent<TweenPosition>();
    // The detail panel is created inside the Detail tween object and centred, so that playing
    // memoryDetailTween slides it in and out.
    memoryDetail = MemoryListDetail.createInstance( memoryDetailTween.transform, Vector3.zero, true );
    memoryDetail.screenTweenPosition.transform.localPosition = Vector3.zero;

    skipButton.SetActive(true);

    // Get memory data.
    dropMemoryList.Clear();
    // From here on the field holds the list from GashaAnimData; the Clear before it only empties
    // the field's initial list.
    dropMemoryList = GashaAnimData.dropMemoryList;
    
    UILabel label = objNGUIRoot.transform.FindChild("Detail/Buttons/DetailBackBtn/Label").gameObject.GetComponent<UILabel>();

    // Before the tutorial is cleared, both retry buttons are destroyed and the back button is
    // centred horizontally, keeping its y and z. Otherwise multi-drop results lose only the grid's
    // retry button, and a single drop keeps it with a different detail-back label.
    if (!TutorialMgr.Instance.isCleared())
    {
      label.text = "OK";
      gashaResultList.backBtnLabel.text = "OK";
      UnityEngine.Object.DestroyImmediate (buttons.transform.FindChild("RetryBtn").gameObject);
      UnityEngine.Object.DestroyImmediate(gashaResultList.retryBtnLabel.transform.parent.gameObject);
      buttons.Reposition();
      Transform t = gashaResultList.backBtn.transform;
      gashaResultList.backBtn.transform.localPosition = new Vector3(0, t.localPosition.y, t.localPosition.z);
    }
    else if (dropMemoryList.Count != 1)
    {
      label.text = "戻る";
      UnityEngine.Object.DestroyImmediate (buttons.transform.FindChild("RetryBtn").gameObject);
      buttons.Reposition();
    }
    else
    {
      label.text = "ガシャトップへ";
    }

    // リトライ回数達成時のリトライボタンさよなら
    if (GashaAnimData.onceFlag)
    {
      // When onceFlag is set, each retry button is shown in its disabled colour with its label and
      // press scaling turned off, but it stays in the layout.
      foreach (UIButton btn in retryButtons)
      {
        if (btn != null)
        {
          btn.enabled = false;
          btn.defaultColor = btn.disabledColor;
          UILabel btnlabel = btn.GetComponentInChildren<UILabel>();
          if (btnlabel != null)
          {
            btnlabel.color = btn.disabledColor;
          }

          UIButtonScale btnscale = btn.GetComponent<UIButtonScale>();
          if (btnscale)
          {
            btnscale.enabled = false;
          }
        }
      }
    }

    // An empty drop list starts the error coroutine, but Start goes on; the loops below then do
    // nothing and num and memoryMaxRarity stay 0.
    if (dropMemoryList.Count <= 0)
    {
      StartCoroutine(
          AppMgr.SetError("ガシャ情報取得失敗",
                          SurfDef.ErrorType.NULL));
    }

    // Make download task.
    int num = 0;
    int i = 0;
    // Finds the first memory with the strictly highest rarity; on ties the earlier index wins.
    // Each memory's large icon bundle is also queued for download.
    foreach (GashaDef.GashaMemoryData memoryData in dropMemoryList) {
      if (memoryMaxRarity < memoryData.data.rarity) {
        num = i;
        memoryMaxRarity = memoryData.data.rarity;
      }

      ASSET asset = new ASSET();
      asset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, memoryData.data);
      // nguiのはめないと動かんぽ
      AssetLoader.Instance.Download<UnityEngine.Object>(asset.bundleName, asset.name, null );
      i++;
    }

    // Must run after the loop, because the wing tables and thresholds depend on memoryMaxRarity.
    computeGashaEffect();

    // Moves the top memory to the front and keeps the rest in order. Example: rarities [3,5,2,5]
    // give num 1 and the new order [5,3,2,5]; if num is 0, nothing changes.
    if (num != 0) {
      List<GashaDef.GashaMemoryData> list = new List<GashaDef.GashaMemoryData>();
      list.Add(dropMemoryList[num]);
      for (int i2 = 0; i2 < dropMemoryList.Count; i2++) {
        if (i2 != num) {
          list.Add(dropMemoryList[i2]);
        }
      }
      dropMemoryList.Clear();
      dropMemoryList = list;
    }
    ////////////////////////////////////////
    // 登場キャラ選出
    BannerList.eventSceneChangeID = 0;

    //   ガシャ演出にキャラ登場演出を追加する2
    caluculationRarityUpProduction();

    //キャラ素材のダウンロード
    StartCoroutine(initCorutine());
  }

  /// <summary>
  /// Creates the character-get production and registers each character from
  /// CharaGetProduction.getCharaData, then starts its texture loading without waiting on it.
  /// </summary>
  private IEnumerator initCorutine()
  {   
    //ガシャ専用セリフ、ガシャ専用台詞、ガシャ専用挙動
    charaGetProduction = CharaGetProduction.createInstance(objNGUIRoot, this);
	// Each entry adds the character's master id together with the memory that brought it.
	foreach (CharaGetProduction.ProductionGetStruct getData in CharaGetProduction.getCharaData)
        {
            charaGetProduction.addProductionID(getData.character.masterCharaId, getData.memoryData);
        }
    ////////////////////////////////////////
    // キャラ演出作成
    StartCoroutine(charaGetProduction.startTextureLoading());

    ////////////////////////////////////////
    // キャラ演出テクスチャ・モデルロード
    yield return StartCoroutine(loadCutInTexture());
    // The cut-in textures are already loaded at this point; this also waits for every pending
    // asset bundle download, including the icon downloads queued in Start.
    yield return new WaitUntil(() => !AssetBundleManager.isDownloading());
    // setProdTexture assigns textures and instantiates the later stage objects, so it must run
    // only after assetTextureList is filled.
    setProdTexture();
    isNextLoading  = false;
    yield return 0 ;
  }

  /// <summary>
  /// Downloads one texture and stores it under key; the callback only captures the texture, and the
  /// store happens after the download coroutine has finished.
  /// </summary>
  private IEnumerator createTexture( ASSET asset, int key )
  {
    Texture2D texture = null;
    yield return AssetLoader.Instance.DownloadCoroutine<Texture2D>(asset.bundleName, asset.name, (Texture2D _texture) =>
    {
      texture = null;
      texture = _texture;
      return;
    });
    // Dictionary.Add throws on a duplicate key, so each key may be loaded only once per scene
    // instance.
    assetTextureList.Add(key, texture);
    yield break;
  }

  /// <summary>
  /// Builds assets for texture slots 0 to 6, each with its name from TEXTUER_ASSET_NAME at the same
  /// index and its bundle type per slot, then loads them.
  /// </summary>
  private IEnumerator loadCutInTexture()
  {
    ASSET assetData = new ASSET();
    Dictionary<int, ASSET> assetList = new Dictionary<int, ASSET>();
    int index = 0;
    assetData = Utility.packageSecondAssetData(AssetBundleDef.BundleNameType.CHARA_ACTION, "001", GashaDef.TEXTUER_ASSET_NAME[index]);
    assetList.Add(index, assetData);

    index = 1;
    assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_OTHER, GashaDef.TEXTUER_ASSET_NAME[index]);
    assetList.Add(index, assetData);

    index = 2;
    assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.CHARA_OTHER, GashaDef.TEXTUER_ASSET_NAME[index]);
    assetList.Add(index, assetData);

    index = 3;
    assetData = Utility.packageSecondAssetData(AssetBundleDef.BundleNameType.CHARA_ACTION, "005", GashaDef.TEXTUER_ASSET_NAME[index]);
    assetList.Add(index, assetData);

    index = 4;
    assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, GashaDef.TEXTUER_ASSET_NAME[index]);
    assetList.Add(index, assetData);

    index = 5;
    assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, GashaDef.TEXTUER_ASSET_NAME[index]);
    assetList.Add(index, assetData);

    index = 6;
    assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, GashaDef.TEXTUER_ASSET_NAME[index]);
    assetList.Add(index, assetData);


    // Each texture is awaited before the next starts, so the loads run one at a time.
    foreach(KeyValuePair<int, ASSET> asset in assetList)
    {
      yield return StartCoroutine(createTexture(asset.Value, asset.Key));
    }
  }

  /// <summary>
  /// Puts the loaded textures on the start animation's backgrounds and characters, and instantiates
  /// the transition, Hinata jump and both cut-in objects from Resources with their textures set.
  /// </summary>
  private void setProdTexture()
  {
    //--- StartAnim
    //背景
    GameObject setData = startObj.transform.FindChild("1/Dammy/BG/BG_1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);
    setData = startObj.transform.FindChild("1/Dammy/BG/BG_2").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG2);
    setData = startObj.transform.FindChild("2/Dammy/BG/BG_1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);
    setData = startObj.transform.FindChild("3/Dammy/BG/BG_2").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG2);
    setData = startObj.transform.FindChild("3_2/Dammy/BG/BG_2").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG2);
    //キャラ
    setData = startObj.transform.FindChild("3/Dammy/Kageyama/Kageyama").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.KAGEYAMA);
    setData = startObj.transform.FindChild("3_2/Dammy/Sugawara/Sugawara").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.SUGAWARA);

    //--- TransitionAnim
    transitionObj = (GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/Gasha_ Transition")) as GameObject);
    // The transition, Hinata jump and cut-in objects are only created here; the stage methods
    // activate them later, and the two cut-ins are parented there.
    setData = transitionObj.transform.FindChild("Dammy/BG/BG_1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);

    //--- HinataEquipmentSymbolAnim
    hinataJumpObj = (GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/Gasha_Cutin_0")) as GameObject);
    setData = hinataJumpObj.transform.FindChild("Dammy/Hinata/Hinata").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.HINATA2);
    setData = hinataJumpObj.transform.FindChild("Dammy/Hinata_2/Hinata_2").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.HINATA2);
    //背景
    setData = hinataJumpObj.transform.FindChild("Dammy/BG/BG_1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);

    //--- CutinAnim_1
    cutin1Obj = (GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/Gasha_Cutin_1")) as GameObject);
    setData = cutin1Obj.transform.FindChild("Dammy/Cutin/mask/Hinata/Hinata").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.HINATA1);
    setData = cutin1Obj.transform.FindChild("Dammy/BG/BG_1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);

    //--- CutinAnim_2
    cutin2Obj = (GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/Gasha_Cutin_2")) as GameObject);
    setData = cutin2Obj.transform.FindChild("1/Chara/Hinata1/Hinata1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.HINATA1);
    setData = cutin2Obj.transform.FindChild("1/Chara/Hinata2/Hinata2").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.HINATA1);
    //背景
    setData = cutin2Obj.transform.FindChild("1/BG/BG_1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);
    setData = cutin2Obj.transform.FindChild("2/BG/BG_1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);
    setData = cutin2Obj.transform.FindChild("2_1/BG/BG_1").gameObject;
    setData.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);
  }

  /// <summary>
  /// Returns the cached texture for id, or null when that slot was never loaded, so callers leave a
  /// UITexture empty instead of failing.
  /// </summary>
  public Texture2D getTexture(GashaDef.TextureID id)
  {
    int key = (int)id;
    Texture2D texture = null;
    if ( assetTextureList.ContainsKey(key) )
    {
      texture = assetTextureList[key];
    }
    return texture;
  }

  //-----------------------------------------
  // 更新
  //-----------------------------------------
  private void Update()
  {
    // Runs every frame first, so a finished character production is acted on before the skip
    // checks below.
    checkCharaGetProductionEnd();

    // Aoutomix window check.
    if (sceneType == GashaDef.GashaAnimSceneType.AUTO_MIX &&
        autoMixWindow == null)
    {
      // In AUTO_MIX, once the auto-mix window compares equal to null, the next memory's production
      // plays; when none are left, the result window opens. Both calls change sceneType, so this
      // branch runs once.
      if (dropMemoryList.Count > viewdCount)
      {
        startResultAnim();
        return;
      }
      else
      {
        startResultWindow();
        viewdCount  = 0;
      }
    }

    //MEMORYDETAIL FACTOR消し
    if (gashaGauge != null && ETGashaState != GashaDef.EventTrainingGashaState.END && memoryDetail != null && memoryDetail.getMemoryStatus() != null)
    {
      // While the gasha gauge exists and its state is not END, the memory detail charts are
      // stopped every frame, which overrides any progressStart made meanwhile.
      if (memoryDetail.getMemoryStatus().getChart() != null)
      {
        memoryDetail.getMemoryStatus().getChart().progressStop();
      }
      if (memoryDetail.getMemoryStatus().getChartSecond() != null)
      {
        memoryDetail.getMemoryStatus().getChartSecond().progressStop();
      }
    }


    // Tap skip.
    if (Input.GetMouseButton(0) &&
        productionTween != null)
    {
      // A held button cuts the cut-in chain short: the tween is forced to its end and cleared, and
      // the result production starts at once. The stage's sound effects are also stopped.
      isTapSkipBtn = true;
      productionTween.gameObject.SetActive(false);
      productionTween.tweenFactor  = 1.0f;
      productionTween  = null;
      startResultAnim();
      objSound.StopSEAll();
    }

    // Tap skip.
    if (Input.GetMouseButton(0) &&
        resultProduction != null)
    {
      // Both skip checks read the same held button, so the tap that skips the cut-ins also skips
      // the new result production in the same frame. The status panel is placed at its end
      // position, and result runs after 0.5 seconds.
      getProduction.transform.localPosition = new Vector3(0.0f, -495.0f, 0.0f);
      getProduction.enabled = false;
      resultProduction.Skip();
      resultProduction = null;

      Invoke("result", 0.5f);
    }

    // Test
    if (Input.GetKeyDown(KeyCode.Space))
    {
      // Space calls result directly; it returns early when there is no result object.
      result();
    }
  }

  //   ガシャ演出にキャラ登場演出を追加する2
  //--------------------------------------------------------------
  // メモリーの排出URにあっているか
  //--------------------------------------------------------------
  private void caluculationRarityUpProduction()
  {
    //ここにメモリー抽選した時の色が入る
    if (pullGashaLot != null)
    {
      // The starting colour is the lot's lowRarity; a top rarity of 6 lifts a colour of 3 or less
      // to 4, and without a lot the colour is 3.
      gashaEffectColor = pullGashaLot.lowRarity;
      if (memoryMaxRarity == 6)
      {
        if (gashaEffectColor <= 3)
        {
          gashaEffectColor = 4;
        }
      }
    }
    else
    {
      gashaEffectColor = gashaEffectColor = 3;
    }
    // The rarity gap sets how many steps raise the colour. Example: colour 2 and top rarity 5 give
    // 3, so the flags are [true,true,true,false]; a gap of 0 or less gives no raises, and 4 or
    // more makes all four true.
    int diffRarity = memoryMaxRarity - gashaEffectColor ;

    // Exactly four flags are added, matching the four ProductionUpID steps that checkRarityUp
    // indexes.
    for (int i = 0; i <= 3; i++)
    {
      bool addFlg = (i < diffRarity) ? true : false ;
      gashaProductionList.Add(addFlg);
    }

    // With a positive gap, 80 of the 100 possible values (20 to 99) swap the first and last flags.
    // For example, [true,true,false,false] becomes [false,true,false,true], so the raise moves
    // from the first step to the last.
    if (diffRarity > 0)
    {
      //80%
      if ( 20 <= UnityEngine.Random.Range( 0, 100 ))
      {
        //1回目は排出色の神経衰弱、排出位置変更
        {
          bool temp = gashaProductionList[0];
          gashaProductionList[0] = gashaProductionList[3];
          gashaProductionList[3] = temp;
        }
      }
    }

    //排出回数
    int pullCount = 5;
    //2回目以降の色の入れ替え
    for (int i = 0; i < pullCount; i++)
    {
      //振り替える場所
      int int1 = UnityEngine.Random.Range( 1, 4);
      //振り替わってくる場所
      int int2 = UnityEngine.Random.Range( 1, 4);
      {
        // Five random swaps among indices 1 to 3 shuffle the later steps; index 0 is never
        // touched, the count of true flags stays the same, and a swap with equal indices changes
        // nothing.
        bool temp = gashaProductionList[int1];
        gashaProductionList[int1] = gashaProductionList[int2];
        gashaProductionList[int2] = temp;
      }
    }
  }

  //--------------------------------------------------------------
  // ロッカセレクタで指定されたUPに最高レアリティが合っているか
  //--------------------------------------------------------------
  private bool checkRarityUp( GashaDef.ProductionUpID _productionID )
  {
    // Casts the step to an int index into the four flags, so ProductionUpID values used here must
    // lie between 0 and 3.
    return gashaProductionList[ (int)_productionID ] ;
  }

  //--------------------------------------------------------------
  // 色を'あげる' UP箇所に当たっていた場合に使用
  //--------------------------------------------------------------
  private void UpRarityColor()
  {
    // Caps the colour at 6. Without a skip, the final colour is the starting colour plus the
    // number of true flags, at most 6; for example 2 plus 3 gives 5.
    if ( gashaEffectColor < 6 )
    {
      gashaEffectColor ++;
    }
  }

  //   ガシャ演出にキャラ登場演出を追加する2
  //-----------------------------------------------
  // キャラ登場時コルーチン
  //-----------------------------------------------
  private void checkCharaGetProductionEnd()
  {
    // Acts once the production has been destroyed, or was never kept. A single drop slides in the
    // detail panel; several drops show the result list.
    if (isCharaGetProduction &&
        charaGetProduction == null)
    {
      // Clearing the flag before starting coroutines keeps this block from running again on the
      // next frame.
      if (dropMemoryList.Count == 1)
      {
        memoryDetailTween.PlayForward();
      }
      else
      {
        resultWindow.gameObject.SetActive(true);
      }

      // スクラッチ開始
      {
        isCharaGetProduction = false;
        if (pullGashaLot != null)
        {
          if (pullGashaLot.rewardType == GashaData.Lot.RewardType.ITEM ||
              pullGashaLot.rewardType == GashaData.Lot.RewardType.MEMORY)
          {
            // For an item or memory reward, the gauge and scratch wait until the popup's close
            // button runs the callback. createRewardPopup destroys any open popup, so for a single
            // drop this replaces the one startResultWindow opened.
            createRewardPopup( delegate() {
                StartCoroutine(PrevProdPlay());
              });
          }
          else
          {
            StartCoroutine(PrevProdPlay());
          }
        }
        else
        {
          StartCoroutine(PrevProdPlay());
        }
      }
    }
  }

  //--------------------------------------------------------------
  // 羽の演出決定
  //--------------------------------------------------------------
  private void computeGashaEffect()
  {
    // Both wings start off; a top rarity of 1 or less keeps them off and skips the roll.
    gashaEffectData = new GashaEffectData();
    gashaEffectData.wingEffect1   = false;
    gashaEffectData.wingEffect2   = false;

    if (memoryMaxRarity <= 1)
    {
      return;
    }

    int lotNum  = 1;
    int prevLot = 1;
    // Picks the weight table by gasha type and top rarity. Combinations not listed, and unknown
    // gasha types, keep the point-gasha rarity-2 table.
    float[,] lotTree = GashaEffectDef.POINTGASHA_RARE2_EFFECT_TREE;
    switch (AppMgr.gashaType)
    {
      case GashaDef.GashaType.POINT:
      case GashaDef.GashaType.FREE_POINT:
        switch (memoryMaxRarity)
        {
          case 2:
            lotTree = GashaEffectDef.POINTGASHA_RARE2_EFFECT_TREE;
            break;
          case 3:
            lotTree = GashaEffectDef.POINTGASHA_RARE3_EFFECT_TREE;
            break;
          case 4:
            lotTree = GashaEffectDef.POINTGASHA_RARE4_EFFECT_TREE;
            break;
          case 5:
          case 6:
            lotTree = GashaEffectDef.POINTGASHA_RARE5_EFFECT_TREE;
            break;
        }
        break;
      case GashaDef.GashaType.TICKET:
        switch (memoryMaxRarity)
        {
          case 4:
            lotTree = GashaEffectDef.TICKETGASHA_RARE4_EFFECT_TREE;
            break;
          case 5:
          case 6:
            lotTree = GashaEffectDef.TICKETGASHA_RARE5_EFFECT_TREE;
            break;
        }
        break;
      case GashaDef.GashaType.MONEY:
        switch (memoryMaxRarity)
        {
          case 3:
            lotTree = GashaEffectDef.MONEYGASHA_RARE3_EFFECT_TREE;
            break;
          case 4:
            lotTree = GashaEffectDef.MONEYGASHA_RARE4_EFFECT_TREE;
            break;
          case 5:
          case 6:
            lotTree = GashaEffectDef.MONEYGASHA_RARE5_EFFECT_TREE;
            break;
        }
        break;
      default:
        lotTree = GashaEffectDef.POINTGASHA_RARE2_EFFECT_TREE;
        break;
    }

    // Each progress row draws a level that starts from the level reached in the previous row, so
    // the level never goes down across rows.
    for (int i = 0; i < GashaEffectDef.PROGRESS_NUM; i++)
    {
      float sum = 0.0f;

      for (int j = lotNum; j < lotTree.GetLength(1); j++)
      {
        sum += lotTree[i,j];
      }

      // Draws a value in [0, sum], where sum is the row's weights from the current level's column
      // onward.
      float prob = UnityEngine.Random.Range(0.0f,  sum);

      for (int j = lotNum; j < lotTree.GetLength(1); j++)
      {
        // When the column before the current level has weight 0, the level moves up without
        // spending the draw. Otherwise each column's weight is subtracted, and the level stops at
        // the column that brings the draw to 0 or below. Example: weights 50, 30, 20 from column 1
        // and a draw of 60 give 10 after column 1, then -20, so the level is 2.
        if (lotTree[i, lotNum - 1] == 0.0f)
        {
          lotNum++;
          prevLot = lotNum;
          continue;
        }
        prob -= lotTree[i,j];
        if (prob <= 0.0f)
        {
          break;
        }
        lotNum++;
      }

      // In row 1, if the level rose from the previous row, the row-3 entry at the previous level
      // is read as a percentage chance of wing 1; for example 40 gives about 40 in 100.
      if (i == 1 &&
          prevLot != lotNum)
      {
        if (lotTree[ 3, prevLot ] >= UnityEngine.Random.Range(0.0f, 100.0f))
        {
          gashaEffectData.wingEffect1   = true;
        }
      }

      // In row 2, a level still below the top rarity turns on wing 2, which later makes
      // waitEmissionChange repaint the result emission to the top rarity.
      if (i == 2 &&
          lotNum < memoryMaxRarity  )
      {
        gashaEffectData.wingEffect2   = true;
      }

      prevLot  = lotNum;
    }
  }

  //-----------------------------------------------
  // 初期アニメーション開始
  //-----------------------------------------------
  public void startAnim()
  {
    // The start sound is delayed by 0.8 seconds so that it lines up with the launch animation.
    sceneType  = GashaDef.GashaAnimSceneType.START_ANIM;

    // SE再生
    AppMgr.getSceneBaseManager().objSound.DelayPlaySE(SurfDef.SE.GASHA_START_J, 0.8f);

    GameObject start1Obj = startObj.transform.FindChild("1/Dammy/Tap").gameObject;

    //一回目の2パターンから一つを選択する関数
    if(checkRarityUp(GashaDef.ProductionUpID.FIRST))
    {
      // First colour-up step; it happens before the launch sprites are named, so the launch
      // already shows the raised colour.
      UpRarityColor();
    }
    bool isUpPart1 = false;

    if(checkRarityUp(GashaDef.ProductionUpID.SECOND))
    {
      // Picks the alternate launch object: 31 in 100 when the SECOND flag is set (values 0 to 30),
      // otherwise 2 in 100 (values 0 and 1).
      isUpPart1 = (30 >= UnityEngine.Random.Range( 0, 100 )) ? true : false ;
    }
    else
    {
      isUpPart1 = ( 1 >= UnityEngine.Random.Range( 0, 100 )) ? true : false ;
    }

    GameObject start2Obj = null;
    //発射口画像差し替えに使用するパスリスト
    List<string> objPathList = new List<string> ();

    if (isUpPart1)
    {
      start2Obj = startObj.transform.FindChild("1/Dammy/Start2").gameObject;
      objPathList.Add("1/Dammy/Start2/Start/eff_2");
      objPathList.Add("1/Dammy/Start2/Start/eff_2_2");
      objPathList.Add("1/Dammy/Start2/Start/eff_1");
    }
    else
    {
      start2Obj = startObj.transform.FindChild("1/Dammy/Start").gameObject;
      objPathList.Add("1/Dammy/Start/eff_2");
      objPathList.Add("1/Dammy/Start/eff_2_2");
      objPathList.Add("1/Dammy/Start/eff_1");
    }
    //パスリストの最後にBG
    objPathList.Add("1/Dammy/BG");

    // Hiding Tap removes the only button that calls startAnim, so onFinished cannot be added
    // twice.
    start1Obj.gameObject.SetActive(false);
    start2Obj.gameObject.SetActive(true);

    TweenPosition tL = start2Obj.GetComponent<TweenPosition>();
    // The launch tween's end calls start2ndAnim; it also becomes the tween that a tap can skip.
    EventDelegate.Add(tL.onFinished, new EventDelegate.Callback(start2ndAnim));
    productionTween = start2Obj.GetComponent<UITweener>();



    //発射口画像の差し替え
    UISprite sprite;
    sprite = startObj.transform.FindChild(objPathList[0]).gameObject.GetComponent<UISprite>();
    // Sprite names carry the colour as two digits; colour 4 gives "ball_effect_04". The back
    // effect sprite has no name when the colour is 0.
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");

    sprite = startObj.transform.FindChild(objPathList[1]).gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");

    sprite = startObj.transform.FindChild(objPathList[2]).gameObject.GetComponent<UISprite>();
    sprite.spriteName = (gashaEffectColor != 0) ?
      "ball_back_effect_" + gashaEffectColor.ToString("00") : null ;

    //BGをTweenPositionで動かす
    startObj.transform.FindChild(objPathList[3]).GetComponent<TweenPosition>().PlayForward();
  }

  //-----------------------------------------------
  // 2nd アニメ
  //-----------------------------------------------
  public void start2ndAnim()
  {
    // Hides stage "1", shows stage "2" and chains its fade to start3rdAnim; the ball sprites are
    // renamed with the current colour.
    GameObject Dammy1Obj  = startObj.transform.FindChild("1").gameObject;
    GameObject Dammy2Obj = startObj.transform.FindChild("2").gameObject;


    //Cutin_0の再生 日向登場アニメ演出

    GameObject hinataObj = Dammy2Obj.transform.FindChild("Dammy/Hina").gameObject;

    bool isHinataCutin = false;
    //二回目の分岐の子かを決める分岐
    if(checkRarityUp(GashaDef.ProductionUpID.SECOND))
    {
      //三回目の挙動を差し替える
      isHinataCutin = (30 >= UnityEngine.Random.Range( 0, 100 )) ? true : false ;
    }
    else
    {
      // The SECOND flag is read here but not used up: it sets the odds of showing the Hina object,
      // 31 in 100 when set and 2 in 100 otherwise. The colour is raised later, in start3rdAnim.
      isHinataCutin = ( 1 >= UnityEngine.Random.Range( 0, 100 )) ? true : false ;
    }
    //日向の登場アニメーションにするかを決める分岐

    hinataObj.SetActive(isHinataCutin);

    Dammy1Obj.gameObject.SetActive(false);

    
    Dammy2Obj.gameObject.SetActive(true);

    //BGAnim_1
    TweenAlpha tF = Dammy2Obj.transform.FindChild("Dammy").GetComponent<TweenAlpha>();
    // The fade of stage "2" drives the next step and replaces the tween that a tap can skip.
    EventDelegate.Add(tF.onFinished, new EventDelegate.Callback(start3rdAnim));
    productionTween = tF;

    UISprite sprite;

    sprite = startObj.transform.FindChild("2/Dammy/BallDown/eff_2").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");
    
    sprite = startObj.transform.FindChild("2/Dammy/BallDown/eff_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = (gashaEffectColor != 0) ?
      "ball_back_effect_" + gashaEffectColor.ToString("00") : null ;
  }

  //-----------------------------------------------
  // 3rd アニメ
  //-----------------------------------------------
  public void start3rdAnim()
  {
    // Chooses the toss stage: an integer draw from 0 to 99 below the rate for memoryMaxRarity
    // selects "3_2", otherwise "3". The rate array needs an entry at that index.
    GameObject Dammy2Obj  = startObj.transform.FindChild("2").gameObject;
    tossObjName = "3";
    float setRate = UnityEngine.Random.Range(0, 100);
    // Because the draw is an integer, a rate of 25 gives 25 in 100.
    if (setRate < GashaDef.GASHA_PRODUCTION_SUGAWARA_RATE[memoryMaxRarity])
    {
      tossObjName = "3_2";
    }

    UISprite sprite;

    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_2").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");
    
    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_2_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");

    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_2_2").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");
    
    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = (gashaEffectColor != 0) ?
      "ball_back_effect_" + gashaEffectColor.ToString("00") : null ;

    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_1_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = (gashaEffectColor != 0) ?
      "ball_back_effect_" + gashaEffectColor.ToString("00") : null ;

    //4回目のガシャのUP抽選消化
    if(checkRarityUp(GashaDef.ProductionUpID.SECOND))
    {
      // The ball sprites were named just above with the old colour; the raise here is shown only
      // when changeTossBallColor repaints them at the end of the eff_2 fade.
      UpRarityColor();
    }
   
    //BGAnim_
    GameObject Dammy3Obj  = startObj.transform.FindChild(tossObjName).gameObject;

    Dammy2Obj.gameObject.SetActive(false);
    Dammy3Obj.gameObject.SetActive(true);

    //3段階目に光る演出
    TweenAlpha tC = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_2").GetComponent<TweenAlpha>();
    // Mid-toss repaint: the first glow fade's end renames the same five sprites with the colour,
    // which may have gone up by now.
    EventDelegate.Add(tC.onFinished, new EventDelegate.Callback(changeTossBallColor));

    //4段階目TweenAlpha

    TweenAlpha tF = Dammy3Obj.transform.FindChild("Dammy").GetComponent<TweenAlpha>();
   
    // The fade of the toss stage hands over to the transition and becomes the tween that a tap can
    // skip.
    EventDelegate.Add(tF.onFinished, new EventDelegate.Callback(startTtransitionAnim));
    productionTween = tF;
  }

  //-----------------------------------------------
  // 球の色を変える
  //-----------------------------------------------
  private void changeTossBallColor()
  {
    // Uses tossObjName from start3rdAnim, so it only works while that stage exists under startObj.
    UISprite sprite;

    sprite = startObj.transform.FindChild(tossObjName  + "/Dammy/Ball/eff_2").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");

    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_2_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");

    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_2_2").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");

    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = (gashaEffectColor != 0) ?
      "ball_back_effect_" + gashaEffectColor.ToString("00") : null ;

    sprite = startObj.transform.FindChild(tossObjName + "/Dammy/Ball/eff_1_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = (gashaEffectColor != 0) ?
      "ball_back_effect_" + gashaEffectColor.ToString("00") : null ;
  }

  //-----------------------------------------------
  // TransitionAnim
  //-----------------------------------------------
  public void startTtransitionAnim()
  {
    // The start animation is destroyed here. productionTween is not reassigned, so once Unity's
    // null check reports the destroyed tween as null, a tap cannot skip until a later cut-in sets
    // a new tween.
    Destroy(startObj);
    transitionObj.SetActive(true);
    TweenAlpha trans = transitionObj.transform.FindChild("Dammy").GetComponent<TweenAlpha>();
    // A colour above 3 at this point inserts the Hinata jump cut-in before the first cut-in.
    if(gashaEffectColor > 3)
    {
      EventDelegate.Add(trans.onFinished, new EventDelegate.Callback(startCutinHinataJump));
    }
    else
    {
      EventDelegate.Add(trans.onFinished, new EventDelegate.Callback(startCutin1Anim));
    }
  }

  //-----------------------------------------------
  // HinataCutin
  //-----------------------------------------------
  public void startCutinHinataJump()
  {
    // Names the jump's ball sprites with the current colour and chains its fade to
    // startCutin1Anim.
    hinataJumpObj.SetActive(true);
    ABSprite sprite;
    sprite = hinataJumpObj.transform.FindChild("Dammy/Ball/eff_1").GetComponent<ABSprite>();
    sprite.spriteName = "ball_back_effect_" + gashaEffectColor.ToString("00");
    sprite = hinataJumpObj.transform.FindChild("Dammy/Ball/eff_2").GetComponent<ABSprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");
    sprite = hinataJumpObj.transform.FindChild("Dammy/Ball/eff_2_1").GetComponent<ABSprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");

    TweenAlpha trans = hinataJumpObj.transform.FindChild("Dammy").GetComponent<TweenAlpha>();
    EventDelegate.Add(trans.onFinished, new EventDelegate.Callback(startCutin1Anim));
  }
  
  //-----------------------------------------------
  // １段階目カットイン
  //-----------------------------------------------
  public void startCutin1Anim()
  {
    // 5回目の抽選
    if(checkRarityUp(GashaDef.ProductionUpID.THIRD))
    {
      // Third colour-up step, made before the branch below; a colour raised to 3 here still shows
      // the first cut-in.
      UpRarityColor();
    }

    Destroy(transitionObj);

    // Colour 3 or more shows the first cut-in; below 3 it goes straight to the second cut-in. The
    // Hinata path only starts above 3, so it always reaches the cut-in.
    if (gashaEffectColor >= 3)
    {
      if (hinataJumpObj != null)
      {
        Destroy(hinataJumpObj);
      }
      cutin1Obj.SetActive(true);
      cutin1Obj.transform.parent = objNGUIRoot.transform;
      cutin1Obj.transform.localScale = Vector3.one;
      TweenAlpha tF = cutin1Obj.transform.FindChild("Dammy").GetComponent<TweenAlpha>();
      EventDelegate.Add(tF.onFinished, new EventDelegate.Callback(startCutin2_1Anim));
      productionTween = tF;

      UISprite sprite;

      sprite = cutin1Obj.transform.FindChild("Dammy/Container/EmissionEffect").gameObject.GetComponent<UISprite>();
      sprite.spriteName = "gasha_effect_" + gashaEffectColor.ToString("00");
    }
    else
    {
      // Without the first cut-in, the Hinata jump object may still exist; DestroyProdction removes
      // it when the result starts.
      startCutin2_1Anim();
    }
  }

  //-----------------------------------------------
  // ３段階目カットイン Step1 
  //-----------------------------------------------
  public void startCutin2_1Anim()
  {
    // cutin1Obj may never have been shown, for example at a colour below 3; it is destroyed either
    // way.
    if (cutin1Obj != null)
    {
      Destroy( cutin1Obj );
    }
    cutin2Obj.SetActive(true);
    cutin2Obj.transform.parent = objNGUIRoot.transform;
    cutin2Obj.transform.localScale = Vector3.one;

    //ドンピシャ表示開始
    GameObject donpsha = cutin2Obj.transform.FindChild("1/Donpsha").gameObject;
    // The Donpsha marker shows when the THIRD or FOUR step raises the colour.
    if(checkRarityUp(GashaDef.ProductionUpID.THIRD) || checkRarityUp(GashaDef.ProductionUpID.FOUR))
    {
      donpsha.SetActive(true);
    }
    else
    {
      donpsha.SetActive(false);
    }

    //このイベントを次のシーンに繋げる
    TweenAlpha tF = cutin2Obj.transform.FindChild("1").GetComponent<TweenAlpha>();
    EventDelegate.Add(tF.onFinished, new EventDelegate.Callback(cutin2_1AnimEnd));
    productionTween = tF;

    UISprite sprite;
    sprite = cutin2Obj.transform.FindChild("1/EmissionEffect_1/EmissionEffect").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "gasha_effect_" + gashaEffectColor.ToString("00");
    sprite = cutin2Obj.transform.FindChild("1/EmissionEffect_2/EmissionEffect").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "gasha_effect_" + gashaEffectColor.ToString("00");
    sprite = cutin2Obj.transform.FindChild("2/EmissionEffect_1/EmissionEffect").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "gasha_effect_" + gashaEffectColor.ToString("00");

    sprite = cutin2Obj.transform.FindChild("1/Ball/eff_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_back_effect_" + gashaEffectColor.ToString("00");
    sprite = cutin2Obj.transform.FindChild("1/Ball/eff_1_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_back_effect_" + gashaEffectColor.ToString("00");
    sprite = cutin2Obj.transform.FindChild("1/Ball/eff_2").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");
    sprite = cutin2Obj.transform.FindChild("1/Ball/eff_2_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");
    sprite = cutin2Obj.transform.FindChild("1/Ball/eff_2_2").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");
    sprite = cutin2Obj.transform.FindChild("2/Ball/eff_1").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_back_effect_" + gashaEffectColor.ToString("00");
    sprite = cutin2Obj.transform.FindChild("2/Ball/eff_2").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");

    // The wing in the first half of the second cut-in follows wingEffect1 from computeGashaEffect.
    GameObject wingObj = cutin2Obj.transform.FindChild("1/Wing").gameObject;
    wingObj.SetActive(gashaEffectData.wingEffect1);
  }

  //-----------------------------------------------
  // ３段階目カットイン Step2
  //-----------------------------------------------
  public void cutin2_1AnimEnd()
  {
    // Switches from part "1" to part "2", or to "2_1" when the FOUR step raises the colour. The
    // ball sprites take the colour after any raise.
    GameObject cutin21Obj = cutin2Obj.transform.FindChild("1").gameObject;
    ABSprite spriteBack;
    ABSprite spriteHit;
    GameObject cutin22Obj = null;

    // The last colour-up step and its separate animation go together, so the "2_1" ball always
    // shows the raised colour.
    if (checkRarityUp(GashaDef.ProductionUpID.FOUR))
    {
      cutin22Obj = cutin2Obj.transform.FindChild("2_1").gameObject;
      UpRarityColor();
      spriteBack = cutin22Obj.transform.FindChild("Ball/ball_1/eff_1").GetComponent<ABSprite>();
      spriteHit = cutin22Obj.transform.FindChild("Ball/ball_1/eff_2").GetComponent<ABSprite>()
;    }
    else
    {
      cutin22Obj = cutin2Obj.transform.FindChild("2").gameObject;
      spriteBack = cutin22Obj.transform.FindChild("Ball/eff_1").GetComponent<ABSprite>();
      spriteHit = cutin22Obj.transform.FindChild("Ball/eff_2").GetComponent<ABSprite>()
;    }
    spriteBack.spriteName = "ball_back_effect_" + gashaEffectColor.ToString("00");
    spriteHit.spriteName = "ball_effect_" + gashaEffectColor.ToString("00");
    cutin21Obj.gameObject.SetActive(false);
    cutin22Obj.gameObject.SetActive(true);
    TweenAlpha tF = cutin22Obj.transform.GetComponent<TweenAlpha>();
    // The end of the last cut-in starts the result production for the first memory.
    EventDelegate.Add(tF.onFinished, new EventDelegate.Callback(startResultAnim));
    productionTween = tF;
  }

  //-----------------------------------------------
  // 結果アニメーション開始
  //-----------------------------------------------
  public void startResultAnim()
  {
    // Each call builds a fresh result object for dropMemoryList[viewdCount], after removing any
    // cut-in objects, the previous result and an auto-mix window.
    sceneType  = GashaDef.GashaAnimSceneType.DROP_ANIM;
    // 演出破棄
    DestroyProdction();

    if (resultObj != null)
    {
      resultObj.SetActive(false);
      Destroy(resultObj);
    }

    if (autoMixWindow != null)
    {
      BGTexture.gameObject.SetActive(false);
      Destroy(autoMixWindow);  // No use.
    }

    SceneMgr sceneMgr = AppMgr.getSceneBaseManager();
    sceneMgr.ixheaderEdit(false);
    sceneMgr.ixfooterEdit(false);

    resultObj = (GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Gasha/Dynamic/Gasha_Result")) as GameObject);
    resultObj.transform.parent   = objNGUIRoot.transform;
    resultObj.transform.localScale    = Vector3.one;
    resultObj.transform.FindChild("1/BG/BG_1").GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG1);

    resultObj.SetActive(true);
    resultProduction = resultObj.GetComponent<GashaResult>();
    resultProduction.direction   = dropMemoryList[ viewdCount ].data.direction;
    textureList.Add(resultProduction.textureImage);

    // After the first memory, the colour is that memory's own rarity and the wing is off, which
    // also stops a pending waitEmissionChange repaint.
    if (viewdCount != 0)
    {
      gashaEffectColor   = dropMemoryList[ viewdCount ].data.rarity;
      gashaEffectData.wingEffect2  = false;
    }
    else
    {
      // A skipped chain never reached the colour-up steps, so the colour is rebuilt from the
      // flags; the result sound plays only when nothing was skipped.
      if (isTapSkipBtn)
      {
        caluculationSkipRarityColor();
      }
      else
      {
        objSound.PlaySE(SurfDef.SE.GASHA_RESULT_J, true);
      }
    }

    UISprite sprite;

    sprite = resultObj.transform.FindChild("1/EmissionEffect_1/EmissionEffect").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "gasha_effect_" + gashaEffectColor.ToString("00");
    sprite = resultObj.transform.FindChild("1/MemoryEffect_2/EmissionEffect").gameObject.GetComponent<UISprite>();
    sprite.spriteName = "memory_results_effect_" + dropMemoryList[ viewdCount ].data.rarity.ToString( "00" );

    GameObject wingObj = resultObj.transform.FindChild("1/Wing").gameObject;
    wingObj.SetActive(gashaEffectData.wingEffect2);

    GameObject memoryObj  = resultObj.transform.FindChild("1/End").gameObject;

    ////////////////////////////////////////
    // gasha memory loading
    ASSET asset = new ASSET();
    // Loads the large memory image by master id padded to five digits, so 42 becomes "00042",
    // sized by the memory's direction.
    asset = Utility.packageAssetData(AssetBundleDef.BundleNameType.MEMORY_L, dropMemoryList[ viewdCount ].data.masterMemoryID.ToString( "d5" ) );
    StartCoroutine( Utility.texture2DSetUITexture( resultProduction.textureImage , asset , true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)dropMemoryList[ viewdCount ].data.direction]));

    ////////////////////////////////////////
    // gasha result memory loading
    memoryStatus = MemoryStatus.createMemoryStatus( memoryObj.transform );
    memoryStatus.setTweenPos( GashaDef.DETAIL_POS );

    GameObject gridStars = resultObj.transform.FindChild("1/GridStars").gameObject;
    gridStars.SetActive(false);

    //縦ならメモリーの回転なし
    //横ならメモリーの回転あり
    if(dropMemoryList[ viewdCount ].data.direction == MemoryDef.MemoryDirection.HORIZONTAL)
    {
      UISprite sprite1;
      sprite1 = memoryObj.transform.FindChild("MemoryWhite").GetComponent<UISprite>();
      
      // rotation.z is the quaternion's z component, which is 0 for an unrotated transform, so an
      // unrotated sprite turns by 90 degrees. The white frame, the memory emission and the card
      // white are all rotated for horizontal memories.
      float rotateValue = sprite1.transform.rotation.z;
      rotateValue += 90.0f;
      sprite1.transform.Rotate(0.0f, 0.0f, rotateValue);

      rotateValue = sprite.transform.rotation.z;
      rotateValue += 90.0f;
      sprite.transform.Rotate(0.0f, 0.0f, rotateValue);
      
      UISprite sprite2;
      sprite2 = resultObj.transform.FindChild("1/CardWhite").GetComponent<UISprite>();

      rotateValue = sprite2.transform.rotation.z;
      rotateValue += 90.0f;
      sprite2.transform.Rotate(0.0f, 0.0f, rotateValue);

    }

    // The NEW badge shows for new memories, whether kept or sent to the present box.
    UISprite spriteHit = memoryObj.transform.FindChild("NEW").GetComponent<UISprite>();
    switch(dropMemoryList[viewdCount].getType)
    {
      case GashaDef.MemoryGetType.NEW:
      case GashaDef.MemoryGetType.PRESENT_NEW:
        spriteHit.gameObject.SetActive(true);
        break;
      default:
        spriteHit.gameObject.SetActive(false);
        break;
    }
    memoryStatus.setData( dropMemoryList[ viewdCount ].data , true);

    TweenPosition tweenPosition = memoryStatus.GetComponent<TweenPosition>();
    tweenPosition.delay = GashaDef.DETAIL_TWEEN_DELAY;
    // The status panel slides in after the delay, and its end calls result; getProduction keeps
    // the tween so the tap skip can finish it.
    EventDelegate.Add( tweenPosition.onFinished, new EventDelegate.Callback(this.result ));
    tweenPosition.ResetToBeginning();
    tweenPosition.PlayForward();
    getProduction = tweenPosition;

    // Only with wing 2 is the delayed emission repaint started.
    if ( gashaEffectData.wingEffect2 == true )
    {
      StartCoroutine( waitEmissionChange() );
    }
  }

  //-----------------------------------------------
  // 結果
  //-----------------------------------------------
  public void result()
  {
    // Without a result object there is nothing to finish, which makes early calls from Space or a
    // late Invoke do nothing.
    if ( resultObj == null )
    {
      return;
    }

    sceneType  = GashaDef.GashaAnimSceneType.GET_ANIM;
    GameObject gridStars = resultObj.transform.FindChild("1/GridStars").gameObject;
    gridStars.SetActive(true);
    if ( resultProduction == null )
    {
      resultProduction = resultObj.GetComponent<GashaResult>();
    }
    // Shows the rarity stars, then clears resultProduction so the tap skip in Update does not fire
    // again.
    resultProduction.setRarity( dropMemoryList[ viewdCount ].data.rarity );
    resultProduction = null;

    autoMixMemoryData = null;
    // Save memory of automix.
    if (dropMemoryList[ viewdCount ].getType == GashaDef.MemoryGetType.MIX) {
        autoMixMemoryData  = dropMemoryList[ viewdCount ];
    }
    // Each call advances to the next memory, so result must run once per memory shown; NextBtn and
    // Update compare viewdCount with the drop count.
    viewdCount ++;
  }

  //-----------------------------------------------
  // プロダクションで指定されたリワードの挙動
  //-----------------------------------------------
  private IEnumerator PrevProdPlay()
  {
    // The gauge runs to its end before any scratch starts.
    yield return StartCoroutine(gashaGaugeStart());
    yield return StartCoroutine(gashaScratchStart());
  }

  //-----------------------------------------------
  // スクラッチ開始
  //-----------------------------------------------
  private IEnumerator gashaScratchStart()
  {
    // ガシャ結果表示待ち
    while(AppMgr.gashaDataList == null)
    {
      // Waits frame by frame until gasha data is available.
      yield return null;
    }

    if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
    {
      if (memoryDetail.getMemoryStatus().getChart() != null)
      {
        memoryDetail.getMemoryStatus().getChart().progressStop();
      }
      if (memoryDetail.getMemoryStatus().getChartSecond() != null)
      {
        memoryDetail.getMemoryStatus().getChartSecond().progressStop();
      }
    }

    // ガシャの抽選番号を取得
    GashaData gashaData = GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage];
    int scratch_flg = 0;
    // Loops over a copy of the waiting lot ids, because each id is removed from the live list
    // inside the loop.
    foreach (int gashaLot in gashaData.scratchWaitLotIdList.ToArray())
    {
      scratch_flg = 1;

      // 引かれていないスクラッチ報酬をピックアップ
      Queue<GashaData.Lot.ScratchReward> tempq = new Queue<GashaData.Lot.ScratchReward>();
      // Queues the lot's rewards that are not yet taken, in enumeration order.
      foreach (GashaData.Lot.ScratchReward reward in gashaData.lotList[gashaLot][0].scratchRewardList.Values)
      {
        if (!reward.getFlag)
        {
          tempq.Enqueue(reward);
        }
      }

      // スクラッチ表示分のリソースを作成
      List<GashaData.Lot.ScratchReward> temp = new List<GashaData.Lot.ScratchReward>();
      // Builds one slot per scratch position: open positions take the next queued reward, and
      // positions already scratched get null. Example: positions {0:true,1:false,2:false} with
      // untaken rewards A and C give [null, A, C]. Queue.Dequeue throws when open positions
      // outnumber untaken rewards.
      foreach (KeyValuePair<int, bool> pair in gashaData.lotList[gashaLot][0].scratchPosList)
      {
        if (!pair.Value)
        {
          temp.Add(tempq.Dequeue());
        }
        else
        {
          temp.Add(null); // スクラッチ抽選済みの場合は、null
        }
      }

      // ロストしないように抽選済みのリストを破棄
      gashaData.scratchWaitLotIdList.Remove(gashaLot);

      // スクラッチ生成
      GashaScratch ins = GashaScratch.create( objNGUIRoot.transform , gashaData.gashaId , gashaLot , temp , gashaData );
      // Every scratch's callback restarts the memory charts, and the next scratch waits until this
      // one's play coroutine ends.
      ins.cb  = delegate() {
        memoryChartView();
      };
      yield return StartCoroutine(ins.play());
    }
    // With no pending scratch, the charts are restarted directly.
    if (scratch_flg == 0)
    {
      memoryChartView();
    }
    yield return null;
  }

  //-----------------------------------------------
  // ガシャゲージ
  //-----------------------------------------------
  private IEnumerator gashaGaugeStart()
  {
    // Stops without a gauge before the tutorial is cleared, when the page index is out of range,
    // or when the gasha has no event-training data.
    if (!TutorialMgr.Instance.isCleared())
    {
      yield break;
    }

    if (GashaMgr.m_SelectedTab.m_OpenGashaList.Count <= GashaMgr.m_SelectedTab.m_NowGashaPage)
    {
      yield break;
    }

    if (GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].eventTrainingGashaData != null)
    {
      // ガシャゲージが表示されていなければ行う
      if (gashaGauge != null)
      {
        yield break;
      }

      // Stops when a gauge is already up or is still loading, so overlapping calls create only one
      // gauge.
      if (gashaGaugeLoading) // かぶらないように
      {
        yield break;
      }

      // エフェクト止める
      if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
      {
        if (memoryDetail.getMemoryStatus().getChart() != null)
        {
          memoryDetail.getMemoryStatus().getChart().progressStop();
        }
        if (memoryDetail.getMemoryStatus().getChartSecond() != null)
        {
          memoryDetail.getMemoryStatus().getChartSecond().progressStop();
        }
      }

      // Set before the first yield so that a second call in a later frame sees it.
      gashaGaugeLoading = true;

      openCircleLoading(0.502f);
      List<ASSET> atlasAssetList = Utility.packageAtlasData("AtlasBattle");

      foreach (ASSET asset in atlasAssetList)
      {
        yield return AssetLoader.Instance.DownloadCoroutine<UnityEngine.Object>(asset.bundleName, asset.name, null);
      }
      hideCircleLoading();


      // The detail panel is hidden behind the grey texture while the gauge shows, and both are
      // restored after it closes.
      memoryDetail.gameObject.SetActive(false);
      Gray.GetComponent<UITexture>().mainTexture = getTexture(GashaDef.TextureID.BG3);
      Gray.gameObject.SetActive(true);

      GashaData gashaData = GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage];
      GashaData.Lot lotData = gashaData.GetNowLot(GashaMgr.nowSelectLotId);

      // ゲージ作成
      gashaGauge = GashaGauge.createInstance(objNGUIRoot.transform, gashaData.eventTrainingGashaData, gashaData.gashaId, gashaData.eventId,
                                            lotData.niceSize, lotData.donpishaSize, GashaAnimData.pileupPullId, getTexture(GashaDef.TextureID.BG1), getTexture(GashaDef.TextureID.BG2),
                                             getTexture(GashaDef.TextureID.BG3),  gashaData.pileupPointName, gashaResultList
                                            );

      // Resumes once gashaGauge compares equal to null, which Unity reports after the gauge object
      // is destroyed.
      yield return new WaitWhile(() => gashaGauge != null);
      Gray.gameObject.SetActive(false);
      memoryDetail.gameObject.SetActive(true);
      gashaGaugeLoading = false;
    }
  }

  //-----------------------------------------------
  // 結果ウィンドウ
  //-----------------------------------------------
  public void startResultWindow()
  {
    // When the first UIRoot fits width, the background is scaled up by 1.2 in x and y.
    if (UIRoot.list.Count > 0&& UIRoot.list[0].fitWidth)
    {
      BGTexture.gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
    }

    skipButton.SetActive(false);
    sceneType = GashaDef.GashaAnimSceneType.RESULT;

    if ( cutin2Obj != null )
    {
      Destroy( cutin2Obj );
    }

    if ( resultObj != null )
    {
      resultObj.SetActive(false);
      Destroy(resultObj);
    }

    if ( autoMixWindow != null )
    {
      BGTexture.gameObject.SetActive(false);
      Destroy(autoMixWindow);  // No use.
    }

    SceneMgr sceneMgr = AppMgr.getSceneBaseManager();
    sceneMgr.ixheaderEdit(false);
    sceneMgr.ixfooterEdit(false);

    // isCharaGetProduction is set in both branches; with no characters the production is
    // destroyed, so checkCharaGetProductionEnd shows the result and starts the reward popup,
    // gauge and scratch on the next frame.
    if (CharaGetProduction.getCharaData.Count > 0)
    {
      charaGetProduction.gameObject.SetActive(true);
      StartCoroutine(charaGetProduction.startProduction());
      isCharaGetProduction = true;
    }
    else
    {
      isCharaGetProduction = true;
      Destroy(charaGetProduction);
    }

    // A single drop shows only the detail panel with its sound and possible reward popup, and
    // returns before the grid is built; viewdCount is not reset here.
    if (dropMemoryList.Count == 1)
    {
      BGTexture.gameObject.SetActive(true);
      memoryDetail.setDetailData( dropMemoryList[ 0 ].data, false, false, true);

      objSound.PlaySE( SurfDef.SE.GASHA_RESULT, true );

      if (pullGashaLot != null)
      {
        if (pullGashaLot.rewardType == GashaData.Lot.RewardType.ITEM ||
            pullGashaLot.rewardType == GashaData.Lot.RewardType.MEMORY)
        {
          // This popup has no close callback; for a single drop, checkCharaGetProductionEnd opens
          // a replacement that carries the gauge and scratch callback.
          createRewardPopup();
        }
      }
      return;
    }

    // Make all memory list.
    viewdCount  = 0;
    bool isExistPresentBoxTex = false;
    foreach (GashaDef.GashaMemoryData memoryData in dropMemoryList) {
      // Get object.
      GameObject memoryStatus = GameObject.Instantiate( Resources.Load<GameObject>( "Prefab/Gasha/MemoryGashaResult_" + (int)memoryData.data.direction ) ) as GameObject;
      // Each memory goes into the frame at the same index, so frameList needs at least as many
      // frames as there are drops. The prefab is chosen by the direction's integer value, for
      // example "MemoryGashaResult_1".
      memoryStatus.transform.parent   = gashaResultList.frameList[ viewdCount ].trans;
      memoryStatus.transform.localScale    = Vector3.one;
      memoryStatus.transform.localPosition = Vector3.zero;
      memoryStatus.transform.localRotation = Quaternion.identity;
      // tapMemory parses the index back from this name, so "ResultMemory3" maps to drop 3.
      memoryStatus.name        = "ResultMemory" + viewdCount;
      gashaResultList.frameList[ viewdCount ].masterId  = memoryData.data.masterMemoryID;
      // Save texture.
      UITexture texture      = memoryStatus.transform.FindChild( "Memory/Memory/Memory" ).GetComponent<UITexture>();

      textureList.Add( texture );

      // Set memory type.
      texture.parent.transform.localScale  = MemoryDef.MEMORY_DIRECTION_SIZE[ (int)dropMemoryList[ viewdCount ].data.direction ];

      ////////
      // gasha result memory loading
      ASSET asset = new ASSET();
      asset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, dropMemoryList[ viewdCount ].data);
      StartCoroutine( Utility.texture2DSetUITexture( texture , asset , true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)dropMemoryList[ viewdCount ].data.direction] ) );

      AdditionEffect additionEffect  = AdditionEffect.createInstance( texture.transform );
      MemoryData   data   = new MemoryData();
      data.rarity     = dropMemoryList[ viewdCount ].data.rarity;
      data.direction    = dropMemoryList[ viewdCount ].data.direction;
      data.additionLV    = dropMemoryList[ viewdCount ].data.additionLV;
      additionEffect.setData( data, AdditionEffect.MemorySizeType.L );
      additionEffect.changeTexSize( texture );

      UIButton btn = memoryStatus.GetComponent<UIButton>();
      // The delegate resolves tapMemory by name, and its first parameter gets the cell object.
      btn.onClick.Add (new EventDelegate (this, "tapMemory"));
      // Reads the first onClick entry, so the prefab's button must have no other onClick delegates
      // ahead of this one.
      EventDelegate.Parameter param = btn.onClick[0].parameters[ 0 ];
      param.obj = memoryStatus;

      // Array obj.
      switch (memoryData.getType) {
        case GashaDef.MemoryGetType.NEW:
          memoryStatus.transform.FindChild("New").gameObject.SetActive(true);
          break;

        case GashaDef.MemoryGetType.PRESENT:
        case GashaDef.MemoryGetType.PRESENT_NEW:
        case GashaDef.MemoryGetType.PRESENT_ALREADY:
          isExistPresentBoxTex = true;
          if (memoryData.getType == GashaDef.MemoryGetType.PRESENT_NEW)
          {
            memoryStatus.transform.FindChild("New").gameObject.SetActive(true);
          }
          break;

        case GashaDef.MemoryGetType.MIX:
         memoryStatus.transform.FindChild("AutoSynthe").gameObject.SetActive(true);
          break;

        default:
          break;
      }
      viewdCount  ++;
    }

    //１０回以上メモリーを引いてメモリーBOXに送られるなら
    toPresentBoxLabel.gameObject.SetActive(isExistPresentBoxTex);

    // The appeal label uses the selected lot and is set only once the tutorial is cleared.
    if (TutorialMgr.Instance.isCleared())
    {
      GashaData gd = GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage];
      GashaData.Lot selectedLot = gd.GetNowLot(GashaMgr.nowSelectLotId);
      gashaResultList.SetAppealLabel(selectedLot.saleType, selectedLot.saleEndFlag, selectedLot.appealImgId);
    }
  }


  //-----------------------------------------------
  // 結果テーブル
  //-----------------------------------------------
  public void finishResultWindow()
  {
    // Shows the result table after a fixed delay.
    StartCoroutine( waitResultTable() );
  }

  //-----------------------------------------------
  // 結果テーブルコルーチン
  //-----------------------------------------------
  private IEnumerator waitResultTable()
  {
    // The table appears only after ANIM_RESULT_MEMORY_WAIT_TIME has passed.
    yield return new WaitForSeconds( GashaDef.ANIM_RESULT_MEMORY_WAIT_TIME );
    resultWindow.transform.FindChild("Window/Table").gameObject.SetActive(true);
  }

  //-----------------------------------------------
  // ウィングの色を変えるコルーチン
  //-----------------------------------------------
  private IEnumerator waitEmissionChange()
  {
    // The wing flag is checked after the wait, because moving on to the next memory in the
    // meantime turns it off.
    yield return new WaitForSeconds( GashaDef.ANIM_CHANGE_EMISSION_WAIT_TIME );

    // A cleared flag only logs and stops, leaving the sprites unchanged.
    if ( gashaEffectData.wingEffect2 == false )
    {
      AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "gashaEffectData.wingEffect2 = " + gashaEffectData.wingEffect2);
      yield break;
    }

    // Repaints the emission and memory effect with the top rarity, for example "gasha_effect_05"
    // when memoryMaxRarity is 5.
    if ( resultObj != null )
    {
      UISprite sprite;

      sprite = resultObj.transform.FindChild("1/EmissionEffect_1/EmissionEffect").gameObject.GetComponent<UISprite>();
      sprite.spriteName = "gasha_effect_" + memoryMaxRarity.ToString("00");

      sprite = resultObj.transform.FindChild("1/MemoryEffect_2/EmissionEffect").gameObject.GetComponent<UISprite>();
      sprite.spriteName = "memory_results_effect_" + memoryMaxRarity.ToString( "00" );
    }
  }

  //-----------------------------------------------
  // 詳細
  //-----------------------------------------------
  public void tapMemoryDetail()
  {
    // Slides the detail out and the result list back in.
    memoryDetailTween.PlayReverse();
    resultWindow.PlayForward();
  }

  //-----------------------------------------------
  // メモリー詳細を見る
  //-----------------------------------------------
  public void tapMemory( GameObject obj )
  {
    // Takes the drop index from the cell name ("ResultMemory3" gives 3); any other name makes
    // int.Parse throw.
    int index = int.Parse( obj.name.Replace( "ResultMemory", string.Empty ) );
    // 全部ガシャで引いたのであれば、持っているデータで上書き
    if (AppMgr.memoryDataList.ContainsKey(dropMemoryList[index].data.userMemoryID))
    {
      // When the user already holds this memory, the owned record is shown instead of the drop's
      // copy.
      int id = dropMemoryList[index].data.userMemoryID;
      memoryDetail.setDetailData(AppMgr.memoryDataList[id], false, false, true);
    }
    else
    {
      memoryDetail.setDetailData( dropMemoryList[ index ].data, false,false, true);
    }
    memoryDetailTween.PlayForward();
    resultWindow.PlayReverse();
  }

  //-----------------------------------------------
  // タップされたボタンで分岐する
  //-----------------------------------------------
  public void tapBtn()
  {
    // Dispatches on the pressed button's object name, so renaming a button in a prefab disconnects
    // it.
    switch (UIButton.current.name) {
        case "NextBtn":  // For Gasha animation.
          // NextBtn only acts during GET_ANIM, that is, after result has run for the current
          // memory.
          if (sceneType.Equals(GashaDef.GashaAnimSceneType.GET_ANIM)) {
            if (autoMixMemoryData != null) {
              sceneType = GashaDef.GashaAnimSceneType.AUTO_MIX;
              if ( resultObj != null ) {
                resultObj.SetActive(false);
                Destroy(resultObj);
              }
              BGTexture.gameObject.SetActive(true);
              // Set automix.
              autoMixWindow = GameObject.Instantiate( Resources.Load<MemoryAutoMixWindow>( "Prefab/MemoryMix/Dynamic/MemoryMixAuto" ) ) as MemoryAutoMixWindow;
              // The auto-mix window is parented under the NGUI root, and its BG button is wired
              // back to tapBtn.
              autoMixWindow.transform.parent    = objNGUIRoot.transform;
              autoMixWindow.transform.localScale    = Vector3.one;
              autoMixWindow.transform.localPosition  = Vector3.zero;

              UIButton autoMixButton = autoMixWindow.transform.FindChild("Window/BG").GetComponent<UIButton>();
              EventDelegate.Add (autoMixButton.onClick, new EventDelegate.Callback( this.tapBtn ) );

              // For a memory the user already holds, the previous status and addition are read
              // first. The stored record is replaced only when the drop's addition is higher, and
              // SetInfo gets the record as it is after that.
              int userMemoryID  = autoMixMemoryData.data.userMemoryID;

              // If already data.
              if (AppMgr.memoryDataList.ContainsKey(userMemoryID)) {
                Character.Status memoryCharaData  = AppMgr.memoryDataList[userMemoryID].memoryStatus;
                int     addExp       = autoMixMemoryData.addExp;
                int     prevMemoryAddition  = AppMgr.memoryDataList[userMemoryID].addition;
                // 増加している場合 - この時、加算値とGP消費表示が分離する事がある
                if (AppMgr.memoryDataList[userMemoryID].addition < autoMixMemoryData.data.addition)
                {
                  // server.phpに合わせて widget.cs UpdateMemoryにてリロード
                  AppMgr.memoryDataList[userMemoryID]  = autoMixMemoryData.data;
                }

                // The window gets the previous status and addition so it can show the change; the
                // header and footer are turned on while it is open.
                autoMixWindow.SetInfo( AppMgr.memoryDataList[userMemoryID], memoryCharaData, addExp, prevMemoryAddition );

                SceneMgr sceneBaseMgr = AppMgr.getSceneBaseManager();
                sceneBaseMgr.ixheaderEdit(true);
                sceneBaseMgr.ixfooterEdit(true);
              }
              // If not had.
              else {
                // Open UI.
                autoMixWindow.openWindow();
                autoMixMemoryData = null;
              }
            }
            else {
              // Without an auto-mix, the next memory plays, or the result window opens once all
              // have been shown.
              if ( dropMemoryList.Count > viewdCount ) {
                startResultAnim();
              }
              else {
                startResultWindow();
              }
            }
          }
          break;

        case "BackBtn":
          backToTop();
          break;

        case "DetailBackBtn":
          // With a single drop, detail-back leaves the scene; otherwise the full-screen texture
          // and its effect children are cleared before going back to the list.
          if (dropMemoryList.Count == 1)
          {
            backToTop();
          }
          else
          {
            // Initialize.
            memoryDetail.memoryFullTexture.fullScreenTexture.mainTexture  = null;

            // Each RaidMemoryEffect under the full-screen texture is destroyed so that the next
            // detail starts with none.
            RaidMemoryEffect[] memoryEffect = memoryDetail.memoryFullTexture.fullScreenTexture.GetComponentsInChildren<RaidMemoryEffect>();
            if ( memoryEffect != null ) {
              foreach ( RaidMemoryEffect effect in memoryEffect ) {
                Destroy( effect.gameObject );
              }
            }

            memoryDetailTween.PlayReverse();
            resultWindow.PlayForward();
          }

          break;
      case "GashaCancelBtn":
        //GASHABACK
        if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
        {
          if (memoryDetail.getMemoryStatus().getChart() != null)
          {
            memoryDetail.getMemoryStatus().getChart().progressStart();
          }
          if (memoryDetail.getMemoryStatus().getChartSecond() != null)
          {
            memoryDetail.getMemoryStatus().getChartSecond().progressStart();
          }
        }

        // Cancelling the confirm window restarts the charts stopped when it opened.
        gashaConfWindow.Hide();
        break;

      case "RetryBtn":
        //てもちメモリーがストレージ上限以上なら
        if (AppMgr.memoryDataList.Count >= AppMgr.userData.memoryBoxValue)
        {
          // Blocks a retry when the memory box is full, for example 300 held with room for 300,
          // and shows the overflow window instead.
          tooManyMemory();
          return;
        }
        // DetailHide insert "if == null"
        if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
        {
          if (memoryDetail.getMemoryStatus().getChart() != null)
          {
            memoryDetail.getMemoryStatus().getChart().progressStop();
          }
          if (memoryDetail.getMemoryStatus().getChartSecond() != null)
          {
            memoryDetail.getMemoryStatus().getChartSecond().progressStop();
          }
        }
        // Sets the gasha type and pull count from the current page's selected lot, then opens the
        // confirm window for that lot and event.
        GashaMgr.nowSelectGashaType = GashaDef.To_GashaType(GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].GetNowLot(GashaMgr.nowSelectLotId).itemID);
        AppMgr.gashaType = GashaMgr.nowSelectGashaType;
        GashaMgr.nowSelectGashaCount = GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].GetNowLot(GashaMgr.nowSelectLotId).pullCount;
        gashaConfWindow.setConfWindow(GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].GetNowLot(GashaMgr.nowSelectLotId),
                                      GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].eventId);
        gashaConfWindow.Show();
        break;

      case "GoGashaBtn":
        // DetailHide insert "if == null"
        if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
        {
          if (memoryDetail.getMemoryStatus().getChart() != null)
          {
            memoryDetail.getMemoryStatus().getChart().progressStop();
          }

          if (memoryDetail.getMemoryStatus().getChartSecond() != null)
          {
            memoryDetail.getMemoryStatus().getChartSecond().progressStop();
          }
        }

        // Without goGashaOk, the user is sent away instead of pulling. ADVANCED and story-event
        // events with an item id other than 1 go to training, recording the event id; everything
        // else goes to payment.
        if (!gashaConfWindow.goGashaOk)
        {
          int eventId = GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].eventId;
          int itemId = GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].GetNowLot(GashaMgr.nowSelectLotId).itemID;
          // The event id must be non-zero and present in eventTrainingDataList before its type is
          // read.
          if (eventId != 0 &&
              AppMgr.eventTrainingDataList.ContainsKey(eventId) &&
              itemId != 1)
          {
            int eventType = (int)AppMgr.eventTrainingDataList[eventId].eventType;
            switch (eventType)
            {
              case (int)EventTrainingDef.EventType.ADVANCED:
              case (int)EventTrainingDef.EventType.EVENT_STORY_EVENT:
                BannerList.eventSceneChangeID = eventId;
                changeScene(SurfDef.Scene.SCENE_TRAINING);
                break;
              default:
                changeScene(SurfDef.Scene.SCENE_PAYMENT);
                break;
            }
          }
          else
          {
            changeScene(SurfDef.Scene.SCENE_PAYMENT);
          }
          GashaAnimData.gashaPage = -1;
        }
        else
        {
          // Posts the gasha id, lot id and current price, and reloads this scene in
          // webCallBackStoneUpdate when the response arrives.
          WWWForm form = new WWWForm();
          form.AddField( "gasha_id" , GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].gashaId );
          form.AddField( "gasha_lot_id" , GashaMgr.nowSelectLotId );
          form.AddField( "check_price", GashaMgr.m_SelectedTab.m_OpenGashaList[GashaMgr.m_SelectedTab.m_NowGashaPage].GetNowLot(GashaMgr.nowSelectLotId).GetNowPrice() );
          openCircleLoading(0.502f);
          webClient.callWebApi( AppMgr.GetWebServerApiAddr() + "gasha/gasha" , webCallBackStoneUpdate , form );
        }
        break;
      case "GoShopCancelBtn":
        tooManyMemoryWindowTween.PlayReverse();
        // DetailHide insert "if == null"
        if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
        {
          if (memoryDetail.getMemoryStatus().getChart() != null)
          {
            memoryDetail.getMemoryStatus().getChart().progressStart();
          }

          if (memoryDetail.getMemoryStatus().getChartSecond() != null)
          {
            memoryDetail.getMemoryStatus().getChartSecond().progressStart();
          }
        }
        break;

      case "GoShopBtn":
        changeScene(SurfDef.Scene.SCENE_SHOP);
        GashaAnimData.gashaPage = -1; 
        break;
      case "GashaSkip":
        // Skipping still applies every auto-mix drop to memoryDataList, with the same rule that
        // only a higher addition replaces the stored record; autoMixMemoryData ends as the last
        // MIX drop.
        foreach (GashaDef.GashaMemoryData memoryData in dropMemoryList) {
          // Serch memory auto mix data.
          if (memoryData.getType == GashaDef.MemoryGetType.MIX) {
            autoMixMemoryData  = memoryData;

            int userMemoryID  = autoMixMemoryData.data.userMemoryID;
            // If already data and swap memory.
            if (AppMgr.memoryDataList.ContainsKey(userMemoryID)) {
              // 増加している場合 - この時、加算値とGP消費表示が分離する事がある
              if (AppMgr.memoryDataList[userMemoryID].addition < autoMixMemoryData.data.addition)
              {
                // server.phpに合わせて widget.cs UpdateMemoryにてリロード
                AppMgr.memoryDataList[userMemoryID]  = autoMixMemoryData.data;
              }
            }
          }
        }

        // Do skip.
        if ( autoMixWindow != null ) {
          autoMixWindow.gameObject.SetActive( false );
        }
        SceneMgr sceneMgr = AppMgr.getSceneBaseManager();
        sceneMgr.ixheaderEdit(false);
        sceneMgr.ixfooterEdit(false);

        // Cut-in objects are removed before the result window, which also removes any result
        // object. viewdCount is reset afterwards because startResultWindow leaves it at the drop
        // count.
        DestroyProdction();
        startResultWindow();
        viewdCount  = 0;
        BGTexture.gameObject.SetActive( true );
        break;
    }
  }

  //-----------------------------------------------
  // メモリーボックスオーバーウィンドウ
  //-----------------------------------------------
  private void tooManyMemory()
  {
    // DetailHide insert "if == null"
    if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
    {
      if (memoryDetail.getMemoryStatus().getChart() != null)
      {
        memoryDetail.getMemoryStatus().getChart().progressStop();
      }

      if (memoryDetail.getMemoryStatus().getChartSecond() != null)
      {
        memoryDetail.getMemoryStatus().getChartSecond().progressStop();
      }
    }

    // Shows the overflow window with the held count and box size filled into the format.
    tooManyMemoryWindowTween.PlayForward();
    tooManyMemoryMemoryLabel.text = string.Format(GashaDef.GASHA_MEMORY_NUM_FORMAT, AppMgr.memoryDataList.Count, AppMgr.userData.memoryBoxValue);
  }

  //-----------------------------------------------
  // ガシャ時とガシャ失敗時にデータ更新
  //-----------------------------------------------
  private void webCallBackStoneUpdate( string Text )
  {
    // Reloading the same scene replays the animation with the data just parsed.
    GashaMgr.ParseWebCallBackStoneUpdate( Text );
    //この行は根本的にシーンチェンジ時にデータを破棄していることによるエラーの回避

    changeScene( SurfDef.Scene.SCENE_GASHA_ANIMATION );
  }

  //-----------------------------------------------
  // バックで戻るか、それともガシャトップへ行くか
  //-----------------------------------------------
  private void backToTop()
  {
    // DetailHide insert "if == null"
    if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
    {
      if (memoryDetail.getMemoryStatus().getChart() != null)
      {
        memoryDetail.getMemoryStatus().getChart().progressStop();
      }

      if (memoryDetail.getMemoryStatus().getChartSecond() != null)
      {
        memoryDetail.getMemoryStatus().getChartSecond().progressStop();
      }
    }

    // After the tutorial, back only leaves once sceneType is RESULT and does nothing earlier.
    // During the tutorial, it continues the tutorial flow.
    if (TutorialMgr.Instance.isCleared())
    {
      if (sceneType == GashaDef.GashaAnimSceneType.RESULT)
      {
        // ガシャ
        changeScene(SurfDef.Scene.SCENE_GASHA);
      }
    }
    else
    {
      // The tutorial coroutine runs on TutorialMgr.Instance rather than on this scene manager.
      openCircleLoading(0.502f);
      TutorialMgr.Instance.StartCoroutine(HomeTutorial.Play(this, HomeTutorial.TYPE.PRE_MEMORYLIST));
    }
  }

  public void memoryChartView()
  {
    // Restarts both detail charts when they exist; it is called after scratches and when the
    // reward popup closes.
    if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
    {
      if (memoryDetail.getMemoryStatus().getChart() != null)
      {
        memoryDetail.getMemoryStatus().getChart().progressStart();
      }
      if (memoryDetail.getMemoryStatus().getChartSecond() != null)
      {
        memoryDetail.getMemoryStatus().getChartSecond().progressStart();
      }
    }
  }

  private void caluculationSkipRarityColor()
  {
    // Rebuilds the colour after a skip: 3 for ticket and money gashas, 1 for all others; lowRarity
    // is not used.
    switch (AppMgr.gashaType)
    {
      case GashaDef.GashaType.TICKET:
      case GashaDef.GashaType.MONEY:
        gashaEffectColor = 3;
        break;
      default:
        gashaEffectColor = 1;
        break;
    }

    // Applies the SECOND to FOUR steps by stepping the enum, leaving out FIRST. Example: a ticket
    // gasha with SECOND and FOUR set ends at 5.
    for (GashaDef.ProductionUpID i = GashaDef.ProductionUpID.SECOND; i <= GashaDef.ProductionUpID.FOUR; i++)
    {
      if(checkRarityUp(i))
      {
        UpRarityColor();
      }
    }
  }

    /// <summary>
    /// Empty override, so this scene does nothing on the back key.
    /// </summary>
    public override void tapBackKeyMgr()
  {
  }


  //------------------------------------
  //演出破棄
  //------------------------------------
  private void DestroyProdction()
  {
    // Destroys each stage object still present; fields whose objects are already destroyed compare
    // equal to null and are skipped.
    checkObjectNull(ref startObj);
    checkObjectNull(ref transitionObj);
    checkObjectNull(ref cutin1Obj);
    checkObjectNull(ref cutin2Obj);
    checkObjectNull(ref hinataJumpObj);
  }

  //------------------------------------
  //GameObject Null Check
  //------------------------------------
  private void checkObjectNull(ref GameObject _object)
  {
    // The ref field is not set to null; Unity's comparison reports it as null once Destroy takes
    // effect.
    if ( _object != null )
    {
      Destroy( _object );
    }
  }

  public void createRewardPopup(EventDelegate.Callback close_callback = null)
  {
    // Only one reward popup is kept; a popup already open is destroyed first.
    if(rewardPopup != null)
    {
      Destroy(rewardPopup.gameObject);
    }
    // pullGashaLot must not be null here; both callers check it before calling.
    rewardPopup = PopUpExplanatory.createPopUpExplanatory(objNGUIRoot.transform, 14);
    string itemName = string.Empty;
    switch (pullGashaLot.rewardType)
    {
      case GashaData.Lot.RewardType.ITEM:
        // Item rewards show name and count with an icon named by a three-digit icon id, for
        // example "item_007".
        itemName = pullGashaLot.rewardItemName + " × " + pullGashaLot.rewardNum;
        rewardPopup.setDataIcon("おまけ報酬獲得", itemName, "item_" + (AppMgr.getItemIconId(pullGashaLot.rewardItemId)).ToString("000"));
        break;
      case GashaData.Lot.RewardType.MEMORY:
        itemName = pullGashaLot.rewardMemoryName + " × " + pullGashaLot.rewardNum;
        rewardPopup.setMemoryIcon
          ("おまけ報酬獲得", 
           itemName, 
           pullGashaLot.rewardItemId, 
           pullGashaLot.rewardMemoryRarity, 
           pullGashaLot.rewardMemoryDirection);
        break;
      default:
        break;
    }
    // The closing text is placed at the lot's popup position whatever the reward type.
    rewardPopup.setTextOnly("プレゼントBOXに送られました", GashaData.Lot.REWARD_POPUP_POS);

    // DetailHide insert "if == null"
    if (memoryDetail != null && memoryDetail.getMemoryStatus() != null)
    {
      if (memoryDetail.getMemoryStatus().getChart() != null)
      {
        memoryDetail.getMemoryStatus().getChart().progressStop();
      }
      if (memoryDetail.getMemoryStatus().getChartSecond() != null)
      {
        memoryDetail.getMemoryStatus().getChartSecond().progressStop();
      }
    }

    // Registers two close handlers: closeRewardPopUp by name, then the optional callback the
    // caller passed.
    rewardPopup.setCloseBtn(this, "closeRewardPopUp");
    rewardPopup.setCloseBtn(close_callback);
  }
  private void closeRewardPopUp()
  {
    // Closes the popup and restarts the charts that createRewardPopup stopped.
    if (rewardPopup != null)
    {
      rewardPopup.closeWindow();
    }
    memoryChartView();
  }
}
