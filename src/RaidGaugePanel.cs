/*
 * Runs the touch-gauge minigame for a raid attack. attack picks the serve or spike deck. For each
 * frame that holds memory data, it sets the captions, starts that character's voice in parallel,
 * spawns a gauge and waits for a tap or for the gauge to stop. The gauge's result and bonus scale
 * the frame's power, which is added to a running total, shown as a RaidGaugeResult in the matching
 * slot, and passed to the end callback at the end. playVoice keeps each loaded voice bundle in
 * m_voiceCollection, so a later call can tear down earlier voices before loading its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RaidGaugePanel : TweenWindow
{
  public delegate void EndCallBack(int _totalPower);

  public UILabel m_ActionLabel;

  public UIPanel m_SkillProdPanel;

  public Transform m_GaugeParent;

  public Transform m_GaugeProdParent;

  public Transform m_HandProdParent;

  public Transform m_ValueProdParent;

  public Transform m_TotalValueProdPraent;

  public List<Transform> m_ResultParents;

  public UILabel m_GaugeTextLabel;

  public List<RaidDeckMemoryFrame> m_SpikeDeck;

  public List<RaidDeckMemoryFrame> m_ServeDeck;

  public List<GameObject> m_LoadPrefab;

  /// <summary>
  /// Time.time when the current wait began; waitTapOrTime measures its optional time limit from
  /// here.
  /// </summary>
  private float m_TimeCnt;

  /// <summary>
  /// Voice bundles held by playVoice; each entry is added after its bundle loads and removed once
  /// its clip has played.
  /// </summary>
  private List<RaidBattleVoice.VoiceCollection> m_voiceCollection = new List<RaidBattleVoice.VoiceCollection>();

  /// <summary>
  /// Reset to zero at the start of each attack run, so it only counts the latest run.
  /// </summary>
  public int m_super_success_cnt;

  public RaidGaugePanel()
  {
  }

  /// <summary>
  /// Ends on the first mouse press, once _time seconds pass, or once _gauge stops playing; with
  /// both arguments null, only a press ends it.
  /// </summary>
  private IEnumerator waitTapOrTime(float? _time = null, RaidGauge _gauge = null)
  {
    this.m_TimeCnt = Time.time;
    // GetMouseButtonDown is true only in the frame of the press, so this delay keeps a press from
    // the starting frame from ending the wait.
    yield return new WaitForSeconds(0.1f);
    yield return new WaitUntil(() => Input.GetMouseButtonDown(0) || (_time.HasValue && Time.time - this.m_TimeCnt > _time.Value) || (_gauge != null && !_gauge.m_IsPlay));
  }

  /// <summary>
  /// Caption with the Japanese name over the English one; any other type gives an empty string.
  /// </summary>
  private string getLabelText(RaidDeckMemoryFrame.POSTYPE _type)
  {
    switch (_type)
    {
      case RaidDeckMemoryFrame.POSTYPE.SERVE:
        return "サーブ\nSERVE";
      case RaidDeckMemoryFrame.POSTYPE.RECEIVE:
        return "レシーブ\nRECEIVE";
      case RaidDeckMemoryFrame.POSTYPE.TOSS:
        return "トス\nTOSS";
      case RaidDeckMemoryFrame.POSTYPE.SPIKE:
        return "スパイク\nSPIKE";
      case RaidDeckMemoryFrame.POSTYPE.BLOCK:
        return "ブロック\nBLOCK";
      default:
        return string.Empty;
    }
  }

  /// <summary>
  /// Hint text comes from server-side definitions, one key per position type.
  /// </summary>
  private string getGaugeText(RaidDeckMemoryFrame.POSTYPE _type)
  {
    switch (_type)
    {
      case RaidDeckMemoryFrame.POSTYPE.SERVE:
        return ServerDefine.Instance.getString("raid_def/gauge_text_serve");
      case RaidDeckMemoryFrame.POSTYPE.RECEIVE:
        return ServerDefine.Instance.getString("raid_def/gauge_text_receive");
      case RaidDeckMemoryFrame.POSTYPE.TOSS:
        return ServerDefine.Instance.getString("raid_def/gauge_text_toss");
      case RaidDeckMemoryFrame.POSTYPE.SPIKE:
        return ServerDefine.Instance.getString("raid_def/gauge_text_spike");
      case RaidDeckMemoryFrame.POSTYPE.BLOCK:
        return ServerDefine.Instance.getString("raid_def/gauge_text_block");
      default:
        return string.Empty;
    }
  }

  /// <summary>
  /// Loads the voice bundle for _charaID, plays the clip for _action and unloads the bundle after
  /// the clip's length. Unless _interrupt is set, every voice still held in m_voiceCollection is
  /// destroyed and unloaded first, so a new voice cuts off the one before it.
  /// </summary>
  private IEnumerator playVoice(BattleDef.ActionType _action, int _charaID, bool _interrupt = false)
  {
    if (this.m_voiceCollection != null && !_interrupt)
    {
      foreach (RaidBattleVoice.VoiceCollection collection in this.m_voiceCollection)
      {
        if (collection.voiceList != null)
        {
          UnityEngine.Object.Destroy(collection.voiceList.gameObject);
          collection.voiceList = null;
          AssetBundleManager.UnloadAssetBundle(collection.voiceAsset.bundleName);
        }
      }
      Resources.UnloadUnusedAssets();
    }
    // Destroy takes effect at the end of the frame; waiting here lets the old voice objects go
    // before the new bundle loads.
    yield return new WaitForEndOfFrame();
    RaidBattleVoice.VoiceCollection voiceCol = new RaidBattleVoice.VoiceCollection();
    // Bundle and asset share one name, the prefix plus the id padded to three digits; for example,
    // id 7 gives the prefix plus "007".
    voiceCol.voiceAsset.bundleName = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + _charaID.ToString("d3");
    voiceCol.voiceAsset.name = BattleDef.TOUCH_ACTION_VOICE_AB_NAME + _charaID.ToString("d3");
    // Copy of the names taken before loading, used in the check after playback.
    ASSET tmpAssetData = default (ASSET);
    tmpAssetData.bundleName = voiceCol.voiceAsset.bundleName;
    tmpAssetData.name = voiceCol.voiceAsset.name;
    GameObject tempObj = null;
    yield return AssetLoader.Instance.DownloadCoroutine<GameObject>(tmpAssetData.bundleName, tmpAssetData.name, new AssetLoader.Callback<GameObject>(temp => tempObj = temp));
    GameObject voiceObj = UnityEngine.Object.Instantiate<GameObject>(tempObj);
    voiceCol.voiceList = voiceObj.GetComponent<VoiceList>();
    this.m_voiceCollection.Add(voiceCol);
    float voiceLength = 0.0f;
    if (voiceCol.voiceList.GetClip(BattleDef.VOICE_KEY_NAME[(int) _action]) != null)
    {
      AppMgr.getSceneBaseManager().objSound.PlaySE(voiceCol.voiceList.GetClip(BattleDef.VOICE_KEY_NAME[(int) _action]), true, 1f);
      voiceLength = voiceCol.voiceList.GetClip(BattleDef.VOICE_KEY_NAME[(int) _action]).length;
    }
    // With no clip for this action the length stays zero and cleanup follows at once.
    yield return new WaitForSeconds(voiceLength);
    // voiceList is already null here if a later call tore this entry down, and then nothing is
    // released twice.
    if (voiceCol.voiceList != null && voiceCol.voiceAsset.bundleName == tmpAssetData.bundleName)
    {
      UnityEngine.Object.Destroy(voiceCol.voiceList.gameObject);
      voiceCol.voiceList = null;
      AssetBundleManager.UnloadAssetBundle(voiceCol.voiceAsset.bundleName);
      Resources.UnloadUnusedAssets();
    }
    // Removed even when a later call already released it, so the entry does not stay in the list.
    this.m_voiceCollection.Remove(voiceCol);
    yield return 0;
  }

  /// <summary>
  /// 攻撃の種類のデッキ（スパイクチャンス:m_SpikeDeck / サーブチャンス:m_ServeDeck）を枠ごとにゲージで判定し、
  /// パワーの合計を _endCb に渡す。ドンピシャの回数は m_super_success_cnt に残る。
  /// </summary>
  public IEnumerator attack(RaidBattleWindow.ATTACK_TYPE _type, EndCallBack _endCb)
  {
    // Any type other than SERVE_CHANCE uses the spike deck.
    List<RaidDeckMemoryFrame> deck = _type == RaidBattleWindow.ATTACK_TYPE.SERVE_CHANCE ? this.m_ServeDeck : this.m_SpikeDeck;
    int totalPower = 0;
    this.m_super_success_cnt = 0;
    for (int i = 0; i < deck.Count; i++)
    {
      RaidDeckMemoryFrame frame = deck[i];
      // メモリーが無い枠は飛ばす
      if (frame.m_MemoryData == null)
        continue;
      BattleDef.ActionType action = frame.getActionType();
      this.m_ActionLabel.text = this.getLabelText(frame.m_Type);
      this.m_GaugeTextLabel.text = this.getGaugeText(frame.m_Type);
      // A character id of 0 means no character and plays no voice; the voice coroutine runs beside
      // the gauge and is not waited on.
      if (frame.getCharaId() != 0)
        this.StartCoroutine(this.playVoice(action, frame.getCharaId()));
      RaidGauge gauge = RaidGauge.create(this.m_GaugeParent, frame.m_Type);
      gauge.m_IsPlay = true;
      // タップか、ゲージの往復が終わるまで待つ
      yield return this.StartCoroutine(this.waitTapOrTime(null, gauge));
      // The gauge is stopped before its result and bonus are read.
      gauge.m_IsPlay = false;
      BattleDef.TOUCH_ACTION_RESULT result = gauge.getResult();
      if (result == BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS)
        this.m_super_success_cnt++;
      // メモリーとキャラの能力値にそれぞれの倍率を掛け、ゲージの判定倍率を掛ける
      float status = frame.m_MemoryData.memoryStatus.getActionStatus(action) * frame.m_MemoryRate;
      if (frame.m_CharaData != null)
        status += frame.m_CharaData.totalStatus.getActionStatus(action) * frame.m_CharaRate;
      // For example, memory status 100 at rate 1.5 plus character status 200 at rate 1 gives 350,
      // and a gauge bonus of 2 makes 700; the cast drops any fraction.
      int power = (int) (status * gauge.getBonus());
      totalPower += power;
      UnityEngine.Object.Destroy(gauge.gameObject);
      // Result slots follow the deck index, so a skipped frame leaves its slot empty, and a frame
      // past the last slot shows no result but still counts in the total.
      if (i < this.m_ResultParents.Count)
        RaidGaugeResult.create(this.m_ResultParents[i]).setData(frame.getCharaId(), action, power, result, frame.m_CharaRate, frame.m_MemoryRate);
    }
    // The callback still receives zero when every frame was skipped.
    if (_endCb != null)
      _endCb(totalPower);
  }

  private void Start()
  {
  }

  private void Update()
  {
  }
}
