/*
 * Drives a raid boss screen where the player builds a deck of memories and attacks a boss. setData
 * reads a server JSON dictionary to fill the boss art, HP, level, AP, deck frames and marquees,
 * then starts the boss appearance. tapStartButton checks AP, plays the attack production, runs the
 * gauge panel and posts the result to raid/start; webCallBackStart animates HP and AP and branches
 * on the boss state, and reload calls raid/top, which comes back through setData without touching
 * the deck. The deck can be filled frame by frame, auto-filled or cleared, and checkStart enables
 * the start button only once every frame holds a memory. Sorting reads the static m_NowPosType and
 * AppMgr.nowSelectedEventId, and auto-fill reads the static m_CharaBonusList, so these must be set
 * before those paths run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaidBattleWindow : TweenWindow
{
	/// <summary>
	/// Values come from the server's integer "attack_type" by a plain cast, so 1 is SPIKE_CHANCE
	/// and 2 is SERVE_CHANCE. The value is passed to RaidStartProd and to the gauge panel's attack.
	/// </summary>
	public enum ATTACK_TYPE
	{
		SPIKE_CHANCE = 1, 
		SERVE_CHANCE
	}

	public GameObject m_SpikeChance;

	public GameObject m_ServeChance;

	public UILabel m_AmountTimeLabel;

	public UILabel m_ExplanatoryLabel;

	public ABTexture m_BgImage;

	public List<ABTexture> m_BossImages;

	public UIWidget m_BossImageReset;

	public List<UILabel> m_BossLvLabels;

	/// <summary>
	/// HP fraction at or below which the bar's fore widget gets a ping-pong alpha tween; with 0.3,
	/// a boss at 300 of 1000 HP blinks.
	/// </summary>
	public float m_BossBlinkRange = 0.3f;

	public UILabel m_BossHpLabel;

	public ProgressUpdateBar m_BossHpBar;

	public UIWidget m_BossBarFore;

	public UITweener m_BossDamageTween;

	public TweenWindow m_BossDieTweens;

	public TweenWindow m_BossBornTweens;

	public List<Transform> m_BossBornTweensReset;

	public UILabel m_BossNameLabel;

	public UISprite m_BossBornSchoolImage;

	public UIPanel m_SkillProdPanel;

	public UILabel m_StartButtonApLabel;

	public ProgressUpdateBar m_StartButtonApBar;

	public UILabel m_UseApLabel;

	public List<UIWidget> m_StartButtonWidgets;

	public List<Color> m_StartButtonColors;

	public UIButton m_StartButton;

	/// <summary>
	/// Mirrors the start button's current state so setStartButtonActive shifts the widget colours
	/// only on a real change. It starts true, so the first call with false darkens the button.
	/// </summary>
	private bool m_StartButtonEnable = true;

	public RaidGaugePanel m_RaidGaugePanel;

	public RaidDeckMemorySelect m_MemorySelect;

	public List<RaidDeckMemoryFrame> m_Frames;

	public GameObject m_FillCol;

	public Gradient m_BossHpColor;

	public MarqueeObj m_MemberMarquee;

	public MarqueeObj m_BonusMarquee;

	private int m_EventId;

	private long m_BossId;

	/// <summary>
	/// Last known boss HP; webCallBackStart uses it as the start of the HP animation before
	/// overwriting it.
	/// </summary>
	private int m_BossHp;

	private ATTACK_TYPE m_AttackType;

	private System.DateTime m_EndDate;

	private int m_LimitSecond;

	private int m_UseAp;

	private float m_SpecialRate;

	/// <summary>
	/// Set to true when setData stops early because the event or boss has ended.
	/// </summary>
	private bool m_BossStop;

	/// <summary>
	/// Static because SortMemory is a static comparison with no extra parameter; it must be set to
	/// a list's position before that list is sorted.
	/// </summary>
	private static RaidDeckMemoryFrame.POSTYPE m_NowPosType;

	public UITweener m_FadeTween;

	/// <summary>
	/// playBornProd waits until this is true before playing the appearance tweens.
	/// </summary>
	public bool m_SceneLoaded;

	/// <summary>
	/// Maps character id to bonus rate from "chara_special_up_rate"; it is rebuilt on each setData,
	/// and for a duplicate id the first rate wins. Auto-fill treats ids missing from it as rate 1.
	/// </summary>
	public static Dictionary<int, float> m_CharaBonusList = new Dictionary<int, float>();

	public ABSprite m_RewardReciveBtn;

	public WidgetHueChange m_BgHue;

	/// <summary>
	/// Clearing the boss textures makes playBornProd wait until setData's new texture names have
	/// loaded.
	/// </summary>
	public void Awake()
	{
		foreach (ABTexture m_BossImage in m_BossImages)
		{
			m_BossImage.mainTexture = null;
		}
	}

	/// <summary>
	/// Waits for every boss texture to be non-null, for m_SceneLoaded and for
	/// ABTexture.isDisplayComp, then rewinds the show tweens and plays them. When they finish, the
	/// fade tween plays from its start. Turning the reset widget white undoes the transparent
	/// colour set on a time out.
	/// </summary>
	public IEnumerator playBornProd()
	{
		foreach (ABTexture texture in m_BossImages)
		{
			yield return new WaitUntil(() => texture.mainTexture != null);
		}

		yield return new WaitUntil(() => m_SceneLoaded);
		yield return new WaitUntil(() => ABTexture.isDisplayComp());

		foreach (UITweener tween in m_BossBornTweens.ShowTweens)
		{
			tween.tweenFactor = 0f;
			tween.Sample(0f, false);
		}
		m_BossImageReset.color = Color.white;
		m_BossBornTweens.Show(delegate
		{
			m_FadeTween.tweenFactor = 0f;
			m_FadeTween.PlayForward();
		});

		// Runs as soon as Show is called, not when the tweens finish.
		foreach (Transform trans in m_BossBornTweens.transform)
		{
			trans.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Maps the frame's position to the action types the memory picker may offer: TOSS allows
	/// two-attack and toss, and SERVE allows serve and pinch serve. Any other position gives an
	/// empty list.
	/// </summary>
	public void tapMemoryFrame(RaidDeckMemoryFrame frame)
	{
		List<BattleDef.ActionType> list = new List<BattleDef.ActionType>();
		switch (frame.m_Type)
		{
			case RaidDeckMemoryFrame.POSTYPE.RECEIVE:
				list.Add(BattleDef.ActionType.RECEIVE);
				break;
			case RaidDeckMemoryFrame.POSTYPE.BLOCK:
				list.Add(BattleDef.ActionType.BLOCK);
				break;
			case RaidDeckMemoryFrame.POSTYPE.TOSS:
				list.Add(BattleDef.ActionType.TWO_ATTACK);
				list.Add(BattleDef.ActionType.TOSS);
				break;
			case RaidDeckMemoryFrame.POSTYPE.SERVE:
				list.Add(BattleDef.ActionType.SERVE);
				list.Add(BattleDef.ActionType.PINCH_SERVE);
				break;
			case RaidDeckMemoryFrame.POSTYPE.SPIKE:
				list.Add(BattleDef.ActionType.SPIKE);
				break;
		}
		m_MemorySelect.SetData(list, frame);
	}

	/// <summary>
	/// Fills the screen from raid/top data. _deckUpdate is false when the call comes through
	/// webCallBackTop, which keeps the frames as the player set them and skips the setup guide.
	/// </summary>
	public void setData(Dictionary<string, object> _jsonData, bool _deckUpdate = true)
	{
		// An event id of 0 or less, or a positive end flag, shows the end message and goes back on
		// OK. The method returns before any view is filled.
		if (System.Convert.ToInt32(_jsonData["event_id"]) <= 0 || System.Convert.ToInt32(_jsonData["event_end_flag"]) > 0)
		{
			MessageBox messageBox = MessageBox.Create(UIRoot.list[0].transform, MessageBoxDef.MessageBoxType.OK, ServerDefine.Instance.getString("raid_def/end_text"), "確認", true);
			messageBox.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
			{
				SceneMgr sceneBaseManager2 = AppMgr.getSceneBaseManager();
				sceneBaseManager2.backScene(true);
			});
			m_BossStop = true;
			return;
		}
		// A defeated boss is handled the same way, with its own message.
		if (System.Convert.ToInt32(_jsonData["clear_flag"]) != 0)
		{
			MessageBox messageBox2 = MessageBox.Create(UIRoot.list[0].transform, MessageBoxDef.MessageBoxType.OK, ServerDefine.Instance.getString("raid_def/boss_end_text"), "確認", true);
			messageBox2.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
			{
				SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
				sceneBaseManager.backScene(true);
			});
			m_BossStop = true;
			return;
		}

		// The reward button is hidden unless the key is present and converts to true.
		m_RewardReciveBtn.gameObject.SetActive(false);
		if (_jsonData.ContainsKey("boss_reward_get_flag") && System.Convert.ToBoolean(_jsonData["boss_reward_get_flag"]))
		{
			m_RewardReciveBtn.gameObject.SetActive(true);
		}

		m_EndDate = System.Convert.ToDateTime(_jsonData["boss_limit_time"]);
		m_LimitSecond = System.Convert.ToInt32(_jsonData["boss_limit_time_allsecond"]);
		// Every boss image gets the same character id, and the texture names below fall back to
		// fixed defaults when the server omits them.
		foreach (ABTexture bossImage in m_BossImages)
		{
			bossImage.enabled = true;
			bossImage.charaID = System.Convert.ToInt32(_jsonData["chara_event"]);
		}
		if (_jsonData.ContainsKey("boss_image_name"))
		{
			foreach (ABTexture bossImage2 in m_BossImages)
			{
				bossImage2.textureName = System.Convert.ToString(_jsonData["boss_image_name"]);
			}
		}
		else
		{
			foreach (ABTexture bossImage3 in m_BossImages)
			{
				bossImage3.textureName = "001";
			}
		}
		if (_jsonData.ContainsKey("bg_image_name"))
		{
			m_BgImage.textureName = System.Convert.ToString(_jsonData["bg_image_name"]);
		}
		else
		{
			m_BgImage.textureName = "02001";
		}

		m_BgHue.m_Hue = System.Convert.ToInt32(_jsonData["boss_bg_color"]);

		// The school id is zero-padded to two digits, so 7 appends "07" to the sprite prefix.
		m_BossBornSchoolImage.spriteName = BattleDef.TOUCH_ACTION_CUTIN_SCHOOL_SPRITE_NAME + System.Convert.ToInt32(_jsonData["boss_school_id"]).ToString("d2");
		m_BossHp = System.Convert.ToInt32(_jsonData["boss_hp_point"]);
		int bossHpMax = System.Convert.ToInt32(_jsonData["boss_hp_point_max"]);
		updateHpView(m_BossHp, bossHpMax);
		foreach (UILabel m_BossLvLabel in m_BossLvLabels)
		{
			m_BossLvLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/lv_format"), System.Convert.ToInt32(_jsonData["boss_lv"]), System.Convert.ToInt32(_jsonData["boss_lv_max"]));
		}
		m_BossNameLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/boss_start_name"), System.Convert.ToString(_jsonData["boss_name"]));
		m_UseAp = System.Convert.ToInt32(_jsonData["use_ap"]);
		m_UseApLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/cost_label_format"), m_UseAp);
		m_BossId = System.Convert.ToInt64(_jsonData["appear_id"]);
		m_EventId = System.Convert.ToInt32(_jsonData["event_id"]);
		AppMgr.nowSelectedEventId = m_EventId;
		m_StartButtonApLabel.text = string.Format("AP {0}/{1}", AppMgr.userData.apNow, AppMgr.userData.apMax);
		// For example, 30 of 120 AP gives a bar value of 0.25.
		m_StartButtonApBar.setValue((float)AppMgr.userData.apNow / (float)AppMgr.userData.apMax);
		// Cleared before filling so bonuses from a previous boss do not carry over.
		m_CharaBonusList.Clear();
		foreach (IDictionary item in (IList)_jsonData["chara_special_up_rate"])
		{
			int key = System.Convert.ToInt32(item["chara_id"]);
			if (!m_CharaBonusList.ContainsKey(key))
			{
				m_CharaBonusList.Add(key, System.Convert.ToSingle(item["rate"]));
			}
		}
		// deckEmpty stays true only when the deck is reloaded and every slot comes back with memory
		// id 0. An empty deck then opens the setup guide.
		bool deckEmpty = true;
		if (_deckUpdate)
		{
			int slotNo = 1;
			// Slot keys are numbered from 1 in m_Frames order ("deck_memory_id1",
			// "deck_chara_id1", …). addFormDeck sends the deck back in the same order.
			foreach (RaidDeckMemoryFrame frame in m_Frames)
			{
				int memoryId = System.Convert.ToInt32(_jsonData["deck_memory_id" + slotNo]);
				int charaId = System.Convert.ToInt32(_jsonData["deck_chara_id" + slotNo]);
				if (memoryId != 0)
				{
					deckEmpty = false;
				}
				frame.setMemory(memoryId, charaId);
				slotNo++;
			}
		}
		else
		{
			deckEmpty = false;
		}
		m_AttackType = (ATTACK_TYPE)System.Convert.ToInt32(_jsonData["attack_type"]);
		string memberText = System.Convert.ToString(_jsonData["battle_member_text"]);
		if (!string.IsNullOrEmpty(memberText))
		{
			// BBCode is stripped from the server text before the NGUI colour tag is prefixed.
			m_MemberMarquee.textLabel.text = "[3B3B3BFF]" + Utility.RemoveBBCodes(memberText);
			m_MemberMarquee.startMarquee();
			m_MemberMarquee.gameObject.SetActive(true);
		}
		else
		{
			// With no member text, the placeholder is set and started but the marquee stays
			// hidden.
			m_MemberMarquee.textLabel.text = "[3B3B3BFF]" + ServerDefine.Instance.getString("raid_def/member_marquee_empty_text");
			m_MemberMarquee.startMarquee();
			m_MemberMarquee.gameObject.SetActive(false);
		}
		// This must come before specialMarqueeSetting, which does nothing while the bonus marquee
		// is inactive.
		if (AppMgr.m_GuildBetaFlag == 1 || (_jsonData.ContainsKey("special_up_exist_check") && System.Convert.ToInt32(_jsonData["special_up_exist_check"]) == 0))
		{
			m_BonusMarquee.gameObject.SetActive(false);
		}
		else
		{
			m_BonusMarquee.gameObject.SetActive(true);
		}
		specialMarqueeSetting();
		StartCoroutine(playBornProd());
		if (deckEmpty)
		{
			guideMemorySet();
		}
	}

	/// <summary>
	/// Writes the HP label with digit grouping and sets the bar ratio, and evaluates the colour
	/// gradient at the fraction already lost. At 250 of 1000 the ratio is 0.25 and the gradient is
	/// read at 0.75. Since 0.25 ≤ 0.3, a TweenAlpha is added, unless one already exists. Above the
	/// threshold, every TweenAlpha on the widget is destroyed.
	/// </summary>
	public void updateHpView(int _nowHp, int _maxHp)
	{
		m_BossHpLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/hp_format"), _nowHp.ToString("N0"), _maxHp.ToString("N0"));
		m_BossHpBar.setValue((float)_nowHp / (float)_maxHp);
		m_BossBarFore.color = m_BossHpColor.Evaluate(1f - (float)_nowHp / (float)_maxHp);
		if ((float)_nowHp / (float)_maxHp <= m_BossBlinkRange)
		{
			if (m_BossBarFore.gameObject.GetComponent<TweenAlpha>() == null)
			{
				TweenAlpha tweenAlpha = m_BossBarFore.gameObject.AddComponent<TweenAlpha>();
				tweenAlpha.from = 1f;
				tweenAlpha.to = 0.6f;
				tweenAlpha.duration = 0.6f;
				tweenAlpha.style = UITweener.Style.PingPong;
			}
		}
		else
		{
			TweenAlpha[] components = m_BossBarFore.gameObject.GetComponents<TweenAlpha>();
			foreach (TweenAlpha tweenAlpha2 in components)
			{
				if (tweenAlpha2 != null)
				{
					Object.Destroy(tweenAlpha2);
				}
			}
		}
	}

	/// <summary>
	/// Groups every owned memory by the position of its skill's action type and skips memories that
	/// map to no position. calcTotalPower runs first so the default sort sees a current total. Each
	/// list is sorted after m_NowPosType is set to its key, because SortMemory reads that field.
	/// </summary>
	private Dictionary<RaidDeckMemoryFrame.POSTYPE, List<MemoryData>> getPostypeMemoryList()
	{
		Dictionary<RaidDeckMemoryFrame.POSTYPE, List<MemoryData>> memoriesByPos = new Dictionary<RaidDeckMemoryFrame.POSTYPE, List<MemoryData>>();
		foreach (MemoryData memory in AppMgr.memoryDataList.Values)
		{
			memory.memoryStatus.calcTotalPower();
			RaidDeckMemoryFrame.POSTYPE? postype = RaidDeckMemoryFrame.getPostype(memory.skillData.actionType);
			if (!postype.HasValue)
			{
				continue;
			}
			if (!memoriesByPos.ContainsKey(postype.Value))
			{
				memoriesByPos.Add(postype.Value, new List<MemoryData>());
			}
			memoriesByPos[postype.Value].Add(memory);
		}
		foreach (RaidDeckMemoryFrame.POSTYPE key in memoriesByPos.Keys)
		{
			m_NowPosType = key;
			memoriesByPos[key].Sort(SortMemory);
		}
		return memoriesByPos;
	}

	/// <summary>
	/// Orders memories by descending position stat times the current event's special rate, with
	/// nulls first. For example, a block 100 at rate 1.5 scores 150 and a block 120 with no rate
	/// scores 120, so 120.CompareTo(150) is negative and the first memory sorts ahead.
	/// </summary>
	private static int SortMemory(MemoryData _a, MemoryData _b)
	{
		if (_a == null)
		{
			if (_b == null)
			{
				return 0;
			}
			return -1;
		}
		if (_b == null)
		{
			return 1;
		}
		float rateA;
		// TryGetValue leaves 0 for a missing event id, and the checks below turn 0 or any negative
		// rate into 1.
		_a.specialEffectRateList.TryGetValue(AppMgr.nowSelectedEventId, out rateA);
		float rateB;
		_b.specialEffectRateList.TryGetValue(AppMgr.nowSelectedEventId, out rateB);
		if (rateA <= 0f)
		{
			rateA = 1f;
		}
		if (rateB <= 0f)
		{
			rateB = 1f;
		}
		switch (m_NowPosType)
		{
			case RaidDeckMemoryFrame.POSTYPE.BLOCK:
			{
				return (_b.memoryStatus.getBlockStatus() * rateB).CompareTo(_a.memoryStatus.getBlockStatus() * rateA);
			}
			case RaidDeckMemoryFrame.POSTYPE.RECEIVE:
			{
				return (_b.memoryStatus.getReceiveStatus() * rateB).CompareTo(_a.memoryStatus.getReceiveStatus() * rateA);
			}
			case RaidDeckMemoryFrame.POSTYPE.SERVE:
			{
				return (_b.memoryStatus.getServeStatus() * rateB).CompareTo(_a.memoryStatus.getServeStatus() * rateA);
			}
			case RaidDeckMemoryFrame.POSTYPE.SPIKE:
			{
				return (_b.memoryStatus.getSpikeStatus() * rateB).CompareTo(_a.memoryStatus.getSpikeStatus() * rateA);
			}
			case RaidDeckMemoryFrame.POSTYPE.TOSS:
			{
				return (_b.memoryStatus.getTossStatus() * rateB).CompareTo(_a.memoryStatus.getTossStatus() * rateA);
			}
			default:
			{
				return (_b.memoryStatus.totalPower * rateB).CompareTo(_a.memoryStatus.totalPower * rateA);
			}
		}
	}

	/// <summary>
	/// Called every frame from Update. A negative remainder shows "0:0" in red. Under an hour only
	/// minutes and seconds are shown; otherwise whole hours are floored from TotalHours. So 1 h 5
	/// min 9 s shows 1, "05", "09", and 25 hours shows 25 rather than days.
	/// </summary>
	private void updateAmountTime()
	{
		System.TimeSpan timeSpan = m_EndDate - AppMgr.nowDateTime;
		if (timeSpan.TotalSeconds < 0.0)
		{
			m_AmountTimeLabel.text = "[ff0000]0:0";
			return;
		}
		if (timeSpan.TotalHours < 1.0)
		{
			m_AmountTimeLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/amount_time_format"), timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
		}
		else
		{
			m_AmountTimeLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/amount_time_h_format"), Mathf.FloorToInt((float)timeSpan.TotalHours), timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
		}
	}

	/// <summary>
	/// The callback is a static field on RaidDeckMemoryFrame, so a frame's memory change reruns
	/// checkStart and the bonus marquee. The last window to run Start owns it.
	/// </summary>
	private void Start()
	{
		RaidDeckMemoryFrame.m_MemorySetCb = delegate
		{
			checkStart();
			specialMarqueeSetting();
		};
	}

	/// <summary>
	/// The button is disabled with the deck prompt first, and the method returns at the first frame
	/// without memory data. Only a full deck reaches the enable step and the attack prompt.
	/// </summary>
	private void checkStart()
	{
		setStartButtonActive(false);
		m_ExplanatoryLabel.text = ServerDefine.Instance.getString("raid_def/explanatory_text_deck");
		foreach (RaidDeckMemoryFrame frame in m_Frames)
		{
			if (frame.m_MemoryData == null)
			{
				return;
			}
		}
		setStartButtonActive(true);
		m_ExplanatoryLabel.text = ServerDefine.Instance.getString("raid_def/explanatory_text_attack");
	}

	private void Update()
	{
		updateAmountTime();
	}

	/// <summary>
	/// Field names are numbered from 1 in frame order to match the "deck_memory_id" keys read in
	/// setData.
	/// </summary>
	private void addFormDeck(WWWForm _form)
	{
		int slotNo = 1;
		foreach (RaidDeckMemoryFrame frame in m_Frames)
		{
			_form.AddField("memory_id" + slotNo, frame.getUserMemoryId());
			_form.AddField("chara_id" + slotNo, frame.getCharaId());
			slotNo++;
		}
	}

	/// <summary>
	/// Both buttons hide the box and then call cb. OK also starts deckSetGuide, which walks the
	/// player through every frame. The box is parented to the fade tween's transform.
	/// </summary>
	public void guideMemorySet(EventDelegate.Callback cb = null)
	{
		MessageBox box = MessageBox.Create(m_FadeTween.transform, MessageBoxDef.MessageBoxType.CANCEL_OK, ServerDefine.Instance.getString("raid_def/memory_set_guide_popup_text"), "確認", true);
		box.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, delegate
		{
			box.hideAnimation();
			if (cb != null)
			{
				cb();
			}
		});
		box.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
		{
			StartCoroutine(deckSetGuide());
			box.hideAnimation();
			if (cb != null)
			{
				cb();
			}
		});
	}

	/// <summary>
	/// On OK, every frame is cleared and then each frame takes the first memory, in its position's
	/// sorted list, that is not yet in the deck and has a free non-zero character. That memory's
	/// highest-bonus character is chosen. _first only changes the prompt text.
	/// </summary>
	public void tapAutoSetButton(bool _first = false, EventDelegate.Callback cb = null)
	{
		MessageBox box = MessageBox.Create(base.transform, MessageBoxDef.MessageBoxType.CANCEL_OK, _first ? ServerDefine.Instance.getString("raid_def/first_deck_auto_select_text") : ServerDefine.Instance.getString("raid_def/deck_auto_select_text"), "確認", true);
		box.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, delegate
		{
			box.hideAnimation();
			if (cb != null)
			{
				cb();
			}
		});
		box.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
		{
			// Built when OK is pressed, so it reflects the current memory data and event id.
			Dictionary<RaidDeckMemoryFrame.POSTYPE, List<MemoryData>> memoriesByPos = getPostypeMemoryList();
			foreach (RaidDeckMemoryFrame frame in m_Frames)
			{
				frame.setMemory(null, null);
			}
			// placedMemoryIds holds the memory ids already placed and placedCharaIds the character
			// ids already placed. They are indexed by placedCount, the count of filled frames, which
			// is at most six.
			int[] placedMemoryIds = new int[6];
			int[] placedCharaIds = new int[6];
			int placedCount = 0;
			foreach (RaidDeckMemoryFrame frame2 in m_Frames)
			{
				if (!memoriesByPos.ContainsKey(frame2.m_Type))
				{
					frame2.setMemory(null, null);
					continue;
				}
				foreach (MemoryData item in memoriesByPos[frame2.m_Type])
				{
					List<KeyValuePair<int, float>> list = new List<KeyValuePair<int, float>>();
					list.Add(new KeyValuePair<int, float>(item.setCharaId1, m_CharaBonusList.ContainsKey(item.setCharaId1) ? m_CharaBonusList[item.setCharaId1] : 1f));
					list.Add(new KeyValuePair<int, float>(item.setCharaId2, m_CharaBonusList.ContainsKey(item.setCharaId2) ? m_CharaBonusList[item.setCharaId2] : 1f));
					list.Add(new KeyValuePair<int, float>(item.setCharaId3, m_CharaBonusList.ContainsKey(item.setCharaId3) ? m_CharaBonusList[item.setCharaId3] : 1f));
					list.Add(new KeyValuePair<int, float>(item.setCharaId4, m_CharaBonusList.ContainsKey(item.setCharaId4) ? m_CharaBonusList[item.setCharaId4] : 1f));
					list.Add(new KeyValuePair<int, float>(item.setCharaId5, m_CharaBonusList.ContainsKey(item.setCharaId5) ? m_CharaBonusList[item.setCharaId5] : 1f));
					list.Add(new KeyValuePair<int, float>(item.setCharaId6, m_CharaBonusList.ContainsKey(item.setCharaId6) ? m_CharaBonusList[item.setCharaId6] : 1f));
					// Orders the memory's six characters from highest bonus rate to lowest; with
					// rates 1, 1.2 and 1, the 1.2 character is tried first.
					list.Sort((KeyValuePair<int, float> a, KeyValuePair<int, float> b) => (!(b.Value - a.Value < 0f)) ? 1 : (-1));
					int memoryPlaced = 0;
					int charaTaken = 0;
					int charaId = 0;
					// Unused entries of placedMemoryIds are 0, and only the first placedCount
					// entries hold placed ids.
					for (int i = 0; i < 6; i++)
					{
						if (placedMemoryIds[i] == item.userMemoryID)
						{
							memoryPlaced = 1;
						}
					}
					if (memoryPlaced == 0)
					{
						// Takes the first character not yet in the deck, ignoring id 0 (an empty
						// character slot). charaTaken stays 1 only when every character checked was
						// already taken.
						for (int j = 0; j < 6; j++)
						{
							charaTaken = 0;
							for (int k = 0; k < 6; k++)
							{
								if (placedCharaIds[k] == list[j].Key)
								{
									charaTaken = 1;
								}
							}
							if (charaTaken == 0 && list[j].Key != 0)
							{
								charaId = list[j].Key;
								break;
							}
						}
					}
					// Places the memory only when it is new and the scan ended with charaTaken 0.
					// break moves on to the next frame, and a frame that finds no match stays
					// empty from the clearing above.
					if (memoryPlaced == 0 && charaTaken == 0)
					{
						placedMemoryIds[placedCount] = item.userMemoryID;
						placedCharaIds[placedCount] = charaId;
						placedCount++;
						frame2.setMemory(item.userMemoryID, charaId);
						break;
					}
				}
			}
			box.hideAnimation();
			if (cb != null)
			{
				cb();
			}
		});
	}

	/// <summary>
	/// On OK, every frame is emptied; Cancel only hides the box.
	/// </summary>
	public void tapDeckClearButton()
	{
		MessageBox box = MessageBox.Create(base.transform, MessageBoxDef.MessageBoxType.CANCEL_OK, ServerDefine.Instance.getString("raid_def/deck_clear_text"), "確認", true);
		box.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL, delegate
		{
			box.hideAnimation();
		});
		box.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
		{
			foreach (RaidDeckMemoryFrame frame in m_Frames)
			{
				frame.setMemory(null, null);
			}
			box.hideAnimation();
		});
	}

	/// <summary>
	/// Ignored while the gauge panel is showing. With too little AP, the AP recovery window opens
	/// and updateAp runs when the header's result closes. Otherwise m_FillCol is activated and the
	/// attack sequence starts.
	/// </summary>
	public void tapStartButton()
	{
		if (m_RaidGaugePanel.isShow)
		{
			return;
		}
		if (AppMgr.userData.apNow < m_UseAp)
		{
			SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
			sceneBaseManager.header.openAPRecoveryWindow(MasterDataItem.ItemType.RECOVERY_AP);
			EventDelegate.Add(sceneBaseManager.header.m_ApResultCloseCb, delegate
			{
				updateAp();
			});
		}
		else
		{
			m_FillCol.SetActive(true);
			StartCoroutine(startGauge());
		}
	}

	/// <summary>
	/// Waits for the attack production and then swaps this window for the gauge panel. The gauge's
	/// callback receives the power and opens the loading indicator. It posts the boss id, power, AP
	/// cost, super-success count and deck to raid/start. The window comes back and the panel hides
	/// right away, without waiting for the response.
	/// </summary>
	private IEnumerator startGauge()
	{
		yield return StartCoroutine(playAttackProd());
		Hide();
		m_RaidGaugePanel.Show();
		StartCoroutine(m_RaidGaugePanel.attack(m_AttackType, delegate(int power)
		{
			SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
			sceneBaseManager.openCircleLoading(0.502f);
			WWWForm form = new WWWForm();
			WebClient component = WebClient.GetComponent();
			form.AddField("id", m_BossId.ToString());
			form.AddField("total_value", power);
			form.AddField("use_ap", m_UseAp);
			form.AddField("super_success_cnt", m_RaidGaugePanel.m_super_success_cnt);
			addFormDeck(form);
			component.callWebApi(AppMgr.GetWebServerApiAddr() + "raid/start", webCallBackStart, form);
			Show();
			m_RaidGaugePanel.Hide();
		}));
	}

	/// <summary>
	/// The old m_BossHp must be read by the bar and the label roll before it is overwritten. Both
	/// animate over one second toward now_hp.
	/// </summary>
	public void webCallBackStart(string _text)
	{
		Dictionary<string, object> dictionary = (Dictionary<string, object>)MiniJSON.Json.Deserialize(_text);
		RaidDef.ResultBossState resultBossState = (RaidDef.ResultBossState)System.Convert.ToInt32(dictionary["end_flg"]);
		SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
		int num = System.Convert.ToInt32(dictionary["now_hp"]);
		int num2 = System.Convert.ToInt32(dictionary["hp_max"]);
		m_BossHpBar.valueUpdateStart(0f, 1f, m_BossHp, num, num2);
		Coroutine bossHpUpdateCol = StartCoroutine(hpLabelRoll(m_BossHp, num, num2, 1f));
		m_BossHp = num;
		int num3 = System.Convert.ToInt32(dictionary["now_ap"]);
		m_StartButtonApLabel.text = string.Format("AP {0}/{1}", num3, AppMgr.userData.apMax);
		// The AP bar animates from the stored apNow, so that value is updated only afterwards.
		m_StartButtonApBar.valueUpdateStart(0f, 1f, AppMgr.userData.apNow, num3, AppMgr.userData.apMax);
		AppMgr.userData.apNow = num3;
		sceneBaseManager.header.updateApi();
		// The server may switch the attack type for the next attack; without the key the current
		// type stays.
		if (dictionary.ContainsKey("attack_type"))
		{
			m_AttackType = (ATTACK_TYPE)System.Convert.ToInt32(dictionary["attack_type"]);
		}
		switch (resultBossState)
		{
			// Clearing onFinished before adding keeps callbacks from earlier hits from piling up.
			// When the damage tween ends, m_FillCol is hidden and the header status is refreshed.
			case RaidDef.ResultBossState.NOT_END:
				sceneBaseManager.objSound.PlaySE(11, true);
				m_BossDamageTween.tweenFactor = 0f;
				m_BossDamageTween.PlayForward();
				m_BossDamageTween.onFinished.Clear();
				EventDelegate.Add(m_BossDamageTween.onFinished, delegate
				{
					m_FillCol.SetActive(false);
					sceneBaseManager.header.updateStatus();
				});
				break;
			case RaidDef.ResultBossState.END:
				sceneBaseManager.objSound.PlaySE(27, true);
				rewardGetProd();
				break;
			// On OK the boss art is made transparent and the screen reloads. Stopping the HP roll
			// keeps it from writing over the reloaded HP.
			case RaidDef.ResultBossState.TIME_OUT:
			{
				MessageBox mbox4 = MessageBox.Create(UIRoot.list[0].transform, MessageBoxDef.MessageBoxType.OK, System.Convert.ToString(dictionary["end_message"]), "確認", true);
				mbox4.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
				{
					mbox4.hideAnimation();
					m_BossImageReset.color = new Color(0f, 0f, 0f, 0f);
					reload();
					StopCoroutine(bossHpUpdateCol);
					m_FillCol.SetActive(false);
				});
				break;
			}
			// The boss was already beaten, so the reward sequence follows the message.
			case RaidDef.ResultBossState.ALREADY_END:
			{
				MessageBox mbox3 = MessageBox.Create(UIRoot.list[0].transform, MessageBoxDef.MessageBoxType.OK, System.Convert.ToString(dictionary["end_message"]), "確認", true);
				mbox3.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
				{
					mbox3.hideAnimation();
					rewardGetProd();
				});
				break;
			}
		}

		// The member marquee is refreshed only when the response carries the key, with the same
		// handling as in setData.
		if (dictionary.ContainsKey("battle_member_text"))
		{
			string text = System.Convert.ToString(dictionary["battle_member_text"]);
			if (!string.IsNullOrEmpty(text))
			{
				m_MemberMarquee.textLabel.text = "[3B3B3BFF]" + Utility.RemoveBBCodes(text);
				m_MemberMarquee.startMarquee();
				m_MemberMarquee.gameObject.SetActive(true);
			}
			else
			{
				m_MemberMarquee.textLabel.text = "[3B3B3BFF]" + ServerDefine.Instance.getString("raid_def/member_marquee_empty_text");
				m_MemberMarquee.startMarquee();
				m_MemberMarquee.gameObject.SetActive(false);
			}
		}
		// Closes the loading indicator opened in startGauge's callback.
		sceneBaseManager.hideCircleLoading();
	}

	/// <summary>
	/// Unity colours do not clamp, so adding or subtracting gray is reversible only because it
	/// happens once per change: 1.0 − 0.5 = 0.5 and back to 1.0. Subtracting gray would also drive
	/// alpha to 0, so alpha is forced back to 1.
	/// </summary>
	private void setStartButtonActive(bool _active)
	{
		if (m_StartButtonEnable != _active)
		{
			m_StartButtonEnable = _active;
			foreach (UIWidget startButtonWidget in m_StartButtonWidgets)
			{
				startButtonWidget.color = (_active ? (startButtonWidget.color + Color.gray) : (startButtonWidget.color - Color.gray));
				startButtonWidget.color = new Color(startButtonWidget.color.r, startButtonWidget.color.g, startButtonWidget.color.b, 1f);
			}
			m_StartButton.isEnabled = _active;
		}
	}

	/// <summary>
	/// Plays the boss death tweens. When they finish, m_FillCol is hidden and the reward popup
	/// opens for the boss id cast to int. The screen reloads once that popup's callback fires.
	/// </summary>
	private void rewardGetProd()
	{
		m_BossDieTweens.Show(delegate
		{
			m_FillCol.SetActive(false);
			RaidGetCompensation raidGetCompensation = RaidGetCompensation.Create(base.transform, Vector3.zero);
			raidGetCompensation.setData((int)m_BossId);
			EventDelegate.Add(raidGetCompensation.m_Cb, delegate
			{
				reload();
			});
		});
	}

	/// <summary>
	/// Passing apNow as both start and end makes the bar jump straight to the current value.
	/// </summary>
	public void updateAp()
	{
		m_StartButtonApLabel.text = string.Format("AP {0}/{1}", AppMgr.userData.apNow, AppMgr.userData.apMax);
		m_StartButtonApBar.valueUpdateStart(0f, 1f, AppMgr.userData.apNow, AppMgr.userData.apNow, AppMgr.userData.apMax);
		SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
		sceneBaseManager.header.updateApi();
	}

	/// <summary>
	/// The one-second wait after creating the start production holds startGauge until the
	/// production has had time to play.
	/// </summary>
	private IEnumerator playAttackProd(float _delayTime = 0f)
	{
		yield return new WaitForSeconds(_delayTime);
		SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
		sceneBaseManager.objSound.PlaySE(35, true);
		RaidStartProd.create(base.transform, m_AttackType);
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Rewinds the fade tween to its start and posts raid/top with get_prize_list set to 1;
	/// webCallBackTop handles the answer.
	/// </summary>
	public void reload()
	{
		SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
		m_FadeTween.tweenFactor = 0f;
		m_FadeTween.Sample(0f, false);
		WWWForm form = new WWWForm();
		WebClient component = WebClient.GetComponent();
		form.AddField("get_prize_list", 1);
		component.callWebApi(AppMgr.GetWebServerApiAddr() + "raid/top", webCallBackTop, form);
	}

	/// <summary>
	/// setData runs with _deckUpdate false so the player's frames are kept. The same data also
	/// refreshes the detail popup when the scene manager is a RaidMgr that has one.
	/// </summary>
	public void webCallBackTop(string _text)
	{
		Dictionary<string, object> _jsonData = (Dictionary<string, object>)MiniJSON.Json.Deserialize(_text);
		setData(_jsonData, false);
		SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
		sceneBaseManager.hideCircleLoading();
		RaidMgr raidMgr = sceneBaseManager as RaidMgr;
		if (raidMgr != null && raidMgr.m_DetailPopup != null)
		{
			raidMgr.m_DetailPopup.setData(_jsonData);
		}
	}

	/// <summary>
	/// Interpolates the label linearly each frame: from 1000 to 400 over 1 s, at 0.5 s it shows
	/// 1000 − (int)(600 × 0.5) = 700. The loop runs at least once and ends once timeCnt passes
	/// _time. The final updateHpView sets the exact end value and the blink state, which the loop
	/// leaves alone.
	/// </summary>
	public IEnumerator hpLabelRoll(int _startHp, int _endHp, int _maxHp, float _time)
	{
		int hp = _startHp;
		float timeCnt = 0f;
		do
		{
			timeCnt += Time.deltaTime;
			hp = _startHp - (int)((float)(_startHp - _endHp) * (timeCnt / _time));
			m_BossHpLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/hp_format"), hp.ToString("N0"), _maxHp.ToString("N0"));
			m_BossBarFore.color = m_BossHpColor.Evaluate(1f - (float)hp / (float)_maxHp);
			yield return null;
		}
		while (timeCnt <= _time);
		updateHpView(_endHp, _maxHp);
		yield return null;
	}

	/// <summary>
	/// Does nothing while the bonus marquee is inactive. Otherwise it adds one formatted entry per
	/// frame holding a character and a memory with a special rate above 1. The entry gives the full
	/// name and the rate, and a fallback text is used when no frame qualifies.
	/// </summary>
	public void specialMarqueeSetting()
	{
		if (!m_BonusMarquee.gameObject.activeSelf)
		{
			return;
		}
		if (m_BonusMarquee != null)
		{
			m_BonusMarquee.gameObject.SetActive(false);
			m_BonusMarquee.textLabel.text = string.Empty;
		}
		string text = string.Empty;
		foreach (RaidDeckMemoryFrame frame in m_Frames)
		{
			if (frame.m_CharaData == null || frame.m_MemoryData == null || !(frame.m_SpecialRate > 1f))
			{
				continue;
			}
			text += string.Format(ServerDefine.Instance.getString("raid_def/special_boost_format"), frame.m_CharaData.familyName + " " + frame.m_CharaData.firstName, frame.m_SpecialRate);
		}
		if (text != string.Empty)
		{
			if (m_BonusMarquee != null)
			{
				m_BonusMarquee.textLabel.text = "[3B3B3BFF]" + ServerDefine.Instance.getString("raid_def/special_boost_text") + text;
				m_BonusMarquee.startMarquee();
			}
		}
		else if (m_BonusMarquee != null)
		{
			m_BonusMarquee.textLabel.text = ServerDefine.Instance.getString("raid_def/special_boost_none_format_text");
			m_BonusMarquee.startMarquee();
		}
	}

	/// <summary>
	/// Opens the memory picker for each frame in order and waits until it closes before opening the
	/// next.
	/// </summary>
	private IEnumerator deckSetGuide()
	{
		foreach (RaidDeckMemoryFrame frame in m_Frames)
		{
			tapMemoryFrame(frame);
			yield return new WaitWhile(() => m_MemorySelect.isShow);
		}
		yield return null;
	}
}
