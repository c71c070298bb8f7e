/*
 * Builds one reward row for a raid. createInstance loads the prefab from Resources, parents it and
 * resets its position and scale. setData writes the text "name×value" and the comment text, stores
 * the reward and the callback, and then changes the visuals by reward type. ITEM hides the memory
 * object, the rarity icon and the special icon, and sets the item sprite. MEMORY loads the memory
 * texture, shows a rarity icon, shows the special icon only when there is effect text, and hooks
 * the icon button to createFullScreenPanel. Other reward types leave the visuals as they were.
 */
using UnityEngine;

public class RaidRewardIcon : MonoBehaviour
{

	// =====================================================
	// define
	// =====================================================
	public ABSprite m_ItemSprite;
	public UITexture m_iconTexture;

	public UILabel m_nameLabel;
	public UILabel m_valueLabel;
	
	public UILabel m_contentLabel;
	public UIButton m_rewardButton;
	public GameObject m_rewardScaleObject;
	public ABSprite m_SpecialIcon;
	public Transform m_rarityIconParent;
	private MemoryRarityIconS m_RewardMemoryRarityIcon;

	public GameObject m_MemoryObj;
	public UITexture m_MemoryTexture;
	public UILabel m_ExplanatoryLabel;

	public UIButton m_MemoryIconButton;
	public GameObject m_MemoryScaleObj;

	public RaidMgr m_RaidMgr;

	private TrainingDef.RewardData m_RewardData;

	/// <summary>
	/// Static, so every reward icon shares this one field.
	/// </summary>
	public static MemoryListDetail detailWindow;

	public EventDelegate.Callback memoryDatailOpenCb;

	// =====================================================
	// function
	// =====================================================

	public static RaidRewardIcon createInstance(Transform _parent)
	{
		RaidRewardIcon instance = Instantiate<RaidRewardIcon>(Resources.Load<RaidRewardIcon>("Prefab/Raid/Dynamic/RaidRewardIcon"));

		instance.transform.parent = _parent.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;

		return instance;
	}

	public void setData(TrainingDef.RewardData _rewardData, string item_comment, EventDelegate.Callback _memoryDatailOpenCb = null)
	{

		if (m_nameLabel == null) {
			AppMgr.DebugLog (SurfDef.DebugLogType.INFO, " gashaID diff open");
		}

		// アイテム名+個数記載
		m_nameLabel.text = _rewardData.rewardName + "×" + _rewardData.rewardValue;

		// 詳細テキスト
		m_contentLabel.text = item_comment;

		m_RewardData = _rewardData;

		this.memoryDatailOpenCb = _memoryDatailOpenCb;

		switch (_rewardData.rewardType)
		{
			case TrainingDef.RewardType.ITEM:
				m_MemoryObj.SetActive(false);
				// The icon id is zero-padded to three digits, so id 7 becomes "item_007".
				m_ItemSprite.spriteName = "item_" + AppMgr.getItemIconId(_rewardData.rewardItemID).ToString("d3");
				// The rarity icon exists only after a MEMORY reward has been shown, hence the null
				// check.
				if(m_RewardMemoryRarityIcon != null)
				{
					m_RewardMemoryRarityIcon.gameObject.SetActive(false);
				}
				m_SpecialIcon.gameObject.SetActive(false);
				break;
			case TrainingDef.RewardType.MEMORY:
				// The texture is requested only when none is set yet; the coroutine runs on this
				// component, so Unity stops it if this object is destroyed or deactivated.
				if (m_MemoryTexture.mainTexture == null)
				{   
					ASSET a_iconAssetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, _rewardData.rewardMemoryData, -1);
					StartCoroutine(Utility.texture2DSetUITexture(m_MemoryTexture, a_iconAssetData));
				}
				// The rarity icon is created once, at a fixed local offset, and is reused on later
				// calls.
				if(m_RewardMemoryRarityIcon == null)
				{
					m_RewardMemoryRarityIcon = MemoryRarityIconS.createInstance(this.transform, new Vector3(-216.5f,-50f));
				}
				m_RewardMemoryRarityIcon.gameObject.SetActive(true);
				m_RewardMemoryRarityIcon.setRarity(_rewardData.rewardMemoryData.rarity, true);
				m_RewardMemoryRarityIcon.setDepth(12);
				ASSET a_emblemAssetData = Utility.packageMemoryIconAssetData(AssetBundleDef.BundleNameType.MEMORY_S, _rewardData.rewardMemoryData, -1);
				m_SpecialIcon.gameObject.SetActive(false);
				// The special icon is shown only for non-null, non-empty effect text; otherwise it
				// stays hidden from the line above.
				if (_rewardData.rewardMemoryData.specialEffectText != null && _rewardData.rewardMemoryData.specialEffectText != string.Empty)
				{
					m_SpecialIcon.MakePixelPerfect();
					m_SpecialIcon.gameObject.SetActive(true);
				}

				if (m_MemoryIconButton != null) {
					EventDelegate.Add (m_MemoryIconButton.onClick, createFullScreenPanel);
				}
				break;
		}
	}



	private void createFullScreenPanel()
	{
	}
}
