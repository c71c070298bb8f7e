/*
 * Plays the result screen shown after memories or items are merged into one memory. Awake caches
 * the window parts and makes a MemoryStatus panel; SetInfo then fills the source slots, starts the
 * status panel's slide and runs coroutineInit, which loads the textures in order before showing
 * the window. Once the slide ends, OnEndTweenFinished starts a loop on the scene manager that
 * switches the panel every two seconds between the totals and the gains since previousStatus.
 * After that, OnTap closes the window, destroys it and opens a MemoryLevelUp screen if the level
 * went up, passing on the status panel and chart.
 */
using UnityEngine;

using System.Collections.Generic;

public class MemoryMixProduction : EventWindow {

    /// <summary>
    /// Every label here gets the same gained-experience number in SetInfo.
    /// </summary>
    public List<UILabel> ExpLabels;
    /// <summary>
    /// Turned about z in SetInfo, and only for horizontal memories.
    /// </summary>
    public List<UISprite> VHRotateSprites;

    /// <summary>
    /// One list per source position: Mat1 shows source 0 and Mat5 shows source 4. Each entry pairs
    /// by index with the ABSprite in the matching MatSprite list, which Awake builds.
    /// </summary>
    public List<UITexture> Mat1;//合成元メモリー用テクスチャー
    public List<UITexture> Mat2;//合成元メモリー用テクスチャー
    public List<UITexture> Mat3;//合成元メモリー用テクスチャー
    public List<UITexture> Mat4;//合成元メモリー用テクスチャー
    public List<UITexture> Mat5;//合成元メモリー用テクスチャー

    /// <summary>
    /// Only its game object is used here; OnTap hands it to MemoryLevelUp.
    /// </summary>
    public RadarChart m_Chart;
    //先頭条件變数
    Character.Status previousStatus;
    MemoryData memoryData;
    GameObject windowObj;
    GameObject firstTweenObj;
    /// <summary>
    /// Holds the children named "1" to "5" under Window/Tweens. SetInfo turns on only element i
    /// where i + 1 equals the number of sources, so a count of 0 or above 5 shows none of them.
    /// </summary>
    GameObject[] firstEffectArray;
    /// <summary>
    /// Element 0 is also handed to MemoryLevelUp in OnTap, so this list needs at least one entry
    /// when the level can rise.
    /// </summary>
    public List<UITexture> firstMemoryVerticleTexs;
    public List<GameObject> firstMemoryVerticleTexsParent;

    MemoryStatus memoryStatus;
    TweenScale tweenScale;
    int sourceMemoryNum = 0;

    /// <summary>
    /// Set once the status slide has finished. OnEndTweenFinished reads it to start the switch loop
    /// only once, and OnTap reads it to refuse taps that come earlier.
    /// </summary>
    bool isEffectEnd = false;
    bool isTap = false;
    /// <summary>
    /// Which view changeValue showed last: true means the "+" differences are on screen, false
    /// means the totals.
    /// </summary>
    bool pulsView = false;

    /// <summary>
    /// Filled in Awake from the same objects as Mat1 to Mat5, so the same index refers to one slot
    /// in both lists.
    /// </summary>
    List<ABSprite> MatSprite1 = new List<ABSprite>();//合成元メモリー用スプライト
    List<ABSprite> MatSprite2 = new List<ABSprite>();//合成元メモリー用スプライト
    List<ABSprite> MatSprite3 = new List<ABSprite>();//合成元メモリー用スプライト
    List<ABSprite> MatSprite4 = new List<ABSprite>();//合成元メモリー用スプライト
    List<ABSprite> MatSprite5 = new List<ABSprite>();//合成元メモリー用スプライト

    List<TweenPosition> posTweens = new List<TweenPosition> ();
    /// <summary>
    /// The experience gained from the merge, shown in ExpLabels and as the "+" exp in changeValue.
    /// </summary>
    int getExp;

    UITexture prodBgTexture;
    /// <summary>
    /// Cached level-up background; loadLvBgTexture skips the download when it is already set.
    /// </summary>
    Texture2D LvUpBGTexture;

    protected override void Awake () {
        base.Awake ();

        // Parts are found by fixed child paths, so renaming Window, Window/Tweens, Window/BG or
        // the children "1" to "5" breaks this method.
        sourceMemoryNum = 0;
        tweenScale = transform.GetComponent<TweenScale> ();
        windowObj = gameObject.transform.FindChild ("Window").gameObject;
        firstTweenObj = gameObject.transform.FindChild ("Window/Tweens/").gameObject;

        prodBgTexture = gameObject.transform.FindChild ("Window/BG").GetComponent<UITexture>();

        firstEffectArray = new GameObject[5];
        for (int i = 0; i < 5; i++) {
            firstEffectArray[i] = firstTweenObj.transform.FindChild ((i + 1).ToString ()).gameObject;
        }

        foreach (UITexture tex in Mat1) {
            MatSprite1.Add (tex.GetComponent<ABSprite> ());
        }
        foreach (UITexture tex in Mat2) {
            MatSprite2.Add (tex.GetComponent<ABSprite> ());
        }
        foreach (UITexture tex in Mat3) {
            MatSprite3.Add (tex.GetComponent<ABSprite> ());
        }
        foreach (UITexture tex in Mat4) {
            MatSprite4.Add (tex.GetComponent<ABSprite> ());
        }
        foreach (UITexture tex in Mat5) {
            MatSprite5.Add (tex.GetComponent<ABSprite> ());
        }

        // The window stays hidden until coroutineInit has loaded every texture, while the Tweens
        // group starts out visible.
        windowObj.SetActive (false);
        firstTweenObj.SetActive (true);

        // The status panel is placed at y = -979 under this object; setTweenPos also sets that
        // point as the start of its slide.
        memoryStatus = MemoryStatus.createMemoryStatus (transform);
        memoryStatus.setTweenPos (new Vector3 (0f, -979f, 0f));
    }

    /// <summary>
    /// 背景とメモリーのデータロード
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator LoadAsset () {//先頭的縦型メモリーのTexture取得。0番目だけに入っているリスト
        ASSET data = new ASSET ();
        // Asks for the large memory image of memoryData, so SetInfo must have set memoryData
        // before this coroutine runs.
        data = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_L, memoryData, -1);
        foreach (UITexture texture in firstMemoryVerticleTexs) {//縦型メモリーにロード
            // Each vertical texture is loaded one after the other and sized by the memory's
            // direction. Each also gets its own AdditionEffect at the large size.
            yield return Utility.texture2DSetUITexture (texture, data, true
            , true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction]);

            AdditionEffect effect = AdditionEffect.createInstance (texture.transform);
            effect.setData (memoryData, AdditionEffect.MemorySizeType.L, false);
            effect.changeTexSize (texture);
        }
        foreach (GameObject tex in firstMemoryVerticleTexsParent) {//縦か横かによって、メモリーの大きさ変更
            // MEMORY_DIRECTION_SIZE is indexed by the direction value, so a horizontal memory and
            // a vertical one get different parent scales.
            tex.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[(int)memoryData.direction];
        }
        yield return 0;
    }

    System.Collections.IEnumerator loadBGTexture () {
        ASSET assetData = new ASSET ();
        int bgID = 9;
        // ToString("00") pads the id to two digits, so 9 becomes "09".
        assetData = Utility.packageAssetData (AssetBundleDef.BundleNameType.BG, bgID.ToString ("00"));
        yield return StartCoroutine (Utility.texture2DSetUITexture (prodBgTexture, assetData, true, true));
    }

    /// <summary>
    /// Call after Awake and only once: each call adds OnEndTweenFinished to the slide's onFinished
    /// again. sourceMemoryMasterDataList gives what each source shows, and sourceMemoryUserIdList
    /// gives, at the same index, the key into AppMgr.memoryDataList for its effect. isMemory picks
    /// the path: true means the sources are memories shown as textures, false means they are items
    /// shown as sprites.
    /// </summary>
    public void SetInfo (Character.Status _previousStatus, MemoryData _memoryData, int _getExp , List<MemoryData> sourceMemoryMasterDataList , List<int> sourceMemoryUserIdList , bool isMemory , EventDelegate.Callback startCb = null) {
        previousStatus = _previousStatus;
        memoryData = _memoryData;
        getExp = _getExp;
        foreach (UILabel label in ExpLabels)
        {
            label.text = getExp.ToString();
        }
        sourceMemoryNum = sourceMemoryMasterDataList.Count;

        for (int i = 0; i < 5; i++) {
            if (i + 1 == sourceMemoryNum) {
                firstEffectArray[i].SetActive (true);
            } else {
                firstEffectArray[i].SetActive (false);
            }
        }

        // Moving the status panel up starts the result sequence; when the tween ends,
        // OnEndTweenFinished starts the value switch.
        TweenPosition tween = memoryStatus.GetComponent<TweenPosition> ();
        EventDelegate.Add (tween.onFinished, OnEndTweenFinished);
        tween.ResetToBeginning ();
        tween.PlayForward ();

        // Loading runs alongside the slot filling below, and startCb fires only once all of
        // coroutineInit's loads are done.
        StartCoroutine (coroutineInit (startCb));

        ASSET data = new ASSET ();

        int i2 = 0;
        // Mat1 is filled without checking the source count, so at least one source is expected.
        // Every later MatN loop stops at once when there are fewer than N sources.
        foreach (UITexture tex in Mat1) {//合成元メモリー取得、表示
            if (isMemory == true) {
                data = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_S, sourceMemoryMasterDataList[0]);
                StartCoroutine (Utility.texture2DSetUITexture (tex, data, true, true));
                // The index moves forward in both branches, so each slot uses its own sprite.
                Destroy (MatSprite1[i2++]);
                AdditionEffect effect = AdditionEffect.createInstance (tex.transform);
                effect.setData (AppMgr.memoryDataList[sourceMemoryUserIdList[0]], AdditionEffect.MemorySizeType.S, true);
                effect.changeTexSize (tex);
            } else {
                // For items the texture component is removed and the sprite shows the icon. "d3"
                // pads the icon id to three digits, so id 7 gives "item_007".
                Destroy (tex);
                MatSprite1[i2++].spriteName = "item_" +
                AppMgr.getItemIconId (sourceMemoryMasterDataList[0].masterMemoryID).ToString ("d3");
            }
        }

        i2 = 0;
        foreach (UITexture tex in Mat2) {//合成元メモリー取得、表示
            if (sourceMemoryMasterDataList.Count > 1) {
                if (isMemory == true) {
                    data = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_S, sourceMemoryMasterDataList[1]);
                    StartCoroutine (Utility.texture2DSetUITexture (tex, data, true, true));
                    Destroy (MatSprite2[i2++]);
                    AdditionEffect effect = AdditionEffect.createInstance (tex.transform);
                    effect.setData (AppMgr.memoryDataList[sourceMemoryUserIdList[1]], AdditionEffect.MemorySizeType.S, true);
                    effect.changeTexSize (tex);
                } else {
                    Destroy (tex);
                    MatSprite2[i2++].spriteName = "item_" +
                    AppMgr.getItemIconId (sourceMemoryMasterDataList[1].masterMemoryID).ToString ("d3");
                }
            } else {
                break;
            }
        }

        i2 = 0;
        foreach (UITexture tex in Mat3) {//合成元メモリー取得、表示
            if (sourceMemoryMasterDataList.Count > 2) {
                if (isMemory == true) {
                    data = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_S, sourceMemoryMasterDataList[2]);
                    StartCoroutine (Utility.texture2DSetUITexture (tex, data, true, true));
                    Destroy (MatSprite3[i2++]);
                    AdditionEffect effect = AdditionEffect.createInstance (tex.transform);
                    effect.setData (AppMgr.memoryDataList[sourceMemoryUserIdList[2]], AdditionEffect.MemorySizeType.S, true);
                    effect.changeTexSize (tex);
                } else {
                    Destroy (tex);
                    MatSprite3[i2++].spriteName = "item_" +
                    AppMgr.getItemIconId (sourceMemoryMasterDataList[2].masterMemoryID).ToString ("d3");
                }
            } else {
                break;
            }
        }

        i2 = 0;
        foreach (UITexture tex in Mat4) {//合成元メモリー取得、表示
            if (sourceMemoryMasterDataList.Count > 3) {
                if (isMemory == true) {
                    data = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_S, sourceMemoryMasterDataList[3]);
                    StartCoroutine (Utility.texture2DSetUITexture (tex, data, true, true));
                    Destroy (MatSprite4[i2++]);
                    AdditionEffect effect = AdditionEffect.createInstance (tex.transform);
                    effect.setData (AppMgr.memoryDataList[sourceMemoryUserIdList[3]], AdditionEffect.MemorySizeType.S, true);
                    effect.changeTexSize (tex);
                } else {
                    Destroy (tex);
                    MatSprite4[i2++].spriteName = "item_" +
                    AppMgr.getItemIconId (sourceMemoryMasterDataList[3].masterMemoryID).ToString ("d3");
                }
            } else {
                break;
            }
        }

        i2 = 0;
        foreach (UITexture tex in Mat5) {//合成元メモリー取得、表示
            if (sourceMemoryMasterDataList.Count > 4) {
                if (isMemory == true) {
                    data = Utility.packageMemoryIconAssetData (AssetBundleDef.BundleNameType.MEMORY_S, sourceMemoryMasterDataList[4]);
                    StartCoroutine (Utility.texture2DSetUITexture (tex, data, true, true));
                    Destroy (MatSprite5[i2++]);
                    AdditionEffect effect = AdditionEffect.createInstance (tex.transform);
                    effect.setData (AppMgr.memoryDataList[sourceMemoryUserIdList[4]], AdditionEffect.MemorySizeType.S, true);
                    effect.changeTexSize (tex);
                } else {
                    Destroy (tex);
                    MatSprite5[i2++].spriteName = "item_" +
                    AppMgr.getItemIconId (sourceMemoryMasterDataList[4].masterMemoryID).ToString ("d3");
                }
            } else {
                break;
            }
        }

        // setData here animates the chart; the two chart calls below set it up and start it a
        // second time with the same status.
        memoryStatus.setData (memoryData);
        memoryStatus.getChart ().initPlane (memoryData.memoryStatus , memoryData.memoryStatus.highStatusPoint());
        memoryStatus.getChart ().progressStart ();

        //縦か横かで、ステータスの回転させる
        if (memoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL) {
            foreach (UISprite sprite in VHRotateSprites) {
                // The 90 degrees are added to the z part of the current rotation, and the sum is
                // applied as a further turn about z.
                float rotate = sprite.transform.rotation.z;
                rotate += 90f;
                sprite.transform.Rotate (0f, 0f, rotate);
            }
        }
    }

    /// <summary>
    /// The three loads run one after another, and the window is shown only after the last one. Then
    /// the loading indicator is hidden and the optional callback runs, for example to let the
    /// caller react once the screen is visible.
    /// </summary>
    public System.Collections.IEnumerator coroutineInit (EventDelegate.Callback cb) {
        yield return StartCoroutine (LoadAsset ());
        yield return StartCoroutine (loadBGTexture ());
        yield return StartCoroutine (loadLvBgTexture ());

        AppMgr.getSceneBaseManager().hideCircleLoading();
        windowObj.SetActive (true);
        if (cb != null) {
            cb.Invoke ();
        }
        yield return 0;
    }

    System.Collections.IEnumerator loadLvBgTexture () {
        if (LvUpBGTexture != null) {
            yield break;
        }

        int bgID = 9;
        ASSET assetData = new ASSET ();
        assetData = Utility.packageAssetData (AssetBundleDef.BundleNameType.BG, bgID.ToString ("00"));

        // The download callback saves the texture, and OnTap passes it to MemoryLevelUp.
        yield return AssetLoader.Instance.DownloadCoroutine<Texture2D>(assetData.bundleName, assetData.name, 
            delegate(Texture2D temp) {
                LvUpBGTexture = temp;
        });
    }

    /// <summary>
    /// 最初のTweenが終わったらエフェクトを非表示にしてSE再生
    /// </summary>
    public void OnFirstTweenFinished () {
        // Hides the Tweens group, including the count-based effect that SetInfo chose, then plays
        // the memory-up sound.
        firstTweenObj.SetActive (false);
        AppMgr.getSceneBaseManager().objSound.PlaySE(SurfDef.SE.MEMORY_UP , true );//SE再生
    }

    /// <summary>
    /// 背景が引っ込んだら自身を破棄
    /// </summary>
    public void OnLastTweenFinished () {
        // Destroying the whole object also takes its child status panel with it, unless
        // MemoryLevelUp has moved that panel elsewhere.
        Destroy (gameObject);
    }

    /// <summary>
    /// ステータスが上に持ち上がってらChangeValueを起動
    /// </summary>
    public void OnEndTweenFinished () {
        if (isEffectEnd) {
            return;
        }
        isEffectEnd = true;
        // This runs on the scene manager, so it outlives this object: after a level up the status
        // window moves to the level-up screen and keeps switching there. It ends once that window
        // is destroyed.
        AppMgr.getSceneBaseManager().StartCoroutine (changeValueLoop ());
    }

    /// <summary>
    /// タップしたら背景を引っ込めるTweenにして、LevelUP画面を作る
    /// </summary>
    public bool OnTap () {
        // Works only once and only after the status slide has ended. The return value tells the
        // caller whether the tap was used.
        if (isEffectEnd && !isTap) {//エフェクト終わり、まだタップされていなかったら
            isTap = true;//タップ済み
            tweenScale.PlayForward ();//背景を引っ込める
            // This handler is added at tap time, so the window is destroyed only once the closing
            // scale tween finishes.
            EventDelegate.Add (tweenScale.onFinished, OnLastTweenFinished);//終わったらOnLastTweenFinishedを起動

            // A level up is found by comparing the level before the merge with the memory's
            // current level, for example 12 before and 14 now. The new screen gets the earlier
            // level, the memory, whether it is horizontal, the first vertical texture, the status
            // panel and the chart object.
            if (previousStatus.lv < memoryData.memoryStatus.lv) {//もしメモリーのレベルが上がっていたらレベルアップする
                MemoryLevelUp levelUp =
                    MemoryLevelUp.Create (transform.parent
                    , previousStatus.lv
                    , memoryData
                    , memoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL
                    , firstMemoryVerticleTexs[0]
                    , memoryStatus
                    , m_Chart.gameObject);
                levelUp.setBGTexture (LvUpBGTexture);
            }
            return true;
        }
        return false;

    }

    public void scaleCallBack () {
        // Shows and plays each position tween in posTweens, then turns the inherited collider back
        // on.
        foreach (TweenPosition pos in posTweens) {
            pos.gameObject.SetActive (true);
            pos.PlayForward ();
        }
        collide.enabled = true;
    }

    /// <summary>
    /// Waits two seconds before each switch and stops once the status panel has been destroyed. The
    /// first switch, two seconds after the slide ends, shows the differences.
    /// </summary>
    System.Collections.IEnumerator changeValueLoop () {
        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, " changeValueLoop IN");

        while (true) {
            yield return new WaitForSeconds (2f);
            if (memoryStatus == null) yield break;
            changeValue ();
            yield return 0;
        }
    }

    /// <summary>
    /// Switches between two views. The "+" view shows each stat as current minus previous, for
    /// example power 130 now and 100 before shows "+30", with exp as getExp. The other view shows
    /// the memory's full values again in the normal color, without animating the chart.
    /// </summary>
    void changeValue () {
        if (!pulsView) {
            pulsView = true;
            Character.Status status = new Character.Status ();

            // lv here is the number of levels gained, for example 14 - 12 = 2, not the new level.
            status.lv = memoryData.memoryStatus.lv - previousStatus.lv;
            status.power = memoryData.memoryStatus.power - previousStatus.power;
            status.brain = memoryData.memoryStatus.brain - previousStatus.brain;
            status.speed = memoryData.memoryStatus.speed - previousStatus.speed;
            status.staminaMax = memoryData.memoryStatus.staminaMax - previousStatus.staminaMax;
            status.technique = memoryData.memoryStatus.technique - previousStatus.technique;
            status.jump = memoryData.memoryStatus.jump - previousStatus.jump;
            status.exp = getExp;
            status.expMax = memoryData.nextExp;

            memoryStatus.setLabelColor (MemoryMixDef.MIX_RESULT_PLUS_NUMBER_COLOR);
            memoryStatus.setDataAddStatus (status);

            //ステータスの変更に合わせて、レイダーチャートも変更する
            if (memoryStatus.changeButton != null) {//ステータスチェンジボタンがあったら
                memoryStatus.changeButton.SetColor (MemoryMixDef.MIX_RESULT_PLUS_NUMBER_COLOR);//ステータスチェンジボタンの色をプラス表示の色に変更
                memoryStatus.changeButton.prefix = "+";
                // The change button gets the same color and prefix as the labels before
                // TapChangeButton runs, so both views match.
                memoryStatus.changeButton.TapChangeButton (true);
            }
        } else {
            pulsView = false;
            memoryStatus.setLabelColor (MemoryMixDef.MIX_RESULT_NUMBER_COLOR);
            memoryStatus.setData (memoryData, false);
            //メモリーの情報に戻す

            if (memoryStatus.changeButton != null) {//ステータスチェンジボタンがあったら
                memoryStatus.changeButton.SetColor (MemoryMixDef.MIX_RESULT_NUMBER_COLOR);//ステータスチェンジボタンの色を通常の色に変更
                // Clearing the prefix stops the change button from showing the "+" in the totals
                // view.
                memoryStatus.changeButton.prefix = string.Empty;
                memoryStatus.changeButton.TapChangeButton (true);
            }
        }
    }
}
