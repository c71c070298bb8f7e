/*
 * Shows a popup listing every deck bonus in AppMgr.deckBonusList for a team, usable ones first.
 * openWindow plays the slide-in tween and rebuilds the list. createBonusItem collects the team's
 * master character IDs and calls seachDeckBonus, which evaluates each bonus against the members'
 * stand positions, schools and memory skill action types. One DeckBonusItem per bonus is then
 * stacked downward by its height after setLabel. DeckBonusItem sizes its backgrounds from the line
 * count of its texts, colours required-memory slots, and shows either character icons or a school
 * condition.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;


/// <summary>
/// デッキボーナス表示するオブジェクト
/// </summary>
public class DeckBonusPopUp : MonoBehaviour {

	#region 変数
	public TweenPosition windowTween;
	public Transform bonusItemParent;
	public UIScrollBar itemListScrollBar;
	public UILabel noItemLabel;

	List<DeckBonusItem> deckBonusItemList = new List<DeckBonusItem>();
	#endregion

	public static DeckBonusPopUp createInstance (Transform parent) {
		DeckBonusPopUp instance = Instantiate(Resources.Load<DeckBonusPopUp>("Prefab/TeamOrganize/Dynamic/DeckBonusPopUp"));
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = Vector3.zero;

		return instance;
	}

	public void openWindow (Team teamData) {
		this.gameObject.SetActive(true);
		windowTween.ResetToBeginning();
		windowTween.PlayForward();

		createBonusItem(teamData);
	}

	public void closeWindow () {
		// Only reverses the tween; the object stays active and its items remain until the next
		// openWindow.
		windowTween.PlayReverse();
	}

	private void createBonusItem (Team teamData) {
		// いったん消す
		foreach (DeckBonusItem i in deckBonusItemList) {
			UnityEngine.Object.Destroy(i.gameObject);
		}

		noItemLabel.gameObject.SetActive(false);
		deckBonusItemList.Clear();
		itemListScrollBar.value = 0;

		// マスタIDのみのチームデータ
		Dictionary<int, bool> memberMasterIDList = new Dictionary<int, bool>();
		// Zero marks an empty slot. Dictionary.Add throws if two members share a master ID; the
		// dictionary serves only as a set for ContainsKey.
		foreach(int i in teamData.memberIDList.Values) {
			if (i == 0)	continue;
			memberMasterIDList.Add(AppMgr.charaDataList[i].masterCharaId, true);
		}

		// デッキボーナスの抽出
		List<DeckBonusData> canActionList = seachDeckBonus(memberMasterIDList, teamData);

		// Item生成
		Vector3 pos = new Vector3();
		foreach(DeckBonusData b in canActionList) {
			DeckBonusItem item = DeckBonusItem.createInstance(bonusItemParent, pos);
			item.setLabel(b);
			// Each item sits below the previous one by its own height plus DECK_BONUS_ITEM_HEIGHT.
			// getHeight is read after setLabel, so it includes the resized background.
			pos -= new Vector3(0, item.getHeight()) + TeamOrganizeDef.DECK_BONUS_ITEM_HEIGHT;
			deckBonusItemList.Add(item);
		}

		// When there are no bonuses at all, noItemLabel is shown instead.
		if (deckBonusItemList.Count <= 0) {
			noItemLabel.gameObject.SetActive(true);
		}
	}


	#region デッキボーナス表示条件に満たしているものの検索
	
	/// <summary>
	/// デッキボーナス表示条件に満たしてるものを返す
	/// デッキボーナス表示の条件を食ってる物だけでなく、
	/// 使用できるかできないか真理値の情報も持っている
	/// </summary>
	/// <returns>The deck bonus.</returns>
	/// <param name="IDList">I.</param>
	/// <param name="team">Team.</param>
	private List<DeckBonusData> seachDeckBonus(Dictionary<int, bool> IDList, Team team) {
		List<DeckBonusData> feedList = new List<DeckBonusData>();
		foreach(DeckBonusData d in AppMgr.deckBonusList) {
			
			// Each bonus is evaluated on a new DeckBonusData built from it, and that object gets
			// the flags and is returned.
			DeckBonusData addData = new DeckBonusData(d);
			
			bool isBonusStateingOK = false;
			
			Dictionary<int, bool> dupCheckDic = new Dictionary<int, bool>();
			
			// キャラ一人一人から捨図ポートとアクションが帰動する条件のチェック(主人公)
			List<BattleDef.ActionType> mainSkillActionTypeChecker = new List<BattleDef.ActionType>();
			// actSupChecker counts school supporters that qualified. actionpMemoryID_List gathers
			// the master memory IDs of every member inspected, for the NeedMemoryIds flags.
			int actSupChecker = 0;
			List<int> actionpMemoryID_List = new List<int>();
			foreach(KeyValuePair<BattleDef.StandCharaPosType, int> pb in team.memberIDList) {
				if(pb.Value == 0)	continue;
				CharaData data = AppMgr.charaDataList[pb.Value];
				
				// Character bonus: the member with mainCharaID must stand in a FORWARD, BACKWARD
				// or LIBERO position and hold a memory whose skill action type is
				// mainSkillActionType. That member is marked used, and the search stops at it.
				if(data.masterCharaId == addData.mainCharaID) {
					bool isArrayPosCheck = Character.getStandPosType(pb.Key) == BattleDef.CharaPosType.FORWARD ||
						Character.getStandPosType(pb.Key) == BattleDef.CharaPosType.BACKWARD ||
							Character.getStandPosType(pb.Key) == BattleDef.CharaPosType.LIBERO;
					if(isArrayPosCheck == false)
						continue;
					
					isBonusStateingOK = false;
					foreach(int m in data.MemoryIDList) {
						MemoryData memData = AppMgr.memoryDataList[m];
						if(memData.skillData.actionType == addData.mainSkillActionType )	{
							isBonusStateingOK = true;
						}
						actionpMemoryID_List.Add(memData.masterMemoryID);
					}
					dupCheckDic.Add(data.userCharaId, true);
					break;
				}
				else if(addData.mainCharaID == 0 && data.schoolType == addData.schoolID) {
					bool isArrayPosCheck = 
						Character.getStandPosType(pb.Key) == BattleDef.CharaPosType.FORWARD
							|| Character.getStandPosType(pb.Key) == BattleDef.CharaPosType.BACKWARD
							|| Character.getStandPosType(pb.Key) == BattleDef.CharaPosType.LIBERO
							;
					if(isArrayPosCheck == false)
						continue;
					
					isBonusStateingOK = false;
					foreach(int m in data.MemoryIDList) {
						MemoryData memData = AppMgr.memoryDataList[m];
						
						if(	memData.skillData.actionType == addData.mainSkillActionType
							|| memData.skillData.actionType == addData.subSkillActionType )
						{
							mainSkillActionTypeChecker.Add(memData.skillData.actionType);
							isBonusStateingOK = true;
						}
						actionpMemoryID_List.Add(memData.masterMemoryID);
					}
					dupCheckDic.Add(data.userCharaId, true);
					if(isBonusStateingOK)
						break;
				}
			}

			// Sub conditions are checked only while the main condition holds, and each must pass
			// in turn.
			foreach(int cID in addData.subCharaIDList) {
				if(isBonusStateingOK == false)
					break;
				// An empty sub slot is skipped for character bonuses; for school bonuses, a zero
				// entry still runs the school scan below.
				if(cID == 0 && addData.mainCharaID != 0)
					continue;

				isBonusStateingOK = IDList.ContainsKey(cID);

				// キャラ一人一人から捨図ポートとアクションが帰動する条件のチェック
				foreach(KeyValuePair<BattleDef.StandCharaPosType, int> pb in team.memberIDList) {
					if(pb.Value == 0)	continue;
					CharaData data = AppMgr.charaDataList[pb.Value];

					// A named sub character passes with a memory of subSkillActionType, or any
					// memory when that type is 0. Its position's judge type must also equal
					// subPosType.
					if(data.masterCharaId == cID) {
						isBonusStateingOK = false;
						foreach(int m in data.MemoryIDList) {
							MemoryData memData = AppMgr.memoryDataList[m];
							
							if((int)addData.subSkillActionType == 0 || memData.skillData.actionType == addData.subSkillActionType) {
								isBonusStateingOK = true;
							}
							actionpMemoryID_List.Add(memData.masterMemoryID);
						}
						isBonusStateingOK &= Character.getPosJudgeType(pb.Key) == addData.subPosType;
						dupCheckDic.Add(data.userCharaId, true);
						break;
					}
					else if(addData.mainCharaID == 0) {
						isBonusStateingOK = false;
						if(	data.schoolType != addData.schoolID 
							|| dupCheckDic.ContainsKey(data.userCharaId)
							|| Character.getPosJudgeType(pb.Key) != addData.subPosType)
							continue;
						
						foreach(int m in data.MemoryIDList) {
							MemoryData memData = AppMgr.memoryDataList[m];
							
							if(	memData.skillData.actionType == addData.mainSkillActionType
							   || memData.skillData.actionType == addData.subSkillActionType)
							{
								if(	mainSkillActionTypeChecker.Contains(memData.skillData.actionType) == false
								   || (mainSkillActionTypeChecker.Contains(addData.mainSkillActionType) == true
								    && mainSkillActionTypeChecker.Contains(addData.subSkillActionType) == true) 
								   )
								{
									isBonusStateingOK = true;
									++actSupChecker;
								}
							}
							else if((int)addData.subSkillActionType == 0) {
								isBonusStateingOK = true;
								++actSupChecker;
							}
							actionpMemoryID_List.Add(memData.masterMemoryID);
						}
						dupCheckDic.Add(data.userCharaId, true);
						
						// The scan stops at a success only when no specific memory is required,
						// meaning NeedMemoryIds is empty or holds only key 0. Otherwise every
						// member is examined, so all their memory IDs are gathered.
						if(isBonusStateingOK && addData.NeedMemoryIds.Keys.All(key => key == 0)) {
							break;
						}
					}
				}

				// One qualified school supporter ends the sub loop.
				if(isBonusStateingOK == false || actSupChecker > 0)
					break;
			}
			// A qualified supporter makes the bonus usable even if a later member in the scan
			// failed.
			if(actSupChecker > 0)
				isBonusStateingOK = true;

			List<int> keyList = addData.NeedMemoryIds.Keys.ToList();
			// Each non-zero required memory is flagged by whether any inspected member holds it;
			// DeckBonusItem colours its text slot from these flags.
			foreach(int mKey in keyList) {
				if (mKey == 0) continue;
				addData.NeedMemoryIds[mKey] = actionpMemoryID_List.Contains(mKey);
			}

			// A character bonus whose main character is not on the team is never usable, whatever
			// the loops found.
			if(!IDList.ContainsKey(addData.mainCharaID) && addData.mainCharaID != 0) {
				isBonusStateingOK = false;
			}
			
			//従ボーナス表示を使えるかフラグ
			addData.isActionOK = isBonusStateingOK;
			
			feedList.Add(addData);
		}

		// 使えるものを上に表示するソート
		feedList.Sort(sortDeckOK);
		
		return feedList;
	}

	/// <summary>
	/// Usable bonuses sort before unusable ones, and ties go by ascending bonusID: usable 5, usable
	/// 9, then unusable 2.
	/// </summary>
	private static int sortDeckOK(DeckBonusData a, DeckBonusData b) {
		int aToVal = 0;
		if(a.isActionOK)
			aToVal = 1;
		int bToVal = 0;
		if(b.isActionOK)
			bToVal = 1;
		
		if(aToVal - bToVal > 0)
			return -1;
		else if(aToVal - bToVal < 0)
			return 1;
		
		if(a.bonusID - b.bonusID > 0)
			return 1;
		else if(a.bonusID - b.bonusID < 0)
			return -1;
		
		return 0;
	}
	
	#endregion
}


/// <summary>
/// 個別のデッキボーナス表示アイテム
/// </summary>
public class DeckBonusItem : MonoBehaviour {

	public UILabel nameLabel;
	public UILabel explanatoryLabel;
	public UITable charaIconTable;
	public ABSprite charaIcon;
	public UILabel explanatoryCondition;
	public ABSprite conditionBGSprite;
	public UILabel charaActionLabel;
	public ABSprite allBGSprite;
	public ABSprite explanatoryBGSprite;
	public GameObject charaListObj;
	public GameObject noActionObj;
	public ABSprite noActionFilter;

	// メッセウィンドウメッセージの高さ
	private int explanatoryLabelHeight;

	private Dictionary<int, CharaData> charaDataList = new Dictionary<int, CharaData>();


	public static DeckBonusItem createInstance (Transform parent, Vector3 pos) {
		DeckBonusItem instance = Instantiate(Resources.Load<DeckBonusItem>("Prefab/TeamOrganize/Dynamic/DeckBonusItem"));
		instance.transform.parent = parent;
		instance.transform.localScale = Vector3.one;
		instance.transform.localPosition = pos;
		// The label's height before any text is set is kept as the height of one line for
		// setLabel.
		instance.explanatoryLabelHeight = instance.explanatoryLabel.height;

		return instance;
	}
	

	public void setLabel (DeckBonusData bonusData) {
		nameLabel.text = bonusData.bonusName;
		explanatoryLabel.text = bonusData.explanatory;
		
		// 改行数を算出
		string[] cv = explanatoryLabel.text.Split('\n');
		float addY = explanatoryLabelHeight * (cv.Length - 1);
		explanatoryBGSprite.height += (int)addY;
		allBGSprite.height += (int)addY;
		noActionFilter.height += (int)addY;
		
		noActionObj.SetActive(!bonusData.isActionOK);
		
		
		// 特定条件置き換え可能なもの
		if(bonusData.NeedMemoryIds.Count != 0) {
			List<string> lvTxtList = new List<string>();
			foreach(bool b in bonusData.NeedMemoryIds.Values) {
				if(bonusData.isActionOK && b) {
					// 使用可能
					lvTxtList.Add("[B3FB65]");
				}
				else {
					// 使用不可
					lvTxtList.Add("[808080]");
				}
			}
			explanatoryLabel.text = string.Format(explanatoryLabel.text, lvTxtList.ToArray());
		}


		// 適応キャラがいればキャラアイコンと表示
		if(bonusData.mainCharaID != 0) {
			// Icons are named by the zero-padded master ID, and "[-]" closes the NGUI colour
			// opened by SkillColorList.
			charaIcon.spriteName = bonusData.mainCharaID.ToString("d3");
			charaActionLabel.text 
				= CharacterDetailDef.SkillColorList[bonusData.mainSkillActionType] + BattleDef.ACTION_TYPE_TXT[(int)bonusData.mainSkillActionType] + "[-]";

			// 従キャラアイコン表示
			foreach(int cID in bonusData.subCharaIDList) {
				if(cID == 0)
					continue;

				// charaIcon acts as a template. Each non-zero sub character gets a clone under the
				// table, whose first child label shows the sub action, or サポート in white when the
				// sub type is 0.
				ABSprite cS = Instantiate(charaIcon) as ABSprite;
				cS.gameObject.SetActive(true);
				cS.transform.parent = charaIconTable.transform;
				cS.transform.localPosition = Vector3.zero;
				cS.transform.localScale = Vector3.one;
				cS.spriteName = cID.ToString("d3");
				UILabel label = cS.transform.GetChild(0).GetComponent<UILabel>();
				if (bonusData.subSkillActionType != 0) {
					label.text = CharacterDetailDef.SkillColorList[bonusData.subSkillActionType] + BattleDef.ACTION_TYPE_TXT[(int)bonusData.subSkillActionType] + "[-]";
				}
				else {
					label.text = "[FFFFFF]サポート[-]";
				}
			}

			// デッキボーナス条件非表示
			explanatoryCondition.gameObject.SetActive(false);
		}
		else {
			// 条件がスクール所属からならば
			// 背景のサイズを上げる

			int fStorage = explanatoryCondition.fontSize;

			// 条件リソースの背景サイズを初期化する
			int bgOutStorage = conditionBGSprite.height - 60;
			// School bonus: the condition background is reset to 60, its old excess over 60 is
			// taken off the whole background, and the font size serves as line height. Example:
			// condition background 90, font 20, one newline gives an excess of 30 and a condition
			// background of 80. The whole background then changes by -30 + 20 = -10.
			conditionBGSprite.height = 60;

			explanatoryCondition.text = AppMgr.schoolMasterDataList[bonusData.schoolID].shortName + bonusData.conditionText;


			// 改行数を算出
			string[] cInfo = explanatoryCondition.text.Split('\n');
			float carryFontSize = fStorage * (cInfo.Length - 1);
			conditionBGSprite.height += (int)carryFontSize;
			allBGSprite.height += -bgOutStorage + fStorage * (cInfo.Length - 1);

			// 従キャラ表示
			charaIconTable.gameObject.SetActive(false);

			// The explanatory block moves up by the removed excess, and its x and z are set to 0.
			explanatoryLabel.transform.parent.localPosition = new Vector3(0, explanatoryLabel.transform.parent.localPosition.y + bgOutStorage, 0);
		}

		// Lays out the cloned icons; for school bonuses the table is already hidden.
		charaIconTable.Reposition();
	}

	/// <summary>
	/// Read by DeckBonusPopUp after setLabel, so it includes every height change made there.
	/// </summary>
	public int getHeight () {
		return allBGSprite.height;
	}


}
