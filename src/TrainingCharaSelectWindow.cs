/*
 * Runs the training team selection window: it spawns a character icon for each team slot, sorts
 * the icons into regular members, supports and a libero, and fills the training team's ID map and
 * the manager's icon map, both keyed by stand position. It also switches between auto and manual
 * play, where manual slides in a bonus window, and it can gray out its buttons. Two actions, each
 * behind a confirmation box, either empty every slot or copy the main team in. Start must run
 * before createMember, because createMember uses the static trainingMgr that Start sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrainingCharaSelectWindow : MonoBehaviour 
{
	//--------------------------フィールド
	//リベロ
	CharacterIcon libero;
	//リベロ以外のアイコンだけのリスト
	List<CharacterIcon> members = new List<CharacterIcon>();
	//サポートのアイコンだけのリスト
	List<CharacterIcon> supports = new List<CharacterIcon>();
	//サポートリベロの位置管理
	List<Vector3> supportPosList = new List<Vector3>();
	//アイコンの並び方
	public TeamOrganizeDef.SortType viewType;
	//全解除ボタン
	public UIButton releaseBtn;
	//編成反映ボタン
	public UIButton teamSetBtn;
	//全解除で出す確認ボタン
	MessageBox releaseConfBtn;
	//編成反映で出す確認ボタン
	MessageBox teamMemberSetConfBtn;
	//トレーニングマネージャー
	static TrainingMgr trainingMgr;
	//今は自動行動なのか
	private bool isAutoAction = true;
	//オート設定のボタン
	public UIButton autoBtn;
	//オート設定の表示文字
	public UILabel autoLabel;
	//手動時に出る追加ボーナスの表示に使うやつ
	private TweenPosition manualBonusTween;
	//手動時に出る追加ボーナスの表示に使うやつ
	private UILabel autoBonusLabel;
	//手動時に出る追加ボーナスのWidgetリスト
	List<UIWidget> manualBonusWidgetList = new List<UIWidget>();
	//--------------------------関数

	public List<CharacterIcon> GetAllIcon()
	{
		List<CharacterIcon> iconList = new List<CharacterIcon>();
		iconList.AddRange(members);
		iconList.AddRange(supports);
		// The order is members, then supports, then the libero last.
		iconList.Add(libero);
		return iconList;
	}

	void Start()
	{
		trainingMgr = AppMgr.getSceneBaseManager() as TrainingMgr;
		manualBonusTween = gameObject.transform.FindChild("AutoBtn/Bonus/Window").GetComponent<TweenPosition>();
		autoBonusLabel = gameObject.transform.FindChild("AutoBtn/Bonus/Window/BonusLabel").GetComponent<UILabel>();
		// isAutoAction starts true, so this first toggle leaves the window in manual mode, with
		// the OFF label, the off sprite and the bonus window tweened in reverse. The tween lookups
		// above must come first because tapAutoBtn uses manualBonusTween.
		tapAutoBtn();//自動化状態の初期化
		Transform parent = gameObject.transform.FindChild("AutoBtn/Bonus/Window").gameObject.transform;
		for(int index = 0;index < parent.childCount;index++)
		{
			manualBonusWidgetList.Add(parent.GetChild(index).GetComponent<UIWidget>());
		}
	}

	/// <summary>
	/// Fills the Member slots in order from the training team's character IDs and stops once every
	/// child slot has an icon; an ID of 0 gives an empty CharaData. The team class of each slot
	/// index decides its bucket and its key in memberIDList and teamCharaIconList. Support and
	/// bench slots take keys 10, 11 and so on, the starting libero takes LIBERO, and every other
	/// slot takes 0, 1, 2 in order.
	/// </summary>
	public void createMember()
	{
		int memberCount = 0;
		int supportCount = 0;
		int num = 0;
		TrainingMgr managerScript = GameObject.Find("TrainingMgr").GetComponent<TrainingMgr>();
		GameObject iconParent = gameObject.transform.FindChild("Member").gameObject;
		int posIndex = 0;
		foreach(int charaID in AppMgr.trainingTeamData.charaIDList)//表示顔は全メンバーが対象
		{
			if(memberCount >= iconParent.transform.childCount)
			{
				break;
			}
			CharaData charaData = new CharaData();
			if(charaID != 0) charaData = AppMgr.charaDataList[charaID];
			
			GameObject iconObj = iconParent.transform.GetChild(memberCount++).gameObject;
			CharacterIcon iconScript = Instantiate(Resources.Load<CharacterIcon>("Prefab/TeamOrganize/CharacterIcon")) as CharacterIcon;
			iconScript.transform.parent = iconObj.transform;
			iconScript.transform.localScale = Vector3.one;
			iconScript.transform.localPosition = Vector3.zero;
			iconScript.name = iconObj.name;
			UIButton btn = iconScript.GetComponent<UIButton>();
			btn.onClick.Add(new EventDelegate(managerScript,"tapCharaIcon"));
			// Reads the parameters of onClick[0], so the prefab's button must have no click
			// entries of its own. The icon becomes the argument passed to tapCharaIcon.
			EventDelegate.Parameter obj = btn.onClick[0].parameters[0];
			obj.obj = iconScript;
			
			CharaData chara_t = charaData;
			iconScript.charaData = chara_t;
			iconScript.charaData.teamClass = TeamOrganizeMgr.getTeamClass((BattleDef.StandCharaPosType)posIndex);
			if(TeamOrganizeMgr.getTeamClass((BattleDef.StandCharaPosType)posIndex) == TeamOrganizeDef.TeamClass.BENCH || (TeamOrganizeMgr.getTeamClass((BattleDef.StandCharaPosType)posIndex) == TeamOrganizeDef.TeamClass.SUPPORT))
			{//サポートだったら
				iconScript.charaData.teamClass = TeamOrganizeDef.TeamClass.SUPPORT;
				supports.Add(iconScript);
				managerScript.trainingTeam.memberIDList[(BattleDef.StandCharaPosType)(10+supportCount)] = chara_t.userCharaId;
				chara_t.nowStandPos = (BattleDef.StandCharaPosType)(10+supportCount);
				supportCount++;
			}
			else
			if(TeamOrganizeMgr.getTeamClass((BattleDef.StandCharaPosType)posIndex) == TeamOrganizeDef.TeamClass.STARTING_LIBERO)
			{//リベロだったら
				libero = iconScript;
				managerScript.trainingTeam.memberIDList[BattleDef.StandCharaPosType.LIBERO] = chara_t.userCharaId;
				chara_t.nowStandPos = BattleDef.StandCharaPosType.LIBERO;
			}
			else
			{//残りはメンバーだ
				managerScript.trainingTeam.memberIDList.Add((BattleDef.StandCharaPosType)num,chara_t.userCharaId);//このアドは取られない奴
				members.Add(iconScript);
				chara_t.nowStandPos = (BattleDef.StandCharaPosType)num;
				num++;
			}
			managerScript.teamCharaIconList.Add(chara_t.nowStandPos,iconScript);
			iconScript.changeCharaInfo(chara_t);
			posIndex++;
		}
		// Records the slot positions of the first two supports and the libero for liberoInOut,
		// which needs at least two supports and a libero among the filled slots.
		supportPosList.Add(supports[0].transform.parent.localPosition);
		supportPosList.Add(supports[1].transform.parent.localPosition);
		supportPosList.Add(libero.transform.parent.localPosition);
		managerScript.UpdateExpBonusIcon(managerScript.charaSelectWindow.GetAllIcon());
		trainingMgr.updateSpecialUPIcon(trainingMgr.charaSelectWindow.GetAllIcon(),true);
	}



	/// <summary>
	/// supportPosList holds [support 0, support 1, libero]. Moving in shifts each support one place
	/// to the right and wraps the libero to the front: support 0 goes to slot 1, support 1 to slot
	/// 2, and the libero to (2 + 1) % 3 = 0. Moving out puts each icon back at its recorded slot.
	/// </summary>
	public void liberoInOut(bool isIn)
	{
		int num = 0;
		if(isIn)
		{
			foreach(CharacterIcon icon in this.supports)
			{
				icon.transform.parent.localPosition = supportPosList[(num + 1) % 3];
				num++;
			}
			libero.transform.parent.localPosition = supportPosList[(num + 1) % 3];
		}
		else
		{
			foreach(CharacterIcon icon in this.supports)
			{
				icon.transform.parent.localPosition = supportPosList[num];
				num++;
			}
			libero.transform.parent.localPosition = supportPosList[num];
		}
	}
	//------------------------------------オートボタン

	//自動と手動の切り替え
	public void tapAutoBtn()
	{
		isAutoAction = !isAutoAction;
		autoLabel.text = TrainingDef.AUTO_BTN_LABEL_OFF;
		if(isAutoAction)
		{
			autoBtn.normalSprite = TrainingDef.AUTO_BTN_SPRITE_ON;
			autoLabel.text = TrainingDef.AUTO_BTN_LABEL_ON;
			manualBonusTween.enabled = false;
			manualBonusTween.PlayForward();
		}
		else
		{
			autoBtn.normalSprite = TrainingDef.AUTO_BTN_SPRITE_OFF;
			manualBonusTween.enabled = false;
			manualBonusTween.PlayReverse();
		}
	}

	public void setAuto(bool enable)
	{
		// Storing the opposite value and then toggling leaves isAutoAction equal to enable, and
		// refreshes the button, label and bonus tween just as a tap would.
		isAutoAction = !enable;
		tapAutoBtn();
	}

	public void setManualBonus(float value)
	{
		autoBonusLabel.text = string.Format(TrainingDef.MANUAL_BONUS_FORMAT,value);
	}

	//全解除ボタンのタッチエリア以外を薄くする
	public void setReleaseBtnEnable(bool enable)
	{
		releaseBtn.enabled = enable;
		teamSetBtn.enabled = enable;
		autoBtn.enabled =enable;
		// Gray marks the disabled state and white the enabled one, on the three buttons and on
		// every manual bonus widget.
		Color col = Color.white;
		if(!enable)
		{
			col = Color.gray;
		}
		releaseBtn.setBtnColorInChild(col,true);
		teamSetBtn.setBtnColorInChild(col,true);
		autoBtn.setBtnColorInChild(col,true);
		foreach(UIWidget wiget in manualBonusWidgetList)
		{
			wiget.color = col;
		}
	}

	//-----------------------------------------------------下のボタン(編成画面の)関連
	//全解除 : 確認ボタンを表示する
	public void allReleaseConf()
	{
		// The confirmation box is built only on the first call, with OK wired to allRelease and to
		// hiding the box, and Cancel wired to hiding it. Later calls reuse the box and simply show
		// it again.
		if(releaseConfBtn == null)
		{
			releaseConfBtn = MessageBox.Create(trainingMgr.objNGUIRoot.transform,MessageBoxDef.MessageBoxType.CANCEL_OK,TrainingDef.CHARA_ALL_RELEASE_EXPLANATORY,"確認",true);
			releaseConfBtn.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK,allRelease);
			releaseConfBtn.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK,releaseConfBtn.hideAnimation);
			releaseConfBtn.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL,releaseConfBtn.hideAnimation);
		}
		else
		{
			releaseConfBtn.showAnimation();
		}
	}

	//本当に根っこからの全解除
	public void allRelease()
	{
		Team tempTeam = trainingMgr.trainingTeam;
		// The keys are copied into a list first, so writing memberIDList entries inside the loop
		// does not disturb the enumeration. Every key must also have an icon in teamCharaIconList.
		List<BattleDef.StandCharaPosType> keyList = new List<BattleDef.StandCharaPosType>(tempTeam.memberIDList.Keys);
		foreach(BattleDef.StandCharaPosType posKey in keyList)
		{
			CharaData freeCharaData = new CharaData();
			tempTeam.memberIDList[posKey] = 0;
			trainingMgr.teamCharaIconList[posKey].charaData.teamClass = TeamOrganizeDef.TeamClass.OUT;
			trainingMgr.teamCharaIconList[posKey].charaData.nowStandPos = BattleDef.StandCharaPosType.MAX;
			// The icon is redrawn from an empty CharaData. Its stand position and team class are
			// then set back to the slot's own values, so the empty icon still belongs to that
			// slot.
			trainingMgr.teamCharaIconList[posKey].changeCharaInfo(freeCharaData);
			trainingMgr.teamCharaIconList[posKey].charaData.nowStandPos = posKey;
			trainingMgr.teamCharaIconList[posKey].charaData.teamClass = TeamOrganizeMgr.getTeamClass(posKey);
		}
		AppMgr.DebugLog(SurfDef.DebugLogType.INFO,"allRelease");
		trainingMgr.UpdateExpBonusIcon(trainingMgr.charaSelectWindow.GetAllIcon());
		trainingMgr.updateSpecialUPIcon(trainingMgr.charaSelectWindow.GetAllIcon(),true);
		trainingMgr.specialMarqueeSetting();
	}

	//編成反映 : 確認ボタンを表示する
	public void mainTeamSettingConf()
	{
		if(teamMemberSetConfBtn == null)
		{
			teamMemberSetConfBtn = MessageBox.Create(trainingMgr.objNGUIRoot.transform,MessageBoxDef.MessageBoxType.CANCEL_OK,TrainingDef.CHARA_TEAM_SET_EXPLANATORY,"確認",true);
			teamMemberSetConfBtn.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK,mainTeamSetting);
			teamMemberSetConfBtn.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK,teamMemberSetConfBtn.hideAnimation);
			teamMemberSetConfBtn.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.CANCEL,teamMemberSetConfBtn.hideAnimation);
		}
		else
		{
			teamMemberSetConfBtn.showAnimation();
		}
	}

	//編成反映 : メインチームを現在のトレーニングのチーム配置に反映させる
	public void mainTeamSetting()
	{
		// Starts from a fully released team and then copies in the main team's characters slot by
		// slot. If no team matches mainTeamNo, a new TeamData is used instead.
		allRelease();
		Team tempTeam = trainingMgr.trainingTeam;
		TeamData mainTeamData = new TeamData();
		foreach(TeamData team in AppMgr.teamDataList)
		{
			if(team.teamNo == AppMgr.userData.mainTeamNo)
			{
				mainTeamData = team;
				break;
			}
		}
		
		List<BattleDef.StandCharaPosType> keyList = new List<BattleDef.StandCharaPosType>(tempTeam.memberIDList.Keys);
		foreach(BattleDef.StandCharaPosType posKey in keyList)
		{
			CharaData charaData = new CharaData();
			// charaIDList is indexed by the StandCharaPosType value, so support key 10 reads entry
			// 10. An entry of 0 leaves the slot with an empty CharaData.
			if(mainTeamData.charaIDList[(int)posKey] != 0)
			{
				charaData = AppMgr.charaDataList[mainTeamData.charaIDList[(int)posKey]];
			}
			tempTeam.memberIDList[posKey] = charaData.userCharaId;
			trainingMgr.teamCharaIconList[posKey].changeCharaInfo(charaData);
			trainingMgr.teamCharaIconList[posKey].charaData.nowStandPos = posKey;
			trainingMgr.teamCharaIconList[posKey].charaData.teamClass = TeamOrganizeMgr.getTeamClass(posKey);
		}
		trainingMgr.UpdateExpBonusIcon(trainingMgr.charaSelectWindow.GetAllIcon());
		trainingMgr.updateSpecialUPIcon(trainingMgr.charaSelectWindow.GetAllIcon(),true);
		trainingMgr.specialMarqueeSetting();
	}

	public bool getAutoFlag()
	{
		// Auto play applies only when the toggle is on and no event is selected; any nonzero
		// nowSelectedEventId forces manual play.
		return isAutoAction && AppMgr.nowSelectedEventId == 0;
	}

}
