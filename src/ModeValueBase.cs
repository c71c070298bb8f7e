/*
 * Animates a power value change using an up group, two down objects and an enter group. Each of
 * these runs its own tweens, and three of them carry a digit counter. Init must run before any
 * other method; both factories call it to cache the tweens and create the counters. startCounter
 * picks the up or down animation by comparing start with end. enterSprite shows the final value
 * and adds a burst on a super success. startAllAlphaTween fades the whole block in after a delay,
 * or out at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModeValueBase : MonoBehaviour
{
	public TweenAlpha allAlphaTween;

	public GameObject upTweenObj;
	public GameObject downTweenObj;
	public GameObject downTweenObj2;
	public GameObject enterTweenObj;
	private UITweener[] upTweens;
	private UITweener[] downTweens;
	private UITweener[] downTweens2;
	private UITweener[] enterTweens;

	private PointCountSprite upPointCount;
	private PointCountSprite downPointCount;
	private PointCountSprite enterPointCount;

	public GameObject donpishaObj;
	private UITweener[] donpishaTweens;

	public GameObject totalPowerObj;
	public List<ABSprite> memoryEquipmentBoostSprites;
	public List<ABSprite> spBoostSpriteList = new List<ABSprite>();

	public static ModeValueBase createModeValueBase(Transform parentTrans)
	{
		ModeValueBase _dummy = Resources.Load<ModeValueBase>("Prefab/Battle/Dynamic/ModeValueBase");
		ModeValueBase _instance = Instantiate(_dummy) as ModeValueBase;
		_instance.transform.parent = parentTrans;
		_instance.transform.localPosition = Vector3.zero;
		_instance.transform.localScale = Vector3.one;
		_instance.Init();
		return _instance;  
	}

	public static ModeValueBase copyInstance(Transform parentTrans, ModeValueBase dummy)
	{
		ModeValueBase _instance = Instantiate(dummy) as ModeValueBase;
		_instance.gameObject.SetActive(true);
		_instance.transform.parent = parentTrans;
		_instance.transform.localPosition = Vector3.zero;
		_instance.transform.localScale = Vector3.one;
		_instance.Init();
		return _instance;  
	}

	public void Init() {
		// The group tweens are read from each object only, while the burst object's tweens are
		// gathered from its children as well.
		upTweens = upTweenObj.GetComponents<UITweener>();
		downTweens = downTweenObj.GetComponents<UITweener>();
		downTweens2 = downTweenObj2.GetComponents<UITweener>();
		enterTweens = enterTweenObj.GetComponents<UITweener>();
		donpishaTweens = donpishaObj.GetComponentsInChildren<UITweener>();

		upPointCount = PointCountSprite.createPointCountSprite (upTweenObj.transform, Vector3.zero);
		// The down counter lives under the second down object, so the first down object only
		// animates.
		downPointCount = PointCountSprite.createPointCountSprite (downTweenObj2.transform, Vector3.zero);
		enterPointCount = PointCountSprite.createPointCountSprite (enterTweenObj.transform, Vector3.zero);
	}

	public void changeDefaultName(string name, bool isUpdate = false) {
		upPointCount.changeDefaultName(name, isUpdate);
		downPointCount.changeDefaultName(name, isUpdate);
		enterPointCount.changeDefaultName(name, isUpdate);
	}

	/// <summary>
	/// All groups are hidden first, then only the one matching the direction is shown. Start 100
	/// and end 150 runs the up group; 150 to 100 runs the down groups; equal values leave
	/// everything hidden and start no count.
	/// </summary>
	public void startCounter(int end, int start = 0, float effectTime = 1) {
		totalPowerObj.SetActive(true);
		upTweenObj.SetActive(false);
		downTweenObj.SetActive(false);
		downTweenObj2.SetActive(false);
		enterTweenObj.SetActive(false);

		if (start < end) {
			upTweenObj.SetActive(true);
			for(int i = 0; i < upTweens.Length; ++i){
				// Each tween is reset before playing so every call restarts it from its first
				// frame instead of continuing from where it stopped.
				upTweens[i].ResetToBeginning();
				upTweens[i].PlayForward();
			}
			upPointCount.startCounter(end, start, effectTime);
		} else if (start > end) {
			downTweenObj.SetActive(true);
			downTweenObj2.SetActive(true);
			for(int i = 0; i < downTweens.Length; ++i){
				downTweens[i].ResetToBeginning();
				downTweens[i].PlayForward();
			}
			for(int i = 0; i < downTweens2.Length; ++i){
				downTweens2[i].ResetToBeginning();
				downTweens2[i].PlayForward();
			}
			downPointCount.startCounter(end, start, effectTime);
		}
	}

	public void setSPBoost(bool enable) {
		foreach (ABSprite _sprite in spBoostSpriteList) {
			_sprite.gameObject.SetActive(enable);
		}
	}

	public void setEquipmentImage(bool enable) {
		foreach (ABSprite _sprite in memoryEquipmentBoostSprites) {
			_sprite.gameObject.SetActive(enable);
		}
	}

	public void donpishEffect() {
		donpishaObj.SetActive(true);
		for(int i = 0; i < donpishaTweens.Length; ++i){
			donpishaTweens[i].ResetToBeginning();
			donpishaTweens[i].PlayForward();
		}
	}

	/// <summary>
	/// The enter group shows the final number directly through setNum rather than counting up to
	/// it.
	/// </summary>
	public void enterSprite(int end, BattleDef.TOUCH_ACTION_RESULT gaugeResult) {
		enterTweenObj.SetActive(true);
		for(int i = 0; i < enterTweens.Length; ++i){
			enterTweens[i].ResetToBeginning();
			enterTweens[i].PlayForward();
		}
		enterPointCount.setNum(end);
		if(gaugeResult == BattleDef.TOUCH_ACTION_RESULT.SUPER_SUCCESS) {
			donpishEffect();
		}
	}

	public void startAllAlphaTween(bool isStart) {
		if (isStart) {
			// Fade-in waits for the battle result delay, while fade-out starts immediately; the
			// reset afterwards applies the new from value before playing.
			allAlphaTween.delay = BattleDef.EXICE_ACTION_RESULT_DELAY;
			allAlphaTween.from = 0;
			allAlphaTween.to = 1;
		} else {
			allAlphaTween.delay = 0;
			allAlphaTween.from = 1;
			allAlphaTween.to = 0;
		}
		allAlphaTween.ResetToBeginning();
		allAlphaTween.PlayForward();
	}

	public void hideValue() {
		upTweenObj.SetActive(false);
		downTweenObj.SetActive(false);
		downTweenObj2.SetActive(false);
		enterTweenObj.SetActive(false);
	}

	/// <summary>
	/// The up group shows a fixed number with no animation. defaultSetDown only writes the down
	/// counter's number and leaves visibility unchanged.
	/// </summary>
	public void defaultSet(int num) {
		upTweenObj.SetActive(true);
		downTweenObj.SetActive(false);
		downTweenObj2.SetActive(false);
		enterTweenObj.SetActive(false);
		upPointCount.setNum(num);
	}

	public void defaultSetDown(int num) {
		downPointCount.setNum(num);
	}
}
