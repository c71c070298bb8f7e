/*
 * Shows a texture enlarged over the UI by tweening one object's position, rotation, scale and
 * alpha, with optional rarity-6 effect tweens alongside. createInstance loads the prefab, parents
 * it and stores whether it is destroyed after closing. Callers set the from/to poses, load a
 * texture with setMemoryTexture, then call startFullscreen. TweenEnd runs when the scale tween
 * finishes and rebinds textureButton's click to close, to reopen, or destroys the panel.
 * tweenTimer ignores start/end requests arriving within 0.3 s of the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FullScreenPanel : MonoBehaviour
{
  public UIPanel    fullScreenPanel;
  public UITexture  fullScreenTexture;
  public UIButton   textureButton;

  /// <summary>
  /// Applied to the four main tweens in Awake and to the rarity-6 tweens when startFullscreen runs.
  /// </summary>
  public float      tweenDuration = 0.1f;
  public TweenPosition  tweenPos;
  public TweenRotation  tweenRot;
  public TweenScale     tweenSca;
  public TweenAlpha     tweenAlp;
  /// <summary>
  /// The four main tweeners; Awake disables them so nothing plays until startFullscreen.
  /// </summary>
  private List<UITweener> tweenList = new List<UITweener>();
  public GameObject     TweenObject;

  /// <summary>
  /// true from startFullscreen until a close begins; TweenEnd reads it to pick the next click
  /// handler.
  /// </summary>
  private bool    isStartTweenNow;
  /// <summary>
  /// Set only by createInstance; when true, TweenEnd destroys the panel after the closing animation
  /// instead of rebinding the click.
  /// </summary>
  private bool    isTypeTweenEndDestroy;

  public  AdditionEffect additionEffect;
  public GameObject addtionEffectRarity6;
  private const float TWEEN_TIME = 0.3f;      // 同じフレームで再生させないように.
  /// <summary>
  /// Seconds since the last start or end, advanced in Update; it starts at 0, so a startFullscreen
  /// within 0.3 s of creation returns without effect.
  /// </summary>
  private float tweenTimer;        // 同じフレームで再生させないように.

  public TweenPosition  rarity6EffectTweenPos;
  public TweenRotation  rarity6EffectTweenRot;
  public TweenScale     rarity6EffectTweenSca;

  // 表示・非表示させるオブジェクト
  public List<GameObject>     changeViewObjectList = new List<GameObject>();


  // --------------------------------------------------------------- // instance

  /**
   * フルスクリーンパネルを動的に生成して返す
   *
   * @param _parent フルスクリーンパネルを生成する場所
   * @param _position フルスクリーンパネルの座標
   * @param isDestroyType <true:拡大中のテクスチャを押したら破棄する>
   * @return 生成したフルスクリーンパネル
   */
  public static FullScreenPanel createInstance(
    Transform     _parent,
    Vector3       _position,
    bool          isDestroyType = false,
    string        path_prefab = "Prefab/Common/"
    ){

    // With the default path this loads "Prefab/Common/FullScreenPanel" from Resources.
    FullScreenPanel fullObj = Instantiate(Resources.Load<FullScreenPanel>( path_prefab + "FullScreenPanel" ))as FullScreenPanel;
    fullObj.transform.parent = _parent;
    fullObj.transform.localPosition = _position;
    fullObj.transform.localScale = Vector3.one;
    fullObj.isTypeTweenEndDestroy = isDestroyType;
    return fullObj;
  }


  void Awake()
  {
    // tweenの再生をなくす準備.
    tweenList.Add(tweenPos);
    tweenList.Add(tweenRot);
    tweenList.Add(tweenSca);
    tweenList.Add(tweenAlp);

    foreach (UITweener tween in tweenList)
    {
      tween.enabled = false;
      tween.duration = tweenDuration;
    }
  }

  void Update()
  {
    tweenTimer += Time.deltaTime;
  }




  /**
   * @func フルスクリーンパネルにtweenの開始情報をセットする
   *@param position セットしたい情報の１つ
   *@param rotation セットしたい情報の１つ
   *@param scale セットしたい情報の１つ
   *@param alpha セットしたい情報の１つ
   */
  public void setTweenFromInfo(
    Vector3   position,
    Vector3   rotation,
    Vector3   scale,
    float     alpha){
    // Moves and scales the object to the start pose at once; rotation and alpha are only given as
    // tween start values.
    tweenPos.transform.localPosition = position;
    tweenSca.transform.localScale = scale;
    tweenPos.from = position;
    tweenRot.from = rotation;
    tweenSca.from = scale;
    tweenAlp.from = alpha;
  }
  /**
   * @func フルスクリーンパネルにtweenの終了情報をセットする
   * @param position セットしたい情報の１つ
   * @param rotation セットしたい情報の１つ
   * @param scale セットしたい情報の１つ
   * @param alpha セットしたい情報の１つ
   */
  public void setTweenToInfo(
    Vector3   position,
    Vector3   rotation,
    Vector3   scale,
    float     alpha){
    tweenPos.to = position;
    tweenRot.to = rotation;
    tweenSca.to = scale;
    tweenAlp.to = alpha;
  }

  public void setTweenRarity6FromInfo(Vector3[] tweenInfoArray)
  {
    if (rarity6EffectTweenPos != null)
    {
      // Index 0 is position, 1 rotation, 2 scale; the array needs at least three entries.
      rarity6EffectTweenPos.from = tweenInfoArray[0];
      rarity6EffectTweenRot.from = tweenInfoArray[1];
      rarity6EffectTweenSca.from = tweenInfoArray[2];
    }
  }

  public void setTweenRarity6ToInfo(Vector3[] tweenInfoArray)
  {
    if (rarity6EffectTweenPos != null)
    {
      rarity6EffectTweenPos.to = tweenInfoArray[0];
      rarity6EffectTweenRot.to = tweenInfoArray[1];
      rarity6EffectTweenSca.to = tweenInfoArray[2];
    }

  }

  /**
   * @func フルスクリーンパネルにセットするテクスチャを開始
   * @param assetData セットしたいテクスチャアセット
   */
  public IEnumerator setMemoryTexture(ASSET assetData, MemoryDef.MemoryDirection _direction, bool isSnap = true)
  {
    // スクラップ.
    if (isStartTweenNow == true)
    {
      // If the panel is currently enlarged, a close starts before the new texture loads; that
      // close is itself skipped inside the 0.3 s window.
      endFullScreen();
    }

    // Waits for the texture load; the direction selects the loading size from
    // MEMORY_DIRECTION_LOADING_OBJ_SIZE.
    yield return AssetLoader.Instance.StartCoroutine(Utility.texture2DSetUITexture(fullScreenTexture, assetData, isSnap, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)_direction]));
  }

  /**
   * @func フルスクリーンパネルにセットされる前のテクスチャを破棄する
   */
  public void releaseTexture()
  {
    fullScreenTexture.mainTexture = null;
  }

  /**
   * @func フルスクリーンパネルを開始する
   */
  public void startFullscreen()
  {
    if (tweenTimer <= TWEEN_TIME)
    {
      return;
    }

    // TweenEnd hangs only on the scale tween, so the scale tween's end drives the click rebinding.
    EventDelegate.Add(tweenSca.onFinished, new EventDelegate.Callback(TweenEnd));

    // オブジェクトの表示切替.
    changeObjectView(false);

    // DepthをUIよりも上にする.
    fullScreenPanel.depth = 35;

    isStartTweenNow = true;
    foreach (UITweener tween in tweenList)
    {
      tween.enabled = true;
      tween.PlayForward();
    }

    if (rarity6EffectTweenPos != null)
    {
      rarity6EffectTweenPos.duration = tweenDuration;
      rarity6EffectTweenPos.enabled = true;
      rarity6EffectTweenPos.PlayForward();
    }
    if (rarity6EffectTweenRot != null)
    {
      rarity6EffectTweenRot.duration = tweenDuration;
      rarity6EffectTweenRot.enabled = true;
      rarity6EffectTweenRot.PlayForward();
    }
    if (rarity6EffectTweenSca != null)
    {
      rarity6EffectTweenSca.duration = tweenDuration;
      rarity6EffectTweenSca.enabled = true;
      rarity6EffectTweenSca.PlayForward();
    }

    // Restarts the 0.3 s window during which further start/end calls are ignored.
    tweenTimer = 0.0f;
  }

  /**
   * @func フルスクリーンパネルを終了する
   */
  private void endFullScreen()
  {
    if (tweenTimer <= TWEEN_TIME)
    {
      return;
    }

    EventDelegate.Add(tweenSca.onFinished, new EventDelegate.Callback(TweenEnd));

    isStartTweenNow = false;
    foreach (UITweener tween in tweenList)
    {
      tween.PlayReverse();
    }

    if (rarity6EffectTweenPos != null)
    {
      rarity6EffectTweenPos.PlayReverse();
    }
    if (rarity6EffectTweenRot != null)
    {
      rarity6EffectTweenRot.PlayReverse();
    }
    if (rarity6EffectTweenSca != null)
    {
      rarity6EffectTweenSca.PlayReverse();
    }

    tweenTimer = 0.0f;
  }

  /**
   * @func フルスクリーンパネルを closeFullscreen ボタンで終了する
   */
  public void endFullScreen2()
  {
    // Same steps as endFullScreen but without the 0.3 s check, so this close always runs.
    EventDelegate.Add(tweenSca.onFinished, new EventDelegate.Callback(TweenEnd));

    isStartTweenNow = false;
    foreach (UITweener tween in tweenList)
    {
      tween.PlayReverse();
    }

    if (rarity6EffectTweenPos != null)
    {
      rarity6EffectTweenPos.PlayReverse();
    }
    if (rarity6EffectTweenRot != null)
    {
      rarity6EffectTweenRot.PlayReverse();
    }
    if (rarity6EffectTweenSca != null)
    {
      rarity6EffectTweenSca.PlayReverse();
    }

    tweenTimer = 0.0f;
  }

// ---------------------------------------------------------------------- fname

  /**
   * @func フルスクリーンパネル開始と終了のアニメ終了後に行う処理
   */
  private void TweenEnd ()
  {
    // イベントの削除.
    textureButton.onClick.Clear();

    if (isStartTweenNow == true)
    {
      // 開始後: 一回押して終了を可能に
      EventDelegate.Add(textureButton.onClick, new EventDelegate.Callback(endFullScreen));
    }
    else
    {
      changeObjectView(true);

      // Raid中なら.
      if (AppMgr.nowScene == SurfDef.Scene.SCENE_RAID)
      {
        fullScreenPanel.depth = 15;
      }
      else
      {
        fullScreenPanel.depth = 10;
      }

      // 終了後: うまくいかない(謎).
      if (isTypeTweenEndDestroy == true)
      {
        if (base.gameObject != null)
        {
          Destroy(base.gameObject);
        }
      }
      else
      {
        // 複数回押して開始か終了かが切り替わる技
        EventDelegate.Add(textureButton.onClick, new EventDelegate.Callback(startFullscreen));
      }
    }
  }

// --------------------------------------------------------------------- fname

  /**
   * 指定したオブジェクトの表示非表示を切り替える処理
   */
  private void changeObjectView(bool _isView)
  {
    // Entries left null are skipped.
    foreach (GameObject viewObj in changeViewObjectList)
    {
      if (viewObj != null)
      {
        viewObj.SetActive(_isView);
      }
    }
  }
}
