/*
 * Shows a Live2D model in the story UI by rendering it with its own camera into a RenderTexture
 * that a UITexture displays. UpdateData applies the transform, depth and color to that texture.
 * For Live2dData it also swaps the model, records idle, one-shot animation and lip-sync settings,
 * and schedules voice lines, which Update then applies every frame. A static list of live
 * instances gives each model its own vertical slot in Awake and releases it in OnDestroy. Create
 * instantiates the prefab, matches the voice volume to the player's voice source and applies the
 * initial data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// ストーリーLive2D.
/// Live2dObjectとは似て非なるものなので注意する事
/// </summary>
public class StoryLive2d : MonoBehaviour, StoryPlayer.IStoryObject
{
    public UITexture texture;
    public Camera camera;
    public AudioSource voiceSource;
    public Transform live2dParent;

    // Live2d関連
    private RenderTexture renderTex;
    private Live2dObject live2d;
    private int idleAnimationIndex;
    /// <summary>
    /// Holds a one-shot animation request: it stays set until Update finds a loaded model, plays it
    /// once and clears it.
    /// </summary>
    private int? animeIndex;
    private bool lipSyncFlag = true;

    private const int RENDER_TEX_SIZE = 2000;
    private const float MIN_VOLUME = 0.001f;
    private const float HEIGHT_OFFSET = -4000f;

    /// <summary>
    /// Shared by all instances so that Awake can find the lowest slot number no live instance uses.
    /// </summary>
    private static List<StoryLive2d> insList = new List<StoryLive2d>();
    private int offsetSlot;

    /// <summary>
    /// データ反映
    /// </summary>
    /// <param name="input">反映データ</param>
    public void UpdateData( StoryPlayer.ActionData.StoryObjectData input )
    {
        if (input == null)
        {
            return;
        }

        if (input.pos != null) { texture.transform.localPosition = (Vector3)input.pos; }
        if (input.scl != null) { texture.transform.localScale = (Vector3)input.scl; }
        if (input.rotZ != null) { texture.transform.localRotation = Quaternion.Euler(0f, 0f, (float)input.rotZ); }
        if (input.depth != null) { texture.depth = (int)input.depth; }
        if (input.color != null) { texture.color = (Color)input.color; }

        // Live2D用更新
        StoryPlayer.ActionData.Live2dData live2dData = input as StoryPlayer.ActionData.Live2dData;

        if (live2dData != null)
        {
            if (!string.IsNullOrEmpty(live2dData.live2dName))
            {
                // Loading a new model name destroys the previous Live2dObject first, so only one
                // model is kept per instance.
                if (live2d != null)
                {
                    Destroy(live2d);
                }
                live2d = Live2dObject.Create(live2dParent, Vector3.zero, live2dData.live2dName, false);
            }
            if (live2dData.animeIndex != null)
            {
                animeIndex = live2dData.animeIndex;
            }
            if (live2dData.idleIndex != null)
            {
                idleAnimationIndex = (int)live2dData.idleIndex;
            }
            if (live2dData.lipFlag != null)
            {
                lipSyncFlag = (bool)live2dData.lipFlag;
            }

            if (live2dData.voices != null)
            {
                 // Stops the current voice and cancels any delayed voice coroutines from an
                 // earlier update before the new list is scheduled. Each entry gets its own
                 // coroutine with its own delay.
                 voiceSource.Stop();
                 StopAllCoroutines();

                foreach (StoryPlayer.ActionData.SoundData vData in live2dData.voices)
                {
                    StartCoroutine(DelayPlayOnShot(vData.clip, vData.delay, vData.volume));
                }
            }
        }

        if (input.effects != null)
        {
            StoryPlayer.playEffects(texture, input.effects);
        }
    }

    public IEnumerator DelayPlayOnShot(AudioClip clip, float delay, float volume = 1.0f)
    {
        yield return new WaitForSeconds(delay);
        voiceSource.PlayOneShot(clip, volume);
    }

    public static StoryLive2d Create(Transform parent, StoryPlayer.ActionData.StoryObjectData data)
    {
        StoryLive2d ins = Instantiate(Resources.Load<StoryLive2d>("Prefab/Story/Dynamic/StoryLive2d"));
        ins.transform.parent = parent;
        ins.transform.localScale = Vector3.one;
        ins.transform.localPosition = Vector3.zero;
        ins.transform.localScale = Vector3.one;
        ins.transform.localRotation = Quaternion.identity;

        // voice音源の音量をプレイヤーに合わせる
        SceneMgr pMgr = AppMgr.getSceneBaseManager();

        if (pMgr != null)
        {
            // The volume is clamped to at least 0.001, so it never starts at zero.
            ins.voiceSource.volume = Mathf.Max(pMgr.objSound.VOsource.volume, MIN_VOLUME);
        }

        if (data == null)
        {
            Destroy(ins.gameObject);
        }

        ins.UpdateData(data);

        return ins;
    }

    private void Load()
    {
       
    }

    /// <summary>
    /// Awake.
    /// </summary>
    private void Awake()
    {
        offsetSlot = 1;
        while (insList.Exists(i => i.offsetSlot == offsetSlot)) { offsetSlot++; }
        insList.Add(this);
        // Each new instance takes the lowest free slot and moves its model that many times -4000 down, for example 1 to -4000 and 2 to
        // -8000, so that each camera sees only its own model; removal in OnDestroy does not shift
        // existing instances.
        live2dParent.localPosition = new Vector3(0f,offsetSlot * HEIGHT_OFFSET,0f);
    }

    /// <summary>
    /// Start.
    /// </summary>
    private void Start()
    {
        // The 2000x2000 target has no depth buffer. The camera draws into it and the UITexture
        // shows the result, so the model appears only through this texture.
        renderTex = new RenderTexture(RENDER_TEX_SIZE, RENDER_TEX_SIZE, 0);
        renderTex.anisoLevel = 0;
        renderTex.format = RenderTextureFormat.ARGB32;
        camera.targetTexture = renderTex;
        texture.mainTexture = renderTex;
    }

    /// <summary>
    /// Update.
    /// </summary>
    private void Update()
    {
        // The idle animation is requested every frame with the current idle index, so changing it
        // in UpdateData takes effect on the next frame.
        live2d.playAnimationIdle(idleAnimationIndex);

        // リップシンク
        if (lipSyncFlag)
        {
            if (live2d.GetModel() != null)
            {
                live2d.GetModel().lipSyncFlag = true;
                // The factor is the reciprocal of the source volume: 0.5 gives 2.0, and a volume
                // of 0 is clamped to 0.001, giving 1000 instead of a division by zero.
                live2d.GetModel().SetLipValue(voiceSource, 1.0f / Mathf.Max(voiceSource.volume, MIN_VOLUME));
            }
        }
        else
        {
            if (live2d.GetModel() != null)
            {
                live2d.GetModel().lipSyncFlag = false;
            }
        }

        if (animeIndex != null && live2d.GetModel() != null)
        {
            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, camera.backgroundColor.ToString());
            live2d.playAnimation((int)animeIndex);
            animeIndex = null;
        }
    }

    private void OnDestroy()
    {
        // Removing this instance frees its slot for the next Awake. The render texture is released
        // and destroyed because it was created here in Start.
        insList.Remove(this);
        if (renderTex != null)
        {
            renderTex.Release();
            Destroy(renderTex);
        }
    }

}
