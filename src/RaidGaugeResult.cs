/*
 * Shows one frame's outcome from the gauge minigame: the character icon, the action caption, the
 * power digits, the judgement sprite and any rate boost. create instantiates the prefab under a
 * parent at the local origin with unit scale. setData then fills in the content and activates the
 * object, so it is called after create.
 */
using System;
using UnityEngine;

public class RaidGaugeResult : MonoBehaviour
{
  public Transform m_ServeLabel;

  public Transform m_ReceiveLabel;

  public Transform m_TossLabel;

  public Transform m_SpikeLabel;

  public Transform m_BlockLabel;

  [Space]
  public UISprite m_CharaSprite;

  public UISprite m_ResultSprite;

  public Transform m_PowerLabelParent;

  public UILabel m_SpecialUpLabel;

  public UISprite m_SpecialSprite;

  /// <summary>
  /// Set by setData at run time rather than in the inspector.
  /// </summary>
  [HideInInspector]
  public PointCountSprite m_PowerSprite;

  public RaidGaugeResult()
  {
  }

  public static RaidGaugeResult create(Transform _parent)
  {
    RaidGaugeResult raidGaugeResult = (RaidGaugeResult) UnityEngine.Object.Instantiate((UnityEngine.Object) Resources.Load<RaidGaugeResult>("Prefab/Raid/Dynamic/RaidGaugeResult"));
    // Assigning the parent keeps the world position, so local position and scale are reset
    // afterwards to place the result at the parent's origin.
    raidGaugeResult.transform.parent = _parent;
    raidGaugeResult.transform.localPosition = Vector3.zero;
    raidGaugeResult.transform.localScale = Vector3.one;
    return raidGaugeResult;
  }

  public void setData(int _masterCharaId, BattleDef.ActionType _type, int _power, BattleDef.TOUCH_ACTION_RESULT _result, float _charaRate, float _memoryRate)
  {
    // Icon sprite names are the id padded to three digits; for example, 12 gives "012", and id 0
    // swaps in the placeholder icon.
    this.m_CharaSprite.spriteName = _masterCharaId.ToString("000");
    if (_masterCharaId == 0)
      this.m_CharaSprite.spriteName = "CharaIcon_none";
    ((Component) this.m_ServeLabel).gameObject.SetActive(false);
    ((Component) this.m_ReceiveLabel).gameObject.SetActive(false);
    ((Component) this.m_TossLabel).gameObject.SetActive(false);
    ((Component) this.m_SpikeLabel).gameObject.SetActive(false);
    ((Component) this.m_BlockLabel).gameObject.SetActive(false);
    // All five captions are hidden above, so only the matching one shows; an action outside these
    // five leaves every caption hidden.
    switch (_type)
    {
      case BattleDef.ActionType.SERVE:
        ((Component) this.m_ServeLabel).gameObject.SetActive(true);
        break;
      case BattleDef.ActionType.RECEIVE:
        ((Component) this.m_ReceiveLabel).gameObject.SetActive(true);
        break;
      case BattleDef.ActionType.TOSS:
        ((Component) this.m_TossLabel).gameObject.SetActive(true);
        break;
      case BattleDef.ActionType.SPIKE:
        ((Component) this.m_SpikeLabel).gameObject.SetActive(true);
        break;
      case BattleDef.ActionType.BLOCK:
        ((Component) this.m_BlockLabel).gameObject.SetActive(true);
        break;
    }
    // Each call creates a new digit sprite under m_PowerLabelParent.
    this.m_PowerSprite = PointCountSprite.createPointCountSprite(this.m_PowerLabelParent, new Vector3());
    this.m_PowerSprite.setNum(_power);
    // A rate above 1 on either side switches to the boost digit style and shows the special-up
    // label and sprite; a rate of exactly 1 counts as no boost.
    if ((double) _charaRate > 1.0 || (double) _memoryRate > 1.0)
    {
      this.m_PowerSprite.changeDefaultName("power_boost_num_1_", true);
      ((Component) this.m_SpecialUpLabel).gameObject.SetActive(true);
      ((Component) this.m_SpecialSprite).gameObject.SetActive(true);
    }
    else
    {
      this.m_PowerSprite.changeDefaultName("power_num_1_", true);
      ((Component) this.m_SpecialUpLabel).gameObject.SetActive(false);
      ((Component) this.m_SpecialSprite).gameObject.SetActive(false);
    }
    this.m_SpecialUpLabel.text = string.Empty;
    // Memory text comes first, then the character text after a space; with only a character boost,
    // the text starts with that space.
    if ((double) _memoryRate > 1.0)
      this.m_SpecialUpLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/special_up_result_memory_fomart"), (object) _memoryRate);
    if ((double) _charaRate > 1.0)
    {
      UILabel specialUpLabel = this.m_SpecialUpLabel;
      specialUpLabel.text = specialUpLabel.text + " " + string.Format(ServerDefine.Instance.getString("raid_def/special_up_result_chara_fomart"), (object) _charaRate);
    }
    // The result value indexes the sprite name table; a result past its end keeps the current
    // sprite.
    if (BattleDef.TOUCH_ACTION_RESULT_LOG_SPRITE_NAME.Length > (int) _result)
    {
      this.m_ResultSprite.spriteName = BattleDef.TOUCH_ACTION_RESULT_LOG_SPRITE_NAME[(int) _result];
      this.m_ResultSprite.MakePixelPerfect();
    }
    ((Component) this).gameObject.SetActive(true);
  }

  private void Start()
  {
  }

  private void Update()
  {
  }
}
