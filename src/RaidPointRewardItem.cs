/*
 * Builds one row of a points-reward list from a PointRewardData entry. create instantiates the
 * prefab, fills in its fields and calls UpdateView. UpdateView draws either an item reward or a
 * memory reward and marks repeating rewards. updateGetObj later toggles the "obtained" mark
 * against the player's current points. Tapping a memory icon opens the shared detail window
 * through RaidMgr.createFullScreenPanel.
 */
using UnityEngine;

public class RaidPointRewardItem : MonoBehaviour {

	public ABSprite m_BGSprite;			//< 装飾画像

	public UILabel m_NeedPointLabel;	//< 必要ポイント数
	public UILabel m_NameLabel;			//< 名前
	public UILabel m_ContentLabel;		//< 説明文

	public ABSprite m_ItemIconSprite;	//< アイテム画像
	public GameObject m_MemoryObject;	//< 思い出オブジェクト
	public UITexture m_MemoryTexture;	//< 思い出画像
	public GameObject m_MemoryScaleObj;		//< 思い出画像スケール用
	public GameObject m_GetObj;				//< 入手オブジェクト

	public UIButton m_MemoryIconButton;		//< 思い出アイコンのボタン

	public RaidMgr m_RaidMgr;

	private TrainingDef.PointRewardData m_RewardData;
	private string m_PointName;
	private MemoryRarityIconS m_RewardMemoryRarityIcon;	//< 思い出のレアリティアイコン作成用
	public ABSprite m_SpecialIcon;

	public static RaidPointRewardItem create( Transform _parent, Vector3 _position, TrainingDef.PointRewardData _raid_reward_data, bool _is_get, string _point_name)
	{
		RaidPointRewardItem pointRewardItem = Instantiate(Resources.Load<RaidPointRewardItem>("Prefab/Raid/Dynamic/RaidPointRewardItem")) as RaidPointRewardItem;

		pointRewardItem.gameObject.transform.parent = _parent;
		pointRewardItem.gameObject.transform.localScale = Vector3.one;
		pointRewardItem.gameObject.transform.localPosition = _position;

		pointRewardItem.m_RewardData = _raid_reward_data;
		pointRewardItem.m_PointName = _point_name;

		// The initial obtained state; UpdateView hides it again when the reward repeats.
		pointRewardItem.m_GetObj.SetActive(_is_get);

		pointRewardItem.UpdateView();

		return pointRewardItem;
	}

	public void UpdateView()
	{
		// "N0" adds thousands separators for the current culture, so 12345 becomes "12,345" in
		// English.
		m_NeedPointLabel.text = string.Format(ServerDefine.Instance.getString("raid_def/raid_need_point_format"), m_RewardData.needPoint.ToString("N0"), m_PointName );
		// A positive loopPoint marks a repeating reward. It never shows the obtained mark, and the
		// label gets the loop interval appended.
		if (	m_RewardData.loopPoint > 0	) {
			m_GetObj.SetActive( false );
			m_NeedPointLabel.text += string.Format(ServerDefine.Instance.getString("raid_def/raid_loop_reward_format"), m_RewardData.loopPoint.ToString("N0") );
		}

		AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "m_RewardData.data.rewardType =" + m_RewardData.data.rewardType);


		switch( m_RewardData.data.rewardType ){
		case TrainingDef.RewardType.ITEM:
			m_NameLabel.text = m_RewardData.data.rewardName + " × " + m_RewardData.data.rewardValue;
			m_ContentLabel.text = m_RewardData.context;
			// The icon id is padded to three digits, so id 7 gives "item_007".
			m_ItemIconSprite.spriteName = "item_" + (AppMgr.getItemIconId( m_RewardData.data.rewardItemID )).ToString("000");
			m_ItemIconSprite.gameObject.SetActive( true );
			m_MemoryObject.SetActive( false );
			m_SpecialIcon.gameObject.SetActive(false);
			if(m_RewardMemoryRarityIcon != null){
				m_RewardMemoryRarityIcon.gameObject.SetActive(false);
			}

			break;
			
		case TrainingDef.RewardType.MEMORY:
			// The texture loads only while none is set, so repeated UpdateView calls (for example
			// from OnValidate) don't start another download.
			if(m_MemoryTexture.mainTexture == null){
				ASSET assetData = Utility.packageMemoryIconAssetData( AssetBundleDef.BundleNameType.MEMORY_S, m_RewardData.data.rewardMemoryData, -1 );
				StartCoroutine(Utility.texture2DSetUITexture(m_MemoryTexture, assetData, true, true));
			}
			m_NameLabel.text = m_RewardData.data.rewardMemoryData.memoryName + " × " + m_RewardData.data.rewardValue;
			m_ContentLabel.text = m_RewardData.data.rewardMemoryData.skillData.skillExplnatory;

			// The rarity icon is created once per row and reused on later updates.
			if(m_RewardMemoryRarityIcon == null){
				m_RewardMemoryRarityIcon = MemoryRarityIconS.createInstance(m_MemoryObject.transform, new Vector3(-216.5f, -50.0f));
			}

			m_RewardMemoryRarityIcon.setRarity(m_RewardData.data.rewardMemoryData.rarity, true);
			m_RewardMemoryRarityIcon.gameObject.SetActive(true);


			m_MemoryObject.SetActive( true );
			m_ItemIconSprite.gameObject.SetActive( false );
			m_SpecialIcon.gameObject.SetActive(false);
            // The special icon shows only for a non-null, non-empty specialEffectText. It is
            // switched off first above so the item case never leaves it visible.
            if (m_RewardData.data.rewardMemoryData.specialEffectText != null && m_RewardData.data.rewardMemoryData.specialEffectText != "")
            {
                m_SpecialIcon.MakePixelPerfect();
                m_SpecialIcon.gameObject.SetActive(true);
            }
			if(m_MemoryIconButton != null){
				EventDelegate.Add (m_MemoryIconButton.onClick, openDetailWindow);
			}
			break;
		}


	}

	/// <summary>
	/// 入手オブジェクトを表示するか判定
	/// </summary>
	/// <param name="_nowPoint"></param>
	public void updateGetObj(int _nowPoint)
	{
		// Repeating rewards keep the mark hidden, as UpdateView set it.
		if( m_RewardData.loopPoint > 0 ) return;

		m_GetObj.SetActive( false );
		// The comparison is strict: with needPoint 1000, 1000 points leave the mark hidden and
		// 1001 show it.
		if( m_RewardData.needPoint < _nowPoint){
			m_GetObj.SetActive( true );
		}
	}

	public float getHeight(){
		// The background sprite's local height.
		return m_BGSprite.localSize.y;
	}

	public void OnValidate()
	{
		// Unity calls this in the editor when inspector values change, so the row redraws from its
		// current data.
		UpdateView();
	}

	void openDetailWindow(){
		// Besides opening the window, this moves the raid screen into MEMORY_DETAIL through
		// RaidMgr's static callback.
		RaidMgr.createFullScreenPanel(m_RewardData.data.rewardMemoryData, false);
	}
}
