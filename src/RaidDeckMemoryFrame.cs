/*
 * A single deck slot for one volleyball position that shows copies of a memory icon and a
 * character icon and works out a combined bonus multiplier for them. setMemory with ids looks up
 * the data, builds temporary icons and hands them to setMemory with icons. That overload destroys
 * any previous copies, clones the new icons under the two parents and recomputes m_SpecialRate
 * from the character bonus list and the memory's rate for the selected event. The static
 * m_MemorySetCb fires after every icon-based set. Callers read the result back through the id and
 * hand-type getters.
 */
using UnityEngine;

public class RaidDeckMemoryFrame : MonoBehaviour {
	public Transform m_MemoryParent;
	public Transform m_CharacterParent;
	public UILabel m_PosLabel;

	[HideInInspector]
	public MemoryData m_MemoryData;

	[HideInInspector]
	public CharaData m_CharaData;

	// メモリーをセットするとコールバック
	public static EventDelegate.Callback m_MemorySetCb;

	private MemoryIcon m_SetMemoryIcon;
	private CharacterIcon m_SetCharaIcon;
	/// <summary>
	/// Product of m_CharaRate and m_MemoryRate when each bonus applies, reset to 1 on every
	/// setMemory; for example, a character bonus of 1.5 and a memory rate of 2.0 give 3.0.
	/// </summary>
	public float m_SpecialRate = 1.0f;
	public float m_CharaRate = 1.0f;
	public float m_MemoryRate = 1.0f;

	public enum POSTYPE
	{
		BLOCK,
		SPIKE,
		TOSS,
		RECEIVE,
		SERVE,
	}

	public POSTYPE m_Type;

	/// <summary>
	/// SPIKE and any unlisted value both map to SPIKE.
	/// </summary>
	public BattleDef.ActionType getActionType() {
		switch (m_Type) {
		case POSTYPE.RECEIVE:
			return BattleDef.ActionType.RECEIVE;
		case POSTYPE.BLOCK:
			return BattleDef.ActionType.BLOCK;
		case POSTYPE.TOSS:
			return BattleDef.ActionType.TOSS;
		case POSTYPE.SERVE:
			return BattleDef.ActionType.SERVE;
		case POSTYPE.SPIKE:
		default:
			return BattleDef.ActionType.SPIKE;
		}
	}

	/// <summary>
	/// Unlisted values fall back to TOTAL.
	/// </summary>
	private SortDef.SortType getSortType() {
		switch (m_Type)
		{
		case POSTYPE.RECEIVE:
			return SortDef.SortType.RECEIVE;
		case POSTYPE.BLOCK:
			return SortDef.SortType.BLOCK;
		case POSTYPE.TOSS:
			return SortDef.SortType.TOSS;
		case POSTYPE.SERVE:
			return SortDef.SortType.SERVE;
		case POSTYPE.SPIKE:
			return SortDef.SortType.SPIKE;
		default:
			return SortDef.SortType.TOTAL;
		}
	}

	/// <summary>
	/// Folds variant actions into a slot: PINCH_SERVE counts as SERVE and TWO_ATTACK as TOSS, while
	/// any other action has no slot and yields null.
	/// </summary>
	public static POSTYPE? getPostype(BattleDef.ActionType type) {
		switch (type) {
		case BattleDef.ActionType.SERVE:
		case BattleDef.ActionType.PINCH_SERVE:
			return POSTYPE.SERVE;

		case BattleDef.ActionType.RECEIVE:
			return POSTYPE.RECEIVE;

		case BattleDef.ActionType.TOSS:
		case BattleDef.ActionType.TWO_ATTACK:
			return POSTYPE.TOSS;

		case BattleDef.ActionType.SPIKE:
			return POSTYPE.SPIKE;

		case BattleDef.ActionType.BLOCK:
			return POSTYPE.BLOCK;
		}
		return null;
	}

	/// <summary>
	/// Returns 0 when the slot holds no memory.
	/// </summary>
	public int getUserMemoryId() {
		if (null != m_MemoryData) {
			return m_MemoryData.userMemoryID;
		}
		return 0;
	}

	public int getCharaId() {
		if (null != m_CharaData) {
			return m_CharaData.masterCharaId;
		}
		return 0;
	}

    /// <summary>
    /// Defaults to RIGHT when no character is set.
    /// </summary>
    public Character.HandType getCharaHandType()
    {
        if (null != m_CharaData)
        {
            return m_CharaData.handType;
        }
        return Character.HandType.RIGHT;
    }

	// Use this for initialization
	void Start () {
		switch (m_Type) {
		case POSTYPE.SERVE:
			m_PosLabel.text = "SERVE";
			break;
		case POSTYPE.RECEIVE:
			m_PosLabel.text = "RECEIVE";
			break;
		case POSTYPE.TOSS:
			m_PosLabel.text = "TOSS";
			break;
		case POSTYPE.SPIKE:
			m_PosLabel.text = "SPIKE";
			break;
		case POSTYPE.BLOCK:
			m_PosLabel.text = "BLOCK";
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// The icons built here exist only to be cloned by the other overload and are destroyed
	/// afterwards. An id that is not found leaves that icon null, which clears that part of the
	/// slot. Only the first character whose masterCharaId matches is used.
	/// </summary>
	public void setMemory(int _userMemoryId, int _masterCharaId) {

		MemoryIcon memoryIcon = null;
		MemoryData _memoryData;
		if (AppMgr.memoryDataList.TryGetValue(_userMemoryId,out _memoryData)) {
			memoryIcon =  MemoryIcon.createInstance (null, Vector3.zero, Vector3.one,
				_memoryData, 
				MemoryIconDef.FrameType.CROSS, null);
			memoryIcon.startTextureUpdateLoad ();
		}

		CharacterIcon charaIcon = null;
		foreach (CharaData item in AppMgr.charaDataList.Values) {
			if (item.masterCharaId == _masterCharaId) {
				charaIcon = CharacterIcon.createCharacterIcon (null);
				charaIcon.changeCharaInfo (item);
				break;
			}
		}

		setMemory (memoryIcon, charaIcon);


		if (null != memoryIcon) {
			GameObject.Destroy(memoryIcon.gameObject);
		}
		if (null != charaIcon) {
			GameObject.Destroy(charaIcon.gameObject);
		}
	}

	/// <summary>
	/// The character is handled before the memory because the memory icon's displayed value uses
	/// the m_CharaRate set in the character step. The passed icons stay with the caller, and the
	/// slot keeps only its own clones.
	/// </summary>
	public void setMemory(MemoryIcon _icon, CharacterIcon _charaIcon) {
		// 全て生成しなおす
		if (m_SetMemoryIcon != null) {
			GameObject.Destroy(m_SetMemoryIcon.gameObject);
		}
		if (m_SetCharaIcon != null) {
			GameObject.Destroy(m_SetCharaIcon.gameObject);
		}

		// 基準は1
		m_SpecialRate = 1.0f;

		// キャラアイコンをセット
		m_CharaData = null;
		if (_charaIcon != null) {
			CharacterIcon charaIcon = (CharacterIcon)Instantiate(_charaIcon);

			charaIcon.transform.parent = m_CharacterParent;
			charaIcon.transform.localPosition = Vector3.zero;
			charaIcon.transform.localScale = Vector3.one;
			// The copy is for display only, so its collider is turned off and it cannot be tapped.
			charaIcon.GetComponent<BoxCollider>().enabled = false;
			charaIcon.changeViewStatus(SortDef.SortType.NULL_MAX);
			charaIcon.frameEffectEnable(false,"chara_icon_light");		

			m_CharaData=_charaIcon.charaData;

			m_SetCharaIcon = charaIcon;
            m_CharaRate = 1.0f;

			// 一致キャラの場合エフェクト
			if (RaidBattleWindow.m_CharaBonusList.ContainsKey(m_CharaData.masterCharaId)) {
				charaIcon.charaSpriteEffect.color=Color.red;
				charaIcon.charaSpriteEffect.gameObject.SetActive(true);
                // The bonus list maps masterCharaId to a multiplier, and that multiplier is folded
                // into m_SpecialRate.
                m_CharaRate = RaidBattleWindow.m_CharaBonusList[m_CharaData.masterCharaId];
				m_SpecialRate *= m_CharaRate;
			}
		}

		// メモリーアイコンをセット
		m_MemoryData=null;
		if (_icon != null) {
			MemoryIcon memoryIcon = (MemoryIcon)Instantiate(_icon);

			memoryIcon.transform.parent = m_MemoryParent;
			memoryIcon.transform.localPosition = Vector3.zero;
			memoryIcon.transform.localScale = Vector3.one;
			memoryIcon.GetComponent<BoxCollider>().enabled = false;

			memoryIcon.StartCoroutine(memoryIcon.loadMemoryTexture(_icon.memoryData.userMemoryID));

			float rate=1.0f;
			if (memoryIcon.memoryData.specialEffectRateList.ContainsKey(AppMgr.nowSelectedEventId)) {
				rate =memoryIcon.memoryData.specialEffectRateList[AppMgr.nowSelectedEventId];
			}
			// Shows the memory's event rate times the character rate, for example 2.0 × 1.5 = 3.0.
			memoryIcon.changeViewStatus (getSortType(),rate*m_CharaRate);

			// 特殊選手アイコンとライトを処理
			TweenScale scaltest = memoryIcon.SpecialIcon.gameObject.AddComponent<TweenScale>();
			// Ping-pongs the special icon between normal size and 1.5 times that size; the red
			// light pulses only while that icon is active.
			scaltest.to = new Vector3(1.5f, 1.5f);
			scaltest.from = Vector3.one;
			scaltest.style = UITweener.Style.PingPong;
			scaltest.animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
			if (memoryIcon.SpecialIcon.gameObject.activeSelf) {
				memoryIcon.lightEffect.MakePixelPerfect ();
				memoryIcon.lightEffect.gameObject.SetActive (true);
				memoryIcon.lightEffect.color = Color.red;
				TweenAlpha tweenAlpha = memoryIcon.lightEffect.gameObject.AddComponent<TweenAlpha> ();
				tweenAlpha.to = 0.4f;
				tweenAlpha.from = 1.0f;
				tweenAlpha.style = UITweener.Style.PingPong;
				tweenAlpha.animationCurve = AnimationCurve.EaseInOut (0, 0, 1, 1);
				tweenAlpha.duration = 0.2f;
			}

			// The data is taken from the source icon, not from the clone.
			m_MemoryData = _icon.memoryData;
			m_SetMemoryIcon = memoryIcon;
			// メモリーの特殊倍率が適用
			m_MemoryRate = 1.0f;
			if (m_MemoryData.specialEffectRateList.ContainsKey(AppMgr.nowSelectedEventId)) {
				m_MemoryRate = m_MemoryData.specialEffectRateList[AppMgr.nowSelectedEventId];
				m_SpecialRate *= m_MemoryRate;
			}
		}

		// 外部コールバック
		if (m_MemorySetCb != null) {
			m_MemorySetCb();
		}

	}
}
