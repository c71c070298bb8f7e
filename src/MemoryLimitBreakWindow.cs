/*
 * Shows the result window after a memory's level cap is raised. Awake caches the window parts and
 * the five numbered effect objects, and hides the window. SetInfo then fills the level and
 * material displays, shows only the effect that matches the material count, and starts
 * coroutineInit. That coroutine loads the memory art and the background, hides the loading circle
 * and shows the window. Tween callbacks drive the rest: the intro tweens are hidden, a loop flips
 * the level-max display every two seconds, and a tap plays the scale tween whose finish destroys
 * the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MemoryLimitBreakWindow : EventWindow
{
	public List<UILabel> ExpLabels;

	public List<GameObject> VHRotateSprites;

	public List<UISprite> Mat1;

	public List<UISprite> Mat2;

	public List<UISprite> Mat3;

	public List<UISprite> Mat4;

	public List<UISprite> Mat5;

	public List<UILabel> prevLevelMaxLabels;

	public List<UILabel> nextLevelMaxLabels;

	public RadarChart m_Chart;

	private MemoryData memoryData;

	private GameObject windowObj;

	private GameObject firstTweenObj;

	private GameObject[] firstEffectArray;

	public List<UITexture> firstMemoryVerticleTexs;

	public List<GameObject> firstMemoryVerticleTexsParents;

	private MemoryStatus memoryStatus;

	private TweenScale tweenScale;

	/// <summary>
	/// Starts true, so OnTap can close the window even before OnEndTweenFinished runs.
	/// </summary>
	private bool isEffectEnd = true;

	/// <summary>
	/// Filled by LoadAsset in the same order as firstMemoryVerticleTexs, so SetInfo can index it by
	/// that list's position.
	/// </summary>
	private List<AdditionEffect> additionEffect = new List<AdditionEffect>();

	private int sourceItemNum;

	private bool isTap;

	/// <summary>
	/// Display state passed to memoryStatus.setLvMaxChange and replaced by its return value, so the
	/// toggle carries over between calls.
	/// </summary>
	private bool pulsView;

	private UITexture prodBgTexture;

	protected override void Awake()
	{
		base.Awake();
		sourceItemNum = 0;
		tweenScale = base.transform.GetComponent<TweenScale>();
		windowObj = base.gameObject.transform.FindChild("Window").gameObject;
		firstTweenObj = base.gameObject.transform.FindChild("Window/Tweens/").gameObject;
		prodBgTexture = base.gameObject.transform.FindChild("Window/BG").GetComponent<UITexture>();
		windowObj.SetActive(false);
		firstTweenObj.SetActive(true);
		// The children named "1" to "5" are effect variants, one for each possible material count.
		firstEffectArray = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			firstEffectArray[i] = firstTweenObj.transform.FindChild((i + 1).ToString()).gameObject;
		}
		firstTweenObj.SetActive(true);
		memoryStatus = MemoryStatus.createMemoryStatus(base.transform);
		memoryStatus.setTweenPos(MemoryDef.DETAIL_POS);
	}

	private IEnumerator LoadAsset(MemoryData _memoryData)
	{
		// Stored here rather than in SetInfo, and changeValue later reads the level values from
		// this field.
		memoryData = _memoryData;
		ASSET memoryAsset = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_L, memoryData);
		foreach (UITexture memoryVerticleTex in firstMemoryVerticleTexs)
		{
			StartCoroutine(Utility.texture2DSetUITexture(memoryVerticleTex, memoryAsset, true, true, MemoryDef.MEMORY_DIRECTION_LOADING_OBJ_SIZE[(int)memoryData.direction]));
			AdditionEffect additionEffect = AdditionEffect.createInstance(memoryVerticleTex.transform);
			this.additionEffect.Add(additionEffect);
			additionEffect.setData(memoryData, AdditionEffect.MemorySizeType.L, false);
			additionEffect.changeTexSize(memoryVerticleTex);
		}
		foreach (GameObject firstMemoryVerticleTexsParent in firstMemoryVerticleTexsParents)
		{
			// The parent scale is chosen by the memory's direction, so the same textures fit both
			// orientations.
			firstMemoryVerticleTexsParent.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[(int)memoryData.direction];
		}
		yield return 0;
	}

	private IEnumerator loadBGTexture()
	{
		ASSET assetData = default(ASSET);
		// A fixed background asset; ToString("00") pads the number to two digits, giving the
		// bundle name "11".
		int bgId = 11;
		assetData = Utility.packageAssetData(AssetBundleDef.BundleNameType.BG, bgId.ToString("00"));
		yield return StartCoroutine(Utility.texture2DSetUITexture(prodBgTexture, assetData, true, true));
	}

	public void SetInfo(MemoryData memoryData, List<int> sourceItemMasterIdList, int prevMaxLv)
	{
		// Number of materials used, 1 to 5 in the layout below; it picks which numbered effect is
		// shown.
		sourceItemNum = sourceItemMasterIdList.Count;
		foreach (UILabel prevLevelMaxLabel in prevLevelMaxLabels)
		{
			prevLevelMaxLabel.text = prevMaxLv.ToString();
		}
		foreach (UILabel nextLevelMaxLabel in nextLevelMaxLabels)
		{
			nextLevelMaxLabel.text = memoryData.memoryStatus.lvMax.ToString();
		}
		for (int i = 0; i < 5; i++)
		{
			// For example, three materials enable only firstEffectArray[2], the child named "3",
			// and disable the other four.
			if (i + 1 == sourceItemNum)
			{
				firstEffectArray[i].SetActive(true);
			}
			else
			{
				firstEffectArray[i].SetActive(false);
			}
		}
		// StartCoroutine runs LoadAsset up to its first yield right away, which is after both
		// loops. That means additionEffect and memoryData are already set when the horizontal
		// branch below uses them.
		StartCoroutine(coroutineInit(memoryData));
		foreach (UISprite sprite in Mat1)
		{
			// Mat1 always reads index 0, so the list must hold at least one ID. Icon IDs are
			// padded to three digits; for example ID 7 becomes "item_007".
			sprite.spriteName = "item_" + AppMgr.getItemIconId(sourceItemMasterIdList[0]).ToString("d3");
		}
		foreach (UISprite sprite in Mat2)
		{
			if (sourceItemMasterIdList.Count <= 1)
			{
				// Leaves these sprites as they are when fewer than two materials were given; the
				// checks below do the same for the third to fifth slots.
				break;
			}
			sprite.spriteName = "item_" + AppMgr.getItemIconId(sourceItemMasterIdList[1]).ToString("d3");
		}
		foreach (UISprite sprite in Mat3)
		{
			if (sourceItemMasterIdList.Count <= 2)
			{
				break;
			}
			sprite.spriteName = "item_" + AppMgr.getItemIconId(sourceItemMasterIdList[2]).ToString("d3");
		}
		foreach (UISprite sprite in Mat4)
		{
			if (sourceItemMasterIdList.Count <= 3)
			{
				break;
			}
			sprite.spriteName = "item_" + AppMgr.getItemIconId(sourceItemMasterIdList[3]).ToString("d3");
		}
		foreach (UISprite sprite in Mat5)
		{
			if (sourceItemMasterIdList.Count <= 4)
			{
				break;
			}
			sprite.spriteName = "item_" + AppMgr.getItemIconId(sourceItemMasterIdList[4]).ToString("d3");
		}
		memoryStatus.setData(memoryData, true);
		if (memoryData.direction == MemoryDef.MemoryDirection.HORIZONTAL)
		{
			int width = 0;
			int height = 0;
			int num = 0;
			// For horizontal memories, swaps each texture's width and height, then refits its
			// addition effect at the same index.
			foreach (UITexture firstMemoryVerticleText in firstMemoryVerticleTexs)
			{
				width = firstMemoryVerticleText.width;
				height = firstMemoryVerticleText.height;
				firstMemoryVerticleText.width = height;
				firstMemoryVerticleText.height = width;
				additionEffect[num].changeTexSize(firstMemoryVerticleText);
				num++;
			}
			foreach (GameObject VHRotateSprite in VHRotateSprites)
			{
				float z = VHRotateSprite.transform.rotation.z;
				z += 90f;
				VHRotateSprite.transform.Rotate(0f, 0f, z);
			}
		}
	}

	public IEnumerator coroutineInit(MemoryData memoryData)
	{
		yield return StartCoroutine(LoadAsset(memoryData));
		yield return StartCoroutine(loadBGTexture());
		AppMgr.getSceneBaseManager().hideCircleLoading();
		windowObj.SetActive(true);
		yield return 0;
	}

	public void OnFirstTweenFinished()
	{
		firstTweenObj.SetActive(false);
	}

	public void OnLastTweenFinished()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnEndTweenFinished()
	{
		// Marks the effect as finished and starts the endless two-second loop, which stops only
		// when this object is destroyed.
		isEffectEnd = true;
		StartCoroutine(changeValueLoop());
	}

	public bool OnTap()
	{
		// isTap stops a second tap from re-adding the finish callback and closing the window
		// again.
		if (isEffectEnd && !isTap)
		{
			if (AppMgr.getSceneBaseManager() != null)
			{
				AppMgr.getSceneBaseManager().objSound.StopSEAll();
			}
			isTap = true;
			tweenScale.PlayForward();
			// The object is destroyed only once the scale tween finishes, via OnLastTweenFinished.
			EventDelegate.Add(tweenScale.onFinished, new EventDelegate.Callback(OnLastTweenFinished));
			closeWindow();
			return true;
		}
		return false;
	}

	private IEnumerator changeValueLoop()
	{
		while (true)
		{
			yield return new WaitForSeconds(2f);
			changeValue();
		}
	}

	private void changeValue()
	{
		pulsView = memoryStatus.setLvMaxChange(pulsView, memoryData.memoryStatus.lv, memoryData.memoryStatus.lvMax);
	}
}
