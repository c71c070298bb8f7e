/*
 * Builds and refreshes a character status screen. initOrganizeScene finds the child widgets by
 * their hierarchy paths, initializes the three sub-tab windows and then builds the equipment grid.
 * updateEquipmentIcon creates one icon per equipment slot from characterData.MemoryIDList and can
 * add a lock slot; setInfo then refreshes the labels, the main memory icon, the slot textures and
 * the base-action highlights. Taps arrive through tapBtn, keyed by the pressed button's name.
 * Auto-equip and clear-all change MemoryIDList and the isEquipment flags in AppMgr.memoryDataList
 * before handing the data back to CharacterDetailMgr. initOrganizeScene must run first, because
 * every other method reads the fields it fills.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 
 * 
 *   キャラクターステータス画面　本体クラス
 * 
 * 
 *  */
public class CharacterDetailWindow : MonoBehaviour {
	
	/// <summary>
	/// Played in reverse by backWindow and by the close button to slide the window out.
	/// </summary>
	TweenPosition	tweenPos;				// 親コンポーネント
	
	CharacterDetailMgr charaDetailMgr;
	CharaData		characterData;
	
	UILabel characterNameLabel;				// キャラ名
	
	UILabel schoolNameLabel;				// 所属名
	UILabel lvLabel;						// Lv
	UILabel expLabel;						// 貯まってるExp
	UILabel expMaxLabel;					// 次のLv
	UILabel characterPowLabel;				// 総合力
	
	UILabel characterJmpLabel;				// Jump
	UILabel characterStmLabel;				// スタミナ
	UILabel characterBrnLabel;				// 体力
	UILabel characterTecLabel;				// 持続力
	UILabel characterSpdLabel;				// センス
	
	UILabel characterPositionLabel;			// 格好
	
	MemoryIcon mainMemoryIcon;			// 主思い出アイコン
	UILabel mainMemoryEmptyLabel;		// 未装備表示ラベル
	/// <summary>
	/// One label per base action; the action type minus one is the index, so types 1 to 6 map to
	/// slots 0 to 5.
	/// </summary>
	UILabel[] baseActionLabels =new UILabel[6];		// ステータスのスキル表示ラベル
	bool[] baseActionEnable = new bool[6];
	
	RadarChart characterChartTotal;			// 総合パワーのチャート
	RadarChart characterChartChara;			// キャラ部分のパワーチャート
	
	// 装備インデックスとアイコンのリスト
	Dictionary<int,CharacterEquipmentIcon> equipmentMemoryList = new Dictionary<int, CharacterEquipmentIcon>();
	
	// 各情報タブがある
	UISprite				memoryTab;
	UISprite				bondsSkillTab;
	UISprite				bondsLvTab;
	UISprite				dressTab;
	
	// 各情報
	GameObject				memoryTabWindow;
    CharacterBondsSkillTabWindow    bondsSkillTabWindow;
    public CharacterBondsLvTabWindow    bondsLvTabWindow;
	public CharacterDressWindow		dressWindow;
	
	//自動装備ボタン
	UIButton				AutoButton;
	//全クリアボタン
	UIButton				ClearAllButton;
	
	//装備変更ボタン
	public UILabel			SwitchBtnLabel;
	
	// 装備中思い出アイコンのグリッドオブジェクト
	UIScrollView	itemScrollView;
	public UIGrid		grid;

    static Dictionary<string, int> pw = null;
	
	/// <summary>
	/// Every FindChild path here is literal, so a renamed or moved child makes GetComponent fail
	/// with a NullReferenceException.
	/// </summary>
	public void initOrganizeScene(CharacterDetailMgr _charaDetailMgr, CharaData _charaData)
	{
		charaDetailMgr				= _charaDetailMgr;
		characterData				= _charaData;
		tweenPos					= gameObject.GetComponent<TweenPosition>();
		characterNameLabel			= gameObject.transform.FindChild("CharaStatus/NameLabel").GetComponent<UILabel>();
		schoolNameLabel				= gameObject.transform.FindChild("CharaStatus/School/Value").GetComponent<UILabel>();
		lvLabel						= gameObject.transform.FindChild("CharaStatus/Lv/Value").GetComponent<UILabel>();
		expLabel					= gameObject.transform.FindChild("CharaStatus/Exp/Value").GetComponent<UILabel>();
		expMaxLabel					= gameObject.transform.FindChild("CharaStatus/Exp/MaxValue").GetComponent<UILabel>();
		
		characterPowLabel			= gameObject.transform.FindChild("CharaStatus/Pow/Value").GetComponent<UILabel>();
		characterJmpLabel			= gameObject.transform.FindChild("CharaStatus/Jmp/Value").GetComponent<UILabel>();
		characterStmLabel			= gameObject.transform.FindChild("CharaStatus/Stm/Value").GetComponent<UILabel>();
		characterBrnLabel			= gameObject.transform.FindChild("CharaStatus/Brn/Value").GetComponent<UILabel>();
		characterTecLabel			= gameObject.transform.FindChild("CharaStatus/Tec/Value").GetComponent<UILabel>();
		characterSpdLabel			= gameObject.transform.FindChild("CharaStatus/Spd/Value").GetComponent<UILabel>();
		AutoButton                  = gameObject.transform.FindChild("MemoryTabWindow/Button/AutoBtn").GetComponent<UIButton>();
		ClearAllButton              = gameObject.transform.FindChild("MemoryTabWindow/Button/ClearAllBtn").GetComponent<UIButton>();
		characterPositionLabel		= gameObject.transform.FindChild("CharaStatus/Position/Value").GetComponent<UILabel>();
		
		characterChartTotal			= gameObject.transform.FindChild("CharaStatus/Chart").GetComponent<RadarChart>();
		characterChartChara			= gameObject.transform.FindChild("CharaStatus/ChartChara").GetComponent<RadarChart>();
		
		memoryTab					= gameObject.transform.FindChild("Tabs/MemoryTab").GetComponent<UISprite>();
		bondsSkillTab				= gameObject.transform.FindChild("Tabs/BondsSkillTab").GetComponent<UISprite>();
		bondsLvTab					= gameObject.transform.FindChild("Tabs/BondsLvTab").GetComponent<UISprite>();
		dressTab					= gameObject.transform.FindChild("Tabs/DressTab").GetComponent<UISprite>();

		memoryTabWindow				= gameObject.transform.FindChild("MemoryTabWindow").gameObject;
		bondsSkillTabWindow		    = gameObject.transform.FindChild("BondsSkillTabWindow").GetComponent<CharacterBondsSkillTabWindow>();
		bondsLvTabWindow		    = gameObject.transform.FindChild("BondsLvTabWindow").GetComponent<CharacterBondsLvTabWindow>();
		dressWindow					= gameObject.transform.FindChild("DressTabWindow").GetComponent<CharacterDressWindow>();
		
		itemScrollView				= gameObject.transform.FindChild("MemoryTabWindow/Scroll View/").GetComponent<UIScrollView>();
		grid						= gameObject.transform.FindChild("MemoryTabWindow/Scroll View/Grid").GetComponent<UIGrid>();
		
		// The dress window's own init further down reads dressClearButton, so this assignment has
		// to come before that call.
		dressWindow.dressClearButton = gameObject.transform.FindChild("DressTabWindow/Button/DressClearBtn").GetComponent<UIButton>();
		
		// 規師ステータスのスキル表示ラベルをリストアップ
		for(int i = 1; i <= 6;++i)
		{
			// "d2" pads the number to two digits, so i = 1 looks up "Skill01" and i = 6 looks up
			// "Skill06".
			baseActionLabels[(i-1)] = gameObject.transform.FindChild("CharaStatus/MemoryActionFrame/Skill"+i.ToString("d2")).GetComponent<UILabel>();
		}
		
		mainMemoryIcon				= gameObject.transform.FindChild("CharaStatus/MemoryIconPanel/MemoryIconFrame/MemoryIcon").GetComponent<MemoryIcon>();
		mainMemoryEmptyLabel		= gameObject.transform.FindChild("CharaStatus/MemoryIconPanel/MemoryIconFrame/EmptyLabel").GetComponent<UILabel>();
		
		// 各タブ初期化
		bondsSkillTabWindow.initOrganizeScene(charaDetailMgr,characterData);
		bondsLvTabWindow.initOrganizeScene(charaDetailMgr,characterData);
		dressWindow.initOrganizeScene(charaDetailMgr,characterData);
		// Starts on the memory tab, matching the visibility that onTapTab(0) sets, though the tab
		// depths stay as authored.
		memoryTabWindow.SetActive(true);
		bondsSkillTabWindow.gameObject.SetActive(false);
		bondsLvTabWindow.gameObject.SetActive(false);
		dressWindow.gameObject.SetActive(false);
		
		
		// グリッドを作ってアイコンをセット
		updateEquipmentIcon();
		
	}
	
	// 装備アイコンの更新
	public void updateEquipmentIcon(bool isUpdateChara = true)
	{
		// 装備前：タップすると装備前設定画面に行く　
		// 装備後：タップすると装備後編集画面に行く
		
		// 子供を全削除
		// 関連づけもしっちゃかめっちゃかの可能性　この後で親もろとも破棄するかもしれない
		foreach (Transform object1 in grid.transform)
		{
			// Destroys the old slot icons at once, so only the icons created below are under the
			// grid when Reposition runs.
			Object.DestroyImmediate(object1.gameObject);
		}
		//以下で再度取得して再度作成するので、子供は全削除する
		NGUITools.DestroyChildren(grid.transform);
		
		// 装備記憶のリセット
		equipmentMemoryList.Clear();
		
		// One icon per unlocked slot; slot 0 is MAIN and the rest are SUB. Example:
		// memoryEquipmentCount 4 with two IDs equipped gives filled slots 0 and 1 and empty slots
		// 2 and 3.
		for(int i=0; i< characterData.memoryEquipmentCount; ++i)
		{

			CharacterEquipmentIconDef.EquipementType type = (i>0)?CharacterEquipmentIconDef.EquipementType.SUB:CharacterEquipmentIconDef.EquipementType.MAIN;
			
			CharacterEquipmentIcon result = null;
			
			// Equipped IDs are packed at the front of MemoryIDList, so list index i is slot i.
			if(i < characterData.MemoryIDList.Count)
			{
				// 思い出を装備済み
				MemoryData memoryData = AppMgr.memoryDataList[characterData.MemoryIDList[i]];
				
				result = CharacterEquipmentIcon.createInstance(grid.transform,i,type,memoryData,this.charaDetailMgr);
                // The texture loads in a coroutine on this component, so the icon can appear
                // before its image does.
                StartCoroutine(result.loadMemoryTexture(characterData.MemoryIDList[i]));
				
			}else
			{
				//思い出を未装備
				MemoryData memoryData=null;
				result = CharacterEquipmentIcon.createInstance(grid.transform,i,type,memoryData,this.charaDetailMgr);
				result.clearMemory();
			}
			result.updateView();
			
			// 配列に追加
			if(!equipmentMemoryList.ContainsKey(i)){
				equipmentMemoryList.Add(i,result);
			}
			
		}
		
		// Only disables the button here; updateMemoryTetxure, reached through setInfo, is what
		// enables it again.
		if(characterData.MemoryIDList.Count <= 0)
		{
			buttonGlayOut(ClearAllButton,false);
		}
		
		// 鍵装備枠を表示する
		if (characterData.equipmentReleaseNeedItemList.ContainsKey(characterData.memoryEquipmentCount + 1))
		{
			MemoryData empty = null;
			CharacterEquipmentIcon icon = CharacterEquipmentIcon.createInstance(grid.transform,characterData.memoryEquipmentCount,CharacterEquipmentIconDef.EquipementType.LOCK, empty, this.charaDetailMgr);
			icon.clearMemory();
			icon.lockFilterObj.SetActive(true);
		}
		
		// グリッドの再配置
		grid.Reposition();
		
		if(isUpdateChara)
		{
			// キャラ部分更新
			setInfo();
		}
	}
	
	// 外見キャラデータ部分よりパワーの計算処理を先行して分離
	private void upDateStatusView()
	{
		// ここで総合パワーの計算処理をモジュール化したものを呼ぶ
		characterData.totalStatus.calcTotalPower();
		
		// 諸パラ(総合力・JPM・スタミナ・体力・持続力・センス) : とりま全部再計算して再表示
		characterPowLabel.text		= characterData.totalStatus.power.ToString();
		characterJmpLabel.text		= characterData.totalStatus.jump.ToString();
		characterStmLabel.text		= characterData.totalStatus.staminaMax.ToString();
		characterBrnLabel.text		= characterData.totalStatus.brain.ToString();
		characterTecLabel.text		= characterData.totalStatus.technique.ToString();
		characterSpdLabel.text		= characterData.totalStatus.speed.ToString();
		
	}
	
	/// <summary>
	/// Reuses the icons in equipmentMemoryList without rebuilding them. Each slot below
	/// memoryEquipmentCount must already have an entry from updateEquipmentIcon. Also refreshes the
	/// static dress icon owned by CharacterDressWindow.
	/// </summary>
	public void updateMemoryTetxure(bool isLive2dUpdate = true)
	{
		for(int i=0; i < characterData.memoryEquipmentCount; ++i)
		{
			if(i < characterData.MemoryIDList.Count)
			{
				StartCoroutine(equipmentMemoryList[i].loadMemoryTexture(characterData.MemoryIDList[i]));
			}else
			{
				equipmentMemoryList[i].clearMemory();
			}
			equipmentMemoryList[i].updateView();
		}
		
		// Clear-all is enabled exactly when at least one memory is equipped.
		if(characterData.MemoryIDList.Count <= 0)
		{
			buttonGlayOut(ClearAllButton,false);
		}
		else
		{
			buttonGlayOut(ClearAllButton,true);
		}
		
		// CharacterDressWindow.icon is static and is set by the dress window's init, which
		// initOrganizeScene calls before any refresh.
		if(characterData.DressMemory != null)
		{
			StartCoroutine(CharacterDressWindow.icon.loadMemoryTexture(characterData.DressMemory.userMemoryID));
			CharacterDressWindow.icon.typeLabel.gameObject.SetActive(true);
			buttonGlayOut(dressWindow.dressClearButton,true);
		}
		else
		{
			CharacterDressWindow.icon.clearMemory();
			CharacterDressWindow.icon.typeLabel.gameObject.SetActive(false);
			buttonGlayOut(dressWindow.dressClearButton,false);
		}
		
		// キャラ着せ替え
		if(isLive2dUpdate)
		{
			// Rebuilds the Live2D model in a coroutine on the manager; passing false skips this
			// rebuild.
			StartCoroutine(charaDetailMgr.CreateLive2D());
		}
		CharacterDressWindow.icon.updateView();
	}
	
	// 表示更新
	public void setInfo(bool isLive2dUpdate = true)
	{
		// 名前
		characterNameLabel.text		= characterData.familyName+characterData.firstName;
		
		// Lv
		// 色を接頭辞に入れておくことで可変式に
		lvLabel.text				= (CharacterDetailDef.CHARA_LV_COLOR + LabelNumberLimit.ToString(characterData.totalStatus.lv, CharacterDetailDef.CHARA_LV_DISPLAY_LIMIT));
		
		// 所属名
	    if ((AppMgr.schoolMasterDataList.ContainsKey(characterData.schoolType)) == true)
		{
			schoolNameLabel.text	= AppMgr.schoolMasterDataList[characterData.schoolType].name;
		}
		else
		{
			AppMgr.DebugLog(SurfDef.DebugLogType.ERROR, "Unknown School Type : " + characterData.schoolType);
			schoolNameLabel.text	= string.Empty;
		}
		
		// Exp関連
		expLabel.text				= characterData.totalStatus.exp.ToString();
		expMaxLabel.text			= "/" + characterData.totalStatus.expMax.ToString();
		
		//装備する思い出の特技獲得量改修対応
		upDateStatusView();
		
		// The position enum's integer value is the index into CharaPosName.
		characterPositionLabel.text	= CharacterDetailDef.CharaPosName[((int)characterData.position)];
		
		// 主思い出
		if(characterData.MemoryIDList.Count != 0)
		{
			mainMemoryIcon.init(AppMgr.memoryDataList[characterData.MemoryIDList[0]]);
			StartCoroutine(mainMemoryIcon.loadMemoryTexture(characterData.MemoryIDList[0]));
			mainMemoryIcon.dispChange(MemoryMixDef.DispType.RARITY);
			mainMemoryEmptyLabel.gameObject.SetActive(false);
		}else
		{
			mainMemoryIcon.clearMemoryTexture();
			mainMemoryEmptyLabel.gameObject.SetActive(true);
		}
		// Runs whether or not a main memory is equipped.
		mainMemoryIcon.rewardMemoryRarityIcon.setMemoryDetailMainInfo();
		
		// 装備中思い出
		updateMemoryTetxure(isLive2dUpdate);
		
		// 主思い出の基本動作の欄を埋める
		setBaseAction();
	}
	
	// 装備中思い出を指定インデックスのスロットに装備・解除する
	public void setMemoryEquipmentView(int _equipmentNo,bool _isEquipment ){
		if(_isEquipment)
		{
			AppMgr.memoryDataList[characterData.MemoryIDList[_equipmentNo]].isEquipment= true;
			buttonGlayOut(ClearAllButton,true);
		}else{
			AppMgr.memoryDataList[characterData.MemoryIDList[_equipmentNo]].isEquipment= false;
			characterData.MemoryIDList.RemoveAt(_equipmentNo);
			
			if(characterData.MemoryIDList.Count <= 0)
			{
				buttonGlayOut(ClearAllButton,false);
			}
		}
	}
	
	// 選択思い出を元に基本動作の一覧を更新
	public void setBaseAction()
	{
		// とりま全部無効化→今回の装備がON化する
		for(int i=0; i<6;++i)
		{
			baseActionEnable[i] = false;
			baseActionLabels[i].color = CharacterDetailDef.BASE_ACTION_DISABLE_TINT;
		}
		
		// キャラ基本動作有効化
		// 思い出のリスト回して基本動作記載を参考に有効化
		foreach(int id in characterData.MemoryIDList){
			// idの思い出データを得る
			MemoryData memory =AppMgr.memoryDataList[id];
			int n = (int)memory.skillData.actionType;
			
			// 万が一MAX値を超えてヌルポ避け
			if(n > 6){
				continue;
			}else if(n > 0)
			{
				// 有効化
			  	baseActionEnable[(n-1)] = true;
				// 色復活
				baseActionLabels[(n-1)].color = Color.white;
			}
			
		}
		
	}
	
	// チャートをこれから表示する前に呼んでください
	public void setChart()
	{
		
		// 物理座標　Zを上げて手前に持ってくる
		characterChartTotal.transform.localPosition	= new Vector3(characterChartTotal.transform.localPosition.x,
																  characterChartTotal.transform.localPosition.y,1.0f);
		characterChartTotal.gameObject.SetActive(true);
		characterChartTotal.initPlane(characterData.totalStatus, characterData.totalStatus.highStatusPoint(), null);
		characterChartTotal.progressStart();
		
		characterChartChara.gameObject.SetActive(true);
		characterChartChara.initPlane(characterData.statusCharacter, characterData.totalStatus.highStatusPoint(), null);
		characterChartChara.progressStart();

	}
	
	// 思い出の自動装備
	private void setMemoryAuto()
	{
		if(charaDetailMgr.charaMemoryDataList.Count <= 0)
		{
			return;
		}
		
		// 走査用カウンタ(最初は装備上限数)
		int loopMax = characterData.memoryEquipmentCount;
		// 思い出数が装備可能数より少なければ思い出数までにする
		if (charaDetailMgr.charaMemoryDataList.Count < characterData.memoryEquipmentCount)
		{
			loopMax = charaDetailMgr.charaMemoryDataList.Count;
		}
		// 思い出を降順でソート
		charaDetailMgr.charaMemoryDataList.Sort(SortEquipmentMemory);
		
		// 装備中思い出の装備状態を解除する
		foreach( int oldMemory in characterData.MemoryIDList)
		{
			AppMgr.memoryDataList[oldMemory].isEquipment = false;
			// 思い出リストを走査して一致すれば装備状態を解除する
			foreach(MemoryData memory in charaDetailMgr.charaMemoryDataList)
			{
				//一致してなければ
				if(memory.userMemoryID != oldMemory)
				{
					continue;
				}
				//装備状態を解除する
				memory.isEquipment = false;
			}
		}
		
		// 装備中思い出リスト
		characterData.MemoryIDList.Clear();
		
		// 能力値が高い順に装備していく
		foreach(MemoryData memory in charaDetailMgr.charaMemoryDataList)
		{
			// 再計算させて処理軽減
			memory.memoryStatus.calcTotalPower();
			
			// すでに装備中でなければ装備する
			if(!memory.isEquipment)
			{
				characterData.MemoryIDList.Add(memory.userMemoryID);
				// The ID was just appended, so Count - 1 is its slot index, as
				// setMemoryEquipmentView expects.
				setMemoryEquipmentView(characterData.MemoryIDList.Count - 1,true);
			}
			
			// 装備可能枠超えてたら脱出
			if(characterData.MemoryIDList.Count >= characterData.memoryEquipmentCount)break;
		}
		
	}
	
	//
	// 効果：ソートに使う評価式 総合パワーの降順
	// 戻値：比較結果
	//
	public static int	SortEquipmentMemory(MemoryData _a, MemoryData _b)
	{
		// nullケア
		if(_a == null)
		{
			if(_b == null)
			{
				return 0;
			}
			return -1;
		}else if(_b == null)
		{
			return 1;
		}
		
		return (_b.memoryStatus.totalPower.CompareTo(_a.memoryStatus.totalPower));
	}
	
	public RadarChart getChartChart()
	{
		return characterChartTotal;
	}
	
	public RadarChart getChartChartChara()
	{
		return characterChartChara;
	}
	
	
	// 後ろに下がる
	public void backWindow(){
		tweenPos.PlayReverse();
	}
	
	// ボタン押されたとき
	public void tapBtn()
	{
		// 演出中は操作不可能に
        if (this.charaDetailMgr.equipmentReleaseAnimationFlag) {
            return;
        }

        // どのボタンかによる処理
        string buttonName = UIButton.current.name;
		
        // 次から何のボタンかで分岐
        switch (buttonName)
        {
		// 多機能な「↓」
            case "CloseBtn":
                tweenPos.PlayReverse();
                break;

            // オート装備
            case "AutoBtn":
                {
                    // 他裏の表示更新
                    setMemoryAuto();

                    upDateStatusView();
					// Hands the changed character data to the manager before equipMemory is
					// called.
					charaDetailMgr.setMemoryData(characterData);
                    charaDetailMgr.equipMemory();

                    break;
                }
            // 全クリアボタン
            case "ClearAllBtn":
                {
                    // maxLength is captured up front because Count shrinks on each removal.
                    // Removing the last index each time avoids shifting: with 3 IDs, indexes 2, 1
                    // and 0 are removed.
                    for (int i = 0, maxLength = characterData.MemoryIDList.Count; i < maxLength; ++i )
                    {
                        // 装備解除処理
                        setMemoryEquipmentView(characterData.MemoryIDList.Count - 1, false);
                    }

                    // 外見パワーの再計算処理
                upDateStatusView();
					charaDetailMgr.setMemoryData(characterData);
                    charaDetailMgr.equipMemory();

                    break;
                }
            // 着せ替え解除ボタン
            case "DressClearBtn":
                {
                    // 着せ替えの思い出を空にすることで装着解除になる
                    characterData.DressMemory = null;

                    charaDetailMgr.equipMemory();
                    break;
                }
			case "SwitchBtn":
			{
				// Grid children without a CharacterEquipmentIcon, if any, are skipped by the null
				// check.
				foreach(Transform transform in grid.transform)
				{
					CharacterEquipmentIcon memoryicon = transform.GetComponent<CharacterEquipmentIcon>();
					if(memoryicon!=null)
					{
						memoryicon.changeDisplay();
						memoryicon.TapChangeButton();
					}
				}
				break;
			}
			case "StatusChangeButton":
			{
				// Unlike SwitchBtn, this only calls TapChangeButton and does not change the
				// display.
				foreach(Transform transform in grid.transform)
				{
					CharacterEquipmentIcon memoryicon = transform.GetComponent<CharacterEquipmentIcon>();
					if(memoryicon!=null)
					{
						memoryicon.TapChangeButton();
					}
				}
				break;
			}
            // 該当処理なし
            default:
                break;
        }
        

    }
	
	// タブ
	public void onTapTab(int tab)
	{
		// Tab 0 is memories, 1 bond skill, 2 bond level and 3 dress. The chosen tab gets depth 10
		// so it draws in front, and only its window is active. Any other value changes nothing.
		switch(tab)
		{
		// 思い出
		case 0:
			memoryTab.depth				= 10;
			bondsSkillTab.depth			= 2;
			bondsLvTab.depth			= 1;
			dressTab.depth				= 1;
		
			memoryTabWindow.SetActive(true);
			bondsSkillTabWindow.gameObject.SetActive(false);
			bondsLvTabWindow.gameObject.SetActive(false);
			dressWindow.gameObject.SetActive(false);
			break;

		// 友情スキル
		case 1:
			memoryTab.depth				= 1;
			bondsSkillTab.depth			= 10;
			bondsLvTab.depth			= 1;
			dressTab.depth				= 1;
			memoryTabWindow.SetActive(false);
			bondsSkillTabWindow.gameObject.SetActive(true);
			bondsLvTabWindow.gameObject.SetActive(false);
			dressWindow.gameObject.SetActive(false);
			break;

		// 友情Lv
		case 2:
			memoryTab.depth				= 3;
			bondsSkillTab.depth			= 2;
			bondsLvTab.depth			= 10;
			dressTab.depth				= 1;
			memoryTabWindow.SetActive(false);
			bondsSkillTabWindow.gameObject.SetActive(false);
			bondsLvTabWindow.gameObject.SetActive(true);
			dressWindow.gameObject.SetActive(false);
			break;

		// 着せ替え
		case 3:
			memoryTab.depth				= 3;
			bondsSkillTab.depth			= 2;
			bondsLvTab.depth			= 1;
			dressTab.depth				= 10;
			memoryTabWindow.SetActive(false);
			bondsSkillTabWindow.gameObject.SetActive(false);
			bondsLvTabWindow.gameObject.SetActive(false);
			dressWindow.gameObject.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Sets the button's isEnabled and tints its "Label" child: half grey when disabled, white when
	/// enabled.
	/// </summary>
	private void buttonGlayOut(UIButton button,bool isEnable)
	{
		button.isEnabled=isEnable;
		UILabel label = button.transform.FindChild("Label").GetComponent<UILabel>();
		if(label != null){
			if(!isEnable){
				label.color = new Color(0.5f,0.5f,0.5f);
			}else{
				label.color = new Color(1.0f,1.0f,1.0f);
			}
		}
	}
	
}
