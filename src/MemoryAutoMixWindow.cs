/*
 * Plays a memory merge result window and closes it on tap. SetInfo is the entry point: it stores
 * the status before the merge and the gained experience, and fills the plus labels. It then starts
 * coroutineInit, which loads the textures and background before making the window visible, and
 * hooks the end of the status tween to OnEndTweenFinished. From then on, changeValueLoop switches
 * the status view between increases and totals every 2 seconds. OnTap is accepted once after that,
 * may play a MemoryLevelUp first, and then starts the closing scale tween; Update also destroys
 * the window when deleteDelayTimer runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static SurfDef;
using static Character;

/// <summary>
/// メモリ合成演出用ウインドウクラス
/// </summary>
public partial class MemoryAutoMixWindow : EventWindow
{   
    /// <summary> 演出が始まる前のステータス </summary>
    private Character.Status        prevStatus;
    /// <summary> メモリデータ </summary>
    private MemoryData              memoryData;
    /// <summary> 表示上限となる付加値 </summary>
    private const int               DISPLAY_LIMIT_ADD = 9999;
    /// <summary> 合成結果となるメモリーの画像 </summary>
    public List<UITexture>          firstMemoryVerticleTexs;
    /// <summary> 縦画像の親ゲームオブジェクト </summary>
    public List<GameObject>         firstMemoryVerticleTexsParent;
    /// <summary> 合成結果メモリーのレベル</summary>
    public UILabel                  nextPlusLabel;
    /// <summary> 合成前メモリーのレベル </summary>
    public UILabel                  prevPlusLabel;
    /// <summary> 獲得できる経験値</summary>
    public UILabel                  expLabel;
    /// <summary> 縦の合体アニメのオブジェクト </summary>
    public GameObject               V;
    /// <summary>  横の合体アニメのオブジェクト </summary>
    public GameObject               H;
    /// <summary> 縦の合体アニメのトゥイン </summary>
    public UITweener                mergeTween;
    /// <summary> 横の合体アニメのトゥイン </summary>
    public UITweener                mergeTweenHorizon;
    /// <summary> 自動合成演出の最後のトゥイン </summary>
    public TweenPosition            autoMixEndTween;
    /// <summary> 付加値レベルアップ表示のオブジェクト </summary>
    public GameObject               additionLVUPObj;
    /// <summary> 画像差し替え演出のオブジェクト </summary>
    public GameObject               imageChangeObj;
    /// <summary> 画像差し替え演出の回転用オブジェクト </summary>
    public Transform                imageChangeRotObj;
    /// <summary> 付加値演出用エフェクト </summary>
    private AdditionEffect          additionEffect;
    /// <summary> ステータス表示 </summary>
    private MemoryStatus            memoryStatus;
    /// <summary> windowのオブジェクト </summary>
    private GameObject              windowObj;
    /// <summary> 最初に発生したトゥインオブジェが管理しているオブジェクト </summary>
    private GameObject              firstTweenObj;
    /// <summary> 最後に発生したトゥインオブジェが管理しているオブジェクト </summary>
    private GameObject              endTweenObj;
    /// <summary> 演出後のスケールアニメーション </summary>
    private TweenScale              tweenScale;
    /// <summary> 最初のライト 1 </summary>
    private UISprite                firstLight1;
    /// <summary> 最初のライト 2 </summary>
    private UISprite                firstLight2;
    /// <summary> 最後のライト 1 </summary>
    private UISprite                endLight1;
    /// <summary> 最後のライト 2 </summary>
    private UISprite                endLight2;
    /// <summary> 縦向き時の回転角(Z) </summary>
    private const float             VERTICLE_ROT_Z = -4.0f;
    /// <summary> Effectが終わったか </summary>
    private bool                    isEffectEnd = false;
    /// <summary> 画面をタップしたか </summary>
    private bool                    isTap = false;
    /// <summary> ポジション管理の配列 </summary>
    private List<TweenPosition>     posTweens = new List<TweenPosition>();
    /// <summary> 加算値表示を切り替えるための変数 </summary>
    private bool                    pulsView = false;
    /// <summary> Windowが消える遅延時間 </summary>
    private float deleteDelayTimer = 0;
    /// <summary> 増えた経験値の量 </summary>
    private int getExp = 0;

    /// <summary>
    /// Background handed to the MemoryLevelUp production; loadBgTexture loads it once and then
    /// reuses it.
    /// </summary>
    private Texture2D LvUpBGTexture = null;

    /// <summary>
    /// Level-up production from OnTap; a repeated tap destroys the old one before creating a new
    /// one.
    /// </summary>
    private MemoryLevelUp lvUpProd = null;

    /// <summary> 初期化 </summary>
    protected override void Awake()
    {
        // Removes activeOff from the scale tween's finish callbacks, so that the closing tween
        // leads to OnLastTweenFinished, which OnTap adds. The status panel is created and placed
        // at DETAIL_POS, and the window stays hidden until coroutineInit has loaded its assets.
        base.Awake();
        // tweenScaleを保持(StartTapフラグ用)
        tweenScale = this .transform.GetComponent<TweenScale>();
        
        // tweenScaleからコールバックを外す
        EventDelegate.Remove(tweenScale.onFinished, new EventDelegate.Callback(activeOff));
        
        windowObj = gameObject.transform.FindChild("Window").gameObject;
        firstTweenObj = null;
        endTweenObj = null;
        endLight1 = null;
        endLight2 = null;
        
        // ステータスの初期化、トゥインを保持 
        memoryStatus = MemoryStatus.createMemoryStatus(transform);
        memoryStatus.setTweenPos(MemoryDef.DETAIL_POS);
        
        // 非表示にして、合体演出スタート
        windowObj.SetActive(false);
    }
    /// <summary> 更新 </summary>
    private void Update()
    {
        // 0 means idle. Once OnTap sets a time, it counts down each frame and destroys the window
        // when it crosses 0. For example, a tween duration of 0.3 and delay of 0.2 close it after
        // 0.5 seconds.
        if( deleteDelayTimer <= 0)
        {
            return;
        }

        deleteDelayTimer -= Time.deltaTime;
        if( deleteDelayTimer <= 0 )
        {
            OnLastTweenFinished();
        }
    }

    /// <summary>
    /// アセット読み込み
    /// </summary>
    /// <param name="_memoryData">_memoryData.</param>
    /// <param name="beforeAddtion">進化直前の付加値.</param>
    private IEnumerator LoadAsset(MemoryData _memoryData,int beforeAddtion)
    {
        // Texture反映
        memoryData = _memoryData;
        ASSET data = new ASSET();
        // beforeAddtion is passed so that the textures show the memory as it looked before the
        // merge.
        data = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, memoryData,beforeAddtion);
        int count = 0;
        foreach (UITexture texture in firstMemoryVerticleTexs)
        {
            // The fourth texture of a maximum-rarity memory with addition of at least 1 loads with
            // addition 0 instead; the others use the asset above.
            if( count == 3 && _memoryData.rarity >= SurfDef.RARITY_MAX && _memoryData.addition >= 1)
            {// ★6で付加1Lv以上は、付加値演出しない
                ASSET data2 = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, memoryData,0);
                StartCoroutine(Utility.texture2DSetUITexture(texture, data2, true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction]));
            }
            else
            {
                StartCoroutine(Utility.texture2DSetUITexture(texture, data, true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction]));
            }
            count ++;
        }
        
        foreach( GameObject obj in firstMemoryVerticleTexsParent )
        {
            // Each parent gets the scale set for the memory's direction.
            obj.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[(int)memoryData.direction];
        }
        
        // 付加値演出
        if( memoryData.additionLV > 0 )
        {
            // When the merge tween for this direction finishes, the visible textures are prepared.
            // Those whose name contains "Same" are hidden, and at maximum rarity no effect is
            // added. All others get their own AdditionEffect, while the additionEffect field keeps
            // only the last one.
            UITweener longTween = null;
            if( memoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL ){ longTween = Utility.getLongTimeTween(mergeTweenHorizon.transform); }
            else{  longTween = Utility.getLongTimeTween(mergeTween.transform); }
                
            EventDelegate.Add(longTween.onFinished, delegate()
            {
                foreach( UITexture firstMemoryVerticlTex in firstMemoryVerticleTexs )
                {
                    if( !firstMemoryVerticlTex.gameObject.activeSelf ){ continue; }
                    if( firstMemoryVerticlTex.name.IndexOf("Same") != -1 )
                    { // 同系統の時は見えなくする
                        firstMemoryVerticlTex.gameObject.SetActive(false);
                        continue;
                    }
                    if( memoryData.rarity >= SurfDef.RARITY_MAX )
                    { // ★6の時は付加値演出しない
                        continue;
                    }
                    
                    // 付加値演出見た目下準備
                    additionEffect = AdditionEffect.createInstance(firstMemoryVerticlTex.transform);
                    additionEffect.setData(memoryData, AdditionEffect.MemorySizeType.L,false);
                    additionEffect.changeTexSize(firstMemoryVerticlTex);
                }
            });
        }
        // The texture loads are started, not awaited, so coroutineInit moves on before they
        // finish.
        yield return 0;
    }

    /// <summary>
    /// 演出する前の準備
    /// </summary>
    /// <param name="memoryData">メモリデータ</param>
    /// <param name="_prevStatus">メモリ合体前のステータス</param>
    /// <param name="_getExp">獲得経験値 </param>
    /// <param name="beforeAddtion">進化直前の付加値.</param>
    public void SetInfo(MemoryData memoryData,Character.Status _prevStatus
        , int _getExp,int beforeAddtion)
    {
        prevStatus = _prevStatus;
        getExp = _getExp;
        expLabel.text = getExp.ToString();
        // Values above DISPLAY_LIMIT_ADD are shown as the limit, so an addition of 12000 displays
        // as 9999.
        prevPlusLabel.text = (beforeAddtion > DISPLAY_LIMIT_ADD ? DISPLAY_LIMIT_ADD : beforeAddtion).ToString();
        nextPlusLabel.text     = ( memoryData.addition > DISPLAY_LIMIT_ADD ? DISPLAY_LIMIT_ADD : memoryData.addition ).ToString();

        // ステータスの位置設定
        TweenPosition tween = memoryStatus.GetComponent<TweenPosition>();
        // OnEndTweenFinished ignores repeat calls through isEffectEnd, so the exp loop starts
        // once.
        EventDelegate.Add(tween.onFinished, delegate()
        {
            OnEndTweenFinished();
        });
        // 現在の位置を保持
        tween.ResetToBeginning();
        // 指定位置までTweenPosition発生(実は、なくてもいい。Awake時に移動済みなので)
        tween.PlayForward();

        StartCoroutine(coroutineInit(memoryData, beforeAddtion));
        memoryStatus.setData(memoryData, true);

        if (memoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL)
        {
            // H is activated for horizontal memories and V for all others. Only the vertical case
            // tilts the image-change object by VERTICLE_ROT_Z degrees around Z.
            H.gameObject.SetActive(true);
        }
        else
        {
            V.gameObject.SetActive(true);
            imageChangeRotObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, VERTICLE_ROT_Z));
        }
        additionLVUPObj.SetActive(false);
        // Compares the new addition level with the level that AppMgr gives for beforeAddtion. Only
        // when they differ does the level-up object appear at the end of autoMixEndTween. The
        // image swap also needs maximum rarity and an addition exactly equal to
        // RARITY6_NEED_ADDITION.
        if( memoryData.additionLV != AppMgr.getMemoryAdditionData(memoryData.rarity,beforeAddtion).additionLV)
        {
            EventDelegate.Add(autoMixEndTween.onFinished, delegate()
            {
                additionLVUPObj.SetActive(true);
                if (memoryData.rarity >= SurfDef.RARITY_MAX && memoryData.addition == MemoryDef.RARITY6_NEED_ADDITION)
                {
                    imageChangeObj.SetActive(true);
                    StartCoroutine(changeMemoryImage());
                }
            });
        }
        
    }

    // 画像を差し替える
    // （リストの中身一つ一つにまたロードをかけたくない・・・１回で全部やりたいので、処理をベタ打ち）
    public IEnumerator changeMemoryImage()
    {
        // Waits 0.4 seconds, then reloads every texture with -1 as the addition argument instead
        // of beforeAddtion. After another 1.5 seconds, a MemoryLEffectAttacher is added to each
        // texture.
        yield return new WaitForSeconds(0.4f);
        ASSET data = new ASSET();
        data = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, memoryData,-1);
        foreach (UITexture texture in firstMemoryVerticleTexs)
        {
            texture.mainTexture = null;
            StartCoroutine(Utility.texture2DSetUITexture(texture, data, true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction]));
        }
        yield return new WaitForSeconds(1.5f);
        foreach (UITexture texture in firstMemoryVerticleTexs)
        {
            texture.gameObject.AddComponent<MemoryLEffectAttacher>();
        }
    }
    
    public IEnumerator coroutineInit(MemoryData memoryData, int beforeAddtion)
    {
        // The window becomes active only after LoadAsset and the background load have finished.
        yield return StartCoroutine(LoadAsset(memoryData,beforeAddtion));
        yield return StartCoroutine(loadBgTexture());
        windowObj.SetActive(true);

        yield return 0;
    }

    /// <summary>
    /// 背景Textureを読み込む
    /// </summary>
    private IEnumerator loadBgTexture()
    {
        //既に読み済みだったら読まない
        if (LvUpBGTexture != null) yield break;

        // The background ID is formatted with two digits ("09") for the BG bundle. The download
        // callback stores the texture for later OnTap calls.
        int bgID = 9;
        ASSET assetData = new ASSET();
        assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, bgID.ToString("00"));
        yield return AssetLoader.Instance.DownloadCoroutine<Texture2D>(assetData.bundleName, assetData.name, delegate(Texture2D temp)
        {
            LvUpBGTexture = temp;
        });
    }

    /// <summary> 最後のトゥインが終了した際のコールバック関数 </summary>
    public void OnLastTweenFinished()
    {
        // Both the tween callback and the Update timer call this, whichever comes first.
        Destroy(gameObject);
    }
    /// <summary>
    /// 最初のトゥイン終了時のコールバック 
    /// </summary>
    public void OnFirstTweenFinished()
    {
    }
    
    /// <summary>
    /// エフェクトアニメが終わってからタップ受付開始するようフラグ変更
    /// </summary>
    public void OnEndTweenFinished()
    {
        // Acts only on the first call. From here on OnTap accepts a tap, and the status begins
        // switching between views.
        if( isEffectEnd ){ return; }
        isEffectEnd = true;
        //エフェクトが終わってから子供もプルプルさせる
        StartCoroutine(changeValueLoop());
        
    }
    /// <summary>
    /// タップを受け付けて、終わってから、もう一回サイズグワン
    /// </summary>
    public void OnTap(EventDelegate.Callback onFinish = null)
    {
        // エフェクトが終ってないと押せないように制御する。
        if( isEffectEnd && !isTap )
        {
            // 音止める
            if( AppMgr.getSceneBaseManager() != null )
            {
                // Sound effects are stopped only when a scene manager exists.
                AppMgr.getSceneBaseManager().objSound.StopSEAll();
            }
            //LvupしたらLvUp演出を入れる

            if (prevStatus.lv < memoryData.memoryStatus.lv)
            {
                // The production is made only when the level rose. Its completion callback sets
                // isTap, so taps made while it plays destroy it and create a new one.
                if (lvUpProd != null)
                {
                    Destroy(lvUpProd.gameObject);
                }

                lvUpProd = MemoryLevelUp.Create(transform.parent, prevStatus.lv, memoryData, (memoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL), firstMemoryVerticleTexs[0], memoryStatus, null, delegate()
                {
                    isTap = true;
                    if ( tweenScale != null )
                    {
                        tweenScale.PlayForward();
                        EventDelegate.Add(tweenScale.onFinished, OnLastTweenFinished);
                        // The timer is a backup for the onFinished callback. Both lead to
                        // OnLastTweenFinished.
                        deleteDelayTimer = tweenScale.duration + tweenScale.delay;
                    }
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                });
                lvUpProd.setBGTexture(LvUpBGTexture);
            }
            else
            {

                // Without a level-up, the tap is taken at once: onFinish runs first, then the
                // closing tween starts.
                isTap = true;
                if (onFinish != null)
                {
                    onFinish();
                }
                tweenScale.PlayForward();
                EventDelegate.Add(tweenScale.onFinished, OnLastTweenFinished);
                deleteDelayTimer = tweenScale.duration + tweenScale.delay;
            }
            
         

        }
        else
        {
            // Before the effect ends, or after the tap was taken, onFinish still runs, so callers
            // always get their callback.
            if( onFinish != null )
            {
                onFinish();
            }
        }
    }

    public void scaleCallBack()
    {
        // Activates and plays every stored position tween, then enables the collider of the base
        // window.
        foreach (TweenPosition posTween in posTweens)
        {
            posTween.gameObject.SetActive(true);
            posTween.PlayForward();
        }
        collide.enabled = true;
    }

    /// <summary>
    /// 経験値　現在値 →　増加値に変化させていくコルーチンを呼び出すだけ
    /// </summary>
    /// <returns></returns>
    private IEnumerator changeValueLoop()
    {
        AppMgr.DebugLog(DebugLogType.INFO, " changeValueLoop IN");
        // Alternates the view every 2 seconds until the object is destroyed, which stops its
        // coroutines.
        while (true)
        {
            yield return new WaitForSeconds(2);
            changeValue();
        }
    }

    /// <summary>
    /// 経験値　現在値 →　増加値に変化アニメを入れる間隔を
    /// タイマーで管理　pulsView も用意
    /// </summary>
    private void changeValue()
    {
        // The first call shows increases: each stat is the new value minus the one before the
        // merge, so a level going from 3 to 5 shows +2. exp shows the gained amount. The next call
        // returns to plain totals.
        if (pulsView == false)
        {
            pulsView = true;
            Character.Status addStatus = new Character.Status();
            addStatus.lv = memoryData.memoryStatus.lv - prevStatus.lv;
            addStatus.power = memoryData.memoryStatus.power - prevStatus.power;
            addStatus.brain = memoryData.memoryStatus.brain - prevStatus.brain;
            addStatus.speed = memoryData.memoryStatus.speed - prevStatus.speed;
            addStatus.staminaMax = memoryData.memoryStatus.staminaMax - prevStatus.staminaMax;
            addStatus.technique = memoryData.memoryStatus.technique - prevStatus.technique;
            addStatus.jump = memoryData.memoryStatus.jump - prevStatus.jump;
            addStatus.exp = getExp;
            memoryStatus.setLabelColor(MemoryMixDef.MIX_RESULT_PLUS_NUMBER_COLOR);
            memoryStatus.setDataAddStatus(addStatus);
            
            if ( memoryStatus.changeButton != null)
            {
                //文字の色と符号"+"の表示
                memoryStatus.changeButton.SetColor(MemoryMixDef.MIX_RESULT_PLUS_NUMBER_COLOR);
                memoryStatus.changeButton.prefix = "+";
                memoryStatus.changeButton.TapChangeButton(true);
            }
        }
        else
        {
            pulsView = false;
            memoryStatus.setLabelColor(MemoryMixDef.MIX_RESULT_NUMBER_COLOR);
            // Resets the labels to the normal colour and shows the memory's full status without
            // the prefix.
            memoryStatus.setData(memoryData, false);

            if ( memoryStatus.changeButton != null)
            {
                //文字の色と符号"+"を"非表示"に
                memoryStatus.changeButton.SetColor(MemoryMixDef.MIX_RESULT_NUMBER_COLOR);
                memoryStatus.changeButton.prefix = string.Empty;
                memoryStatus.changeButton.TapChangeButton(true);
            }            
        }
    }
}
