using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One rally line in the battle log; BigLog subclasses change the layout through the "this is
/// BigLog" checks.
/// </summary>
public class Log : MonoBehaviour
{
	public TweenPosition tweenPos;

	public GameObject spriteObj;

	public BattleDef.TeamType team;

	public UISprite BackGroundSprite;

	public GameObject charaParentObj;

	public ABSprite rallyFirstSprite;

	public ABSprite rallySecondSprite;

	public ABSprite rallyThirdSprite;

	public UILabel pointLabel;

	public UILabel resultLabel;

	public GameObject lineCross;

	public GameObject lineStraight;

	public GameObject actionObj;

	public int setCount;

	protected int totalPower;

	/// <summary>
	/// Four action rows, each with a name label and an action label.
	/// </summary>
	private UILabel[,] actionLabel = new UILabel[4, 2];

	public static Log createLog(Transform parentTrans)
	{
		Log log = Object.Instantiate(Resources.Load<Log>("Prefab/Battle/Dynamic/Log"));
		log.transform.parent = parentTrans;
		log.transform.localPosition = Vector3.zero;
		log.transform.localScale = Vector3.one;
		return log;
	}

	public void setTeam(BattleDef.TeamType teamType, BattleDef.ActionType action, int point, bool isBonds, bool isTouchAction)
	{
		team = teamType;
		if (teamType == BattleDef.TeamType.ENEMY_TEAM)
		{
			if (this is BigLog)
			{
				pointLabel.transform.localPosition = BattleDef.ENEMY_BIG_LOG_POINT_POS;
				spriteObj.transform.FindChild("Chara").gameObject.transform.localPosition = BattleDef.ENEMY_BIG_LOG_CHARA_POS;
			}
			else
			{
				spriteObj.transform.localPosition = BattleDef.ENEMY_LOG_POS;
				pointLabel.transform.localPosition = BattleDef.ENEMY_LOG_POINT_POS;
				spriteObj.transform.FindChild("Chara").gameObject.transform.localPosition = BattleDef.ENEMY_LOG_CHARA_POS;
			}
		}
		pointLabel.text = point.ToString();
		string text = "MyAction";
		string text2 = "01";
		// num picks the background variant: 2 by default, 3 for BLOCK, 1 for a touch action on the
		// small log, then +2 with bonds.
		int num = 2;
		if (action == BattleDef.ActionType.BLOCK)
		{
			num = 3;
		}
		if (isTouchAction && !(this is BigLog))
		{
			num = 1;
			spriteObj.transform.FindChild("Chara/BGUnderLine").gameObject.SetActive(value: false);
			BackGroundSprite.height = 140;
		}
		if (teamType == BattleDef.TeamType.ENEMY_TEAM)
		{
			text = "EnemyAction";
			resultLabel.pivot = UIWidget.Pivot.Right;
			text2 = "02";
			BackGroundSprite.spriteName = "log_bg_02_02";
			if (this is BigLog)
			{
				BackGroundSprite.spriteName = "log_base_02";
				BackGroundSprite.transform.localPosition = new Vector3(-300f, 0f, 0f);
			}
			BackGroundSprite.leftType = UIBasicSprite.AdvancedType.Tiled;
			BackGroundSprite.rightType = UIBasicSprite.AdvancedType.Invisible;
		}
		if (isBonds && !(this is BigLog))
		{
			num += 2;
			BackGroundSprite.gameObject.SetActive(value: false);
			GameObject gameObject = (GameObject)Object.Instantiate(Resources.Load("Prefab/Battle/LogBonds"));
			gameObject.transform.parent = spriteObj.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			UISprite component = gameObject.transform.FindChild("MiniGameLogBg").GetComponent<UISprite>();
			// Parsing the padded string back gives the plain number, e.g. num 4 gives
			// "log_bg_01_04" and the wave gives "log_bg_01_06".
			component.spriteName = "log_bg_" + text2 + "_0" + int.Parse(num.ToString("00")).ToString();
			component.leftType = BackGroundSprite.leftType;
			component.rightType = BackGroundSprite.rightType;
			UISprite component2 = gameObject.transform.FindChild("LogWave").GetComponent<UISprite>();
			component2.spriteName = "log_bg_" + text2 + "_0" + (int.Parse(num.ToString("00")) + 2).ToString();
			component2.leftType = BackGroundSprite.leftType;
			component2.rightType = BackGroundSprite.rightType;
			spriteObj.transform.FindChild(text + "/BondsSprite").gameObject.SetActive(value: true);
		}
		if (!(this is BigLog))
		{
			// This runs after the enemy branch, so on the small log it replaces "log_bg_02_02"
			// with the sprite for num.
			BackGroundSprite.spriteName = "log_bg_" + text2 + "_" + num.ToString("00");
		}
		// setTeam must run before setCharaSprite, which writes into these labels.
		actionObj = base.gameObject.transform.FindChild("LogSprite/" + text).gameObject;
		actionObj.SetActive(value: true);
		for (int i = 0; i < 4; i++)
		{
			actionLabel[i, 0] = actionObj.transform.FindChild(BattleDef.LOG_ACTION_OBJ_NAME[i] + "/Name").GetComponent<UILabel>();
			actionLabel[i, 1] = actionObj.transform.FindChild(BattleDef.LOG_ACTION_OBJ_NAME[i] + "/Action").GetComponent<UILabel>();
		}
	}

	/// <summary>
	/// ラリーの流れを表示する関数
	/// </summary>
	/// <param name="resultTxt">ラリー終了時の結果</param>
	public bool setCharaSprite(List<RallyLogData> character, string resultTxt)
	{
		bool result = false;
		List<RallyLogData> list = new List<RallyLogData>();
		foreach (RallyLogData item in character)
		{
			if (item.characters.Count != 0)
			{
				list.Add(item);
				// Keeps only the first four non-empty entries, one for each action row; with no
				// entries list2 stays empty.
				if (list.Count >= 4)
				{
					break;
				}
			}
		}
		resultLabel.text = resultTxt;
		// Entries come in newest first and are reversed so the rows read oldest first.
		list.Reverse();
		character = list;
		List<string> list2 = new List<string>();
		List<int> list3 = new List<int>();
		foreach (RallyLogData item2 in character)
		{
			if (!item2.isView)
			{
				continue;
			}
			foreach (Character character2 in item2.characters)
			{
				if (!(character2 == null))
				{
					string item3 = "flag";
					if (character2.charaData.masterCharaId != 0)
					{
						item3 = character2.charaData.masterCharaId.ToString("000");
					}
					list2.Add(item3);
					list3.Add((int)item2.action);
					// totalPower adds up over calls; nothing here resets it.
					totalPower += (int)character2.getActionStatus(item2.action, 1f);
				}
			}
		}
		if (list3.Count >= 1)
		{
			setLogMemAsset(list2[0], rallyFirstSprite);
		}
		if (list3.Count >= 2)
		{
			setLogMemAsset(list2[1], rallySecondSprite);
		}
		if (list3.Count >= 3)
		{
			setLogMemAsset(list2[2], rallyThirdSprite);
		}
		int num = 0;
		foreach (RallyLogData item4 in character)
		{
			string text = BattleDef.LOG_RESULT_MY_COLOR;
			if (item4.team == BattleDef.TeamType.ENEMY_TEAM)
			{
				text = BattleDef.LOG_RESULT_ENEMY_COLOR;
			}
			int num2 = 0;
			foreach (Character character3 in item4.characters)
			{
				if (!(character3 == null))
				{
					num2++;
					// From the third name on, a line break goes in before the name, so a row holds
					// two names per line.
					if (num2 >= 3)
					{
						actionLabel[num, 0].text += "\n";
					}
					actionLabel[num, 0].text = actionLabel[num, 0].text + text + character3.charaData.familyName + " ";
				}
			}
			actionLabel[num, 1].text = BattleDef.TOUCH_ACTION_RESULT_LABEL_COLOR[(int)item4.touchResult];
			if (item4.touchResult != BattleDef.TOUCH_ACTION_RESULT.NONE)
			{
				UISprite component = actionObj.transform.FindChild(BattleDef.LOG_ACTION_OBJ_NAME[num] + "/Touch").GetComponent<UISprite>();
				component.gameObject.SetActive(value: true);
				component.spriteName = BattleDef.TOUCH_ACTION_RESULT_LOG_SPRITE_NAME[(int)item4.touchResult];
				component.MakePixelPerfect();
				component.transform.localScale = BattleDef.LOG_TOUCH_SPRITE_SIZE;
			}
			actionLabel[num, 1].text += BattleDef.ACTION_TYPE_TXT[(int)item4.action];
			num++;
		}
		// With three or more characters, the sprites keep the positions set in the prefab.
		switch (list3.Count)
		{
		case 0:
			result = true;
			break;
		case 1:
			if (this is BigLog)
			{
				rallyFirstSprite.gameObject.transform.localPosition = BattleDef.BIG_LOG_CHARA_POS_FIRST;
			}
			else
			{
				rallyFirstSprite.gameObject.transform.localPosition = BattleDef.LOG_CHARA_POS_FIRST;
			}
			break;
		case 2:
			if (this is BigLog)
			{
				rallyFirstSprite.gameObject.transform.localPosition = BattleDef.BIG_LOG_CHARA_POS_SECOND[0];
				rallySecondSprite.gameObject.transform.localPosition = BattleDef.BIG_LOG_CHARA_POS_SECOND[1];
			}
			else
			{
				rallyFirstSprite.gameObject.transform.localPosition = BattleDef.LOG_CHARA_POS_SECOND[0];
				rallySecondSprite.gameObject.transform.localPosition = BattleDef.LOG_CHARA_POS_SECOND[1];
			}
			rallySecondSprite.gameObject.SetActive(value: true);
			break;
		case 3:
		default:
			rallySecondSprite.gameObject.SetActive(value: true);
			rallyThirdSprite.gameObject.SetActive(value: true);
			break;
		}
		return result;
	}

	/// <summary>
	/// メンバーアイコンのアセットを読み込む関数
	/// </summary>
	protected void setLogMemAsset(string spriteName, ABSprite sprite)
	{
		sprite.spriteName = spriteName;
		// "flag" marks a member with master id 0; its sprite keeps the prefab scale.
		if (!(spriteName == "flag"))
		{
			sprite.transform.localScale = BattleDef.LOG_CHARA_SIZE;
			if (this is BigLog)
			{
				sprite.transform.localScale = BattleDef.BIG_LOG_CHARA_SIZE;
			}
		}
	}
}
