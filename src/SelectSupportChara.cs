/*
 * Shows one selectable support character: its portrait, name and selection frame, with a collider
 * that switches taps on or off. setCharaData fills the slot or hides it. It also registers the
 * character's skills in the battle's shared rresidualCountList.
 */
using UnityEngine;

public class SelectSupportChara : MonoBehaviour {

	private UILabel nameLabel;
	private UISprite charaBustUpSprite;
	private UIButton charaButton;
	private UISprite selectFrame;
	private BoxCollider selectCollide;

	public CharaData charaData;

	/// <summary>
	/// 初期処理
	/// </summary>
	private void Awake() {
		this.nameLabel = this.gameObject.transform.FindChild("LabelBase/Label").GetComponent<UILabel>();
		this.charaBustUpSprite = this.gameObject.GetComponent<UISprite>();
		this.selectFrame 
			= this.gameObject.transform.FindChild("SelectSprite").GetComponent<UISprite>();
		
		this.selectCollide 
			= this.gameObject.GetComponent<BoxCollider>();
		this.charaButton = this.gameObject.GetComponent<UIButton>();
	}

	/// <summary>
	///  キャラのデータをセットする
	/// </summary>
	/// <param name="charaData">bustUpに必要なキャラデータ</param>
	public void setCharaData(CharaData charaData) {
		// Activated before the check so that the empty case below can deactivate it; a valid
		// character leaves it active.
		this.gameObject.SetActive(true);

		// A null character or a user ID of 0 stores an empty CharaData rather than null, so later
		// reads of charaData see a blank record.
		if(charaData == null || charaData.userCharaId == 0) {
			this.charaData 
				= new CharaData();

			this.gameObject.SetActive(false);
			return;
		}

		this.charaData 
			= charaData;

		this.nameLabel.text 
			= charaData.familyName + " " + charaData.firstName;
		this.charaBustUpSprite.spriteName 
			= charaData.masterCharaId.ToString("d3");
		this.charaButton.normalSprite
			= charaData.masterCharaId.ToString("d3");

		// Memory IDs of 0, and memories whose skill is missing or has ID 0, are skipped. Every
		// other skill ID is added with RESRV_RRESIDUAL_COUNT as its count.
		foreach (int skillID in charaData.MemoryIDList)
		{
			if (skillID == 0) { continue; }
			if (AppMgr.memoryDataList[skillID].skillData == null || AppMgr.memoryDataList[skillID].skillData.id == 0) { continue; }
			BattleMgr.rresidualCountList.Add(skillID, BattleDef.RESRV_RRESIDUAL_COUNT);
		}
	}

	/// <summary>
	/// キャラのコライダー変更
	/// </summary>
	/// <param name="enable">コライダー有効/無効(true:有効 False:無効　灰色)</param>
	public void setCharaCollide(bool enable) {
		// The collider is toggled to stop taps, and the gray tint shows it cannot be
		// picked.
		if(enable) {
			this.selectCollide.enabled = true;
			this.charaBustUpSprite.color = Color.white;
		}
		else {
			this.selectCollide.enabled = false;
			this.charaBustUpSprite.color = Color.gray;
		}
	}

	/// <summary>
	/// 選択フレーム表示オンオフ
	/// </summary>
	/// <param name="enable">表示するか(True:表示 False:非表示)</param>
	public void setSelectFrameEnable(bool enable) {
		this.selectFrame.gameObject.SetActive(enable);
	}

}
