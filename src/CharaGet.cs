/*
 * Plays a character presentation window: a background, an optional first stage, then a character
 * stage, after which the character's voice plays and a tap closes the window. Callers create it
 * with createInstance, load textures with setCharaTexture and setMemoryTexture, pass voice data
 * and effect direction, then call startProduction. Tween finish events chain the stages, and the
 * voice asset bundle is released either when the clip ends or when the player taps away first.
 */
using System.Collections;
using UnityEngine;

// キャラゲットウィンドウ
public class CharaGet : EventWindow
{

    public UITexture bgTexture;
    public UIButton productionTap;
    public UITexture memoryTexture;
    public GameObject memoryParent;
    public ABSprite memoryEffect;
    public ABSprite memoryLightEffect1;
    public ABSprite memoryLightEffect2;
    public ABSprite memoryLightEffect3;
    public ABSprite memoryLightEffect4;
    public ABSprite memoryLightEffect5;
    public ABSprite memoryEffectEnd1;
    public ABSprite memoryEffectEnd2;
    public UITexture charaTexture;
    public TweenScale endTweenScale;
    public TweenScale charaTweenScale;
    public GameObject windowObject;
    public GameObject firstObject;
    public GameObject endObject;
    MemoryDef.MemoryDirection effectDirection = MemoryDef.MemoryDirection.VERTICAL;
    const float EFFECT_ROLL_ANGLE = 90.0f;
    VoiceList voiceList;
    ASSET voiceAsset;
    int charaID;
    bool isVoiceLoaded;

    /// <summary>
    /// Loads the prefab from Resources, instantiates it under parentTrans and resets local scale to
    /// one, since parenting keeps world scale.
    /// </summary>
    public static CharaGet createInstance(Transform parentTrans)
    {
        CharaGet prefab = Resources.Load<CharaGet>("Prefab/CharaGet/Dynamic/CharaGet");
        CharaGet charaGetInstance = Instantiate(prefab);
        charaGetInstance.gameObject.transform.parent = parentTrans;
        charaGetInstance.gameObject.transform.localScale = Vector3.one;
        return charaGetInstance;
    }


    protected override void Awake()
    {
        base.Awake();
    }

    public void startProduction(bool _isFirst)
    {
        bgTexture.gameObject.SetActive(true);
        windowObject.SetActive(true);

        // The first showing runs firstObject until endTweenScale finishes, then
        // callBackGetTweenStart swaps to endObject; otherwise endObject starts directly, and in
        // both paths charaTweenScale's finish calls callBackGetTweenEnd.
        if (_isFirst)
        {
            EventDelegate.Add(endTweenScale.onFinished, callBackGetTweenStart);
            firstObject.SetActive(true);
        }
        else
        {
            EventDelegate.Add(charaTweenScale.onFinished, callBackGetTweenEnd);
            endObject.SetActive(true);
        }

        // Effects follow memoryParent's z rotation, turned back a further 90 degrees when
        // horizontal, so a parent at 0 gives -90; setEffectRoll must run before this for the
        // direction to apply.
        float angle = memoryParent.transform.eulerAngles.z;
        if (effectDirection == MemoryDef.MemoryDirection.HORIZONTAL)
        {
            angle -= EFFECT_ROLL_ANGLE;
        }
        memoryEffect.gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
        memoryLightEffect1.gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
        memoryLightEffect2.gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
        memoryLightEffect3.gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
        memoryLightEffect4.gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
        memoryLightEffect5.gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
        memoryEffectEnd1.gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
        memoryEffectEnd2.gameObject.transform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    public void callBackGetTweenStart()
    {
        EventDelegate.Add(charaTweenScale.onFinished, callBackGetTweenEnd);
        firstObject.SetActive(false);
        endObject.SetActive(true);
    }

    public void callBackGetTweenEnd()
    {
        // The tap handler is added only now, so the window cannot be dismissed before the
        // character stage ends.
        StartCoroutine(playVoiceCoroutine());

        // 演出終了ボタン押下コールバック登録
        EventDelegate.Add(productionTap.onClick, tapProduction);
    }

    #region テクスチャ非同期切替え
    public IEnumerator setCharaTexture(ASSET _data)
    {
        yield return StartCoroutine(Utility.texture2DSetUITexture(charaTexture, _data, true));
    }

    public IEnumerator setMemoryTexture(CharaGetProduction.ProductionStruct production)
    {
        // The direction picks both the parent scale and the loading object size.
        memoryParent.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[(int)production.memoryDirection];
        yield return StartCoroutine(Utility.texture2DSetUITexture(memoryTexture, production.memoryAsset, true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)production.memoryDirection]));
    }
    #endregion

    public void setVoiceData(ASSET _voiceAsset, int _charaID, bool _isVoiceLoaded)
    {
        voiceAsset = _voiceAsset;
        charaID = _charaID;
        isVoiceLoaded = _isVoiceLoaded;
    }

    IEnumerator playVoiceCoroutine()
    {
        // Nothing plays when setVoiceData reported the voice as not loaded.
        if (!isVoiceLoaded)
        {
            yield break;
        }

        GameObject temp = null;
        yield return AssetLoader.Instance.DownloadCoroutine<GameObject>(voiceAsset.bundleName, voiceAsset.name, (GameObject t) => temp = t);

        GameObject voiceObj = Instantiate(temp);
        voiceList = voiceObj.GetComponent<VoiceList>();

        // Without a first clip the wait is 0 and cleanup follows at once.
        float voiceLength = 0.0f;
        if (voiceList.GetClip(0) != null)
        {
            AudioClip audio = voiceList.GetClip(0);
            SceneMgr scene = AppMgr.getSceneBaseManager();
            scene.objSound.PlaySE(audio, true);
            voiceLength = voiceList.GetClip(0).length;
        }

        yield return new WaitForSeconds(voiceLength);

        // Destroying the list and unloading its bundle frees the voice once the clip has ended.
        if (voiceList != null)
        {
            // 再生が終わったセリフリストAssetBundleはアンロード
            Destroy(voiceList.gameObject);
            voiceList = null;
            AssetBundleManager.UnloadAssetBundle(voiceAsset.bundleName);
            Resources.UnloadUnusedAssets();
        }

        yield return 0;
    }

    public void setEffectRoll(MemoryDef.MemoryDirection _direction)
    {
        effectDirection = _direction;
    }

    #region ボタンコールバックメソッド

    public void tapProduction()
    {
        // Deactivating the GameObject stops playVoiceCoroutine, so the bundle is released here
        // when the clip is still playing.
        if (voiceList != null)
        {
            // 再生途中で閉じた場合もセリフリストAssetBundleはアンロード
            Destroy(voiceList.gameObject);
            voiceList = null;
            AssetBundleManager.UnloadAssetBundle(voiceAsset.bundleName);
            Resources.UnloadUnusedAssets();
        }
        gameObject.SetActive(false);
    }

    #endregion
}
