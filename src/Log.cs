/*
 * Builds one entry of the rally log. createLog instantiates the prefab. setTeam lays it out for
 * the team and action and binds the four-row label grid. setCharaSprite then fills icons, names
 * and action texts from the rally; it writes into actionLabel and actionObj, so setTeam must run
 * first. Checks for BigLog switch positions, sizes and sprites for the larger variant.
 */
using System.Collections.Generic;
using UnityEngine;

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

	/// <summary>
	/// Sum of the truncated action status of every viewed character; each setCharaSprite call adds
	/// to it, and nothing here resets it.
	/// </summary>
	protected int totalPower;

	/// <summary>
	/// Four action rows: column 0 holds the names label and column 1 the action label. setTeam
	/// fills them.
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
		// Enemy entries move to the enemy-side positions; the big log keeps its sprite root in
		// place and moves only the point label and the character.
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
		string actionObjName = "MyAction";
		string bgColorNo = "01";
		// bgNo picks the background variant: 2 by default, 3 for BLOCK, 1 for a touch action on the
		// small log, then +2 with bonds.
		int bgNo = 2;
		if (action == BattleDef.ActionType.BLOCK)
		{
			bgNo = 3;
		}
		// A touch action on the small log hides the underline and shortens the background to 140.
		if (isTouchAction && !(this is BigLog))
		{
			bgNo = 1;
			spriteObj.transform.FindChild("Chara/BGUnderLine").gameObject.SetActive(value: false);
			BackGroundSprite.height = 140;
		}
		// For the enemy team the background tiles on the left and hides its right side; the bonds
		// sprites below copy these settings.
		if (teamType == BattleDef.TeamType.ENEMY_TEAM)
		{
			actionObjName = "EnemyAction";
			resultLabel.pivot = UIWidget.Pivot.Right;
			bgColorNo = "02";
			BackGroundSprite.spriteName = "log_bg_02_02";
			if (this is BigLog)
			{
				BackGroundSprite.spriteName = "log_base_02";
				BackGroundSprite.transform.localPosition = new Vector3(-300f, 0f, 0f);
			}
			BackGroundSprite.leftType = UIBasicSprite.AdvancedType.Tiled;
			BackGroundSprite.rightType = UIBasicSprite.AdvancedType.Invisible;
		}
		// With bonds, the plain background is hidden, a LogBonds prefab is added under spriteObj
		// and the matching BondsSprite is shown.
		if (isBonds && !(this is BigLog))
		{
			bgNo += 2;
			BackGroundSprite.gameObject.SetActive(value: false);
			GameObject bondsObj = (GameObject)Object.Instantiate(Resources.Load("Prefab/Battle/LogBonds"));
			bondsObj.transform.parent = spriteObj.transform;
			bondsObj.transform.localScale = Vector3.one;
			bondsObj.transform.localPosition = Vector3.zero;
			UISprite bondsBg = bondsObj.transform.FindChild("MiniGameLogBg").GetComponent<UISprite>();
			// The plain number follows "_0", e.g. bgNo 4 gives
			// "log_bg_01_04" and the wave gives "log_bg_01_06".
			bondsBg.spriteName = "log_bg_" + bgColorNo + "_0" + bgNo.ToString();
			bondsBg.leftType = BackGroundSprite.leftType;
			bondsBg.rightType = BackGroundSprite.rightType;
			UISprite waveSprite = bondsObj.transform.FindChild("LogWave").GetComponent<UISprite>();
			waveSprite.spriteName = "log_bg_" + bgColorNo + "_0" + (bgNo + 2).ToString();
			waveSprite.leftType = BackGroundSprite.leftType;
			waveSprite.rightType = BackGroundSprite.rightType;
			spriteObj.transform.FindChild(actionObjName + "/BondsSprite").gameObject.SetActive(value: true);
		}
		if (!(this is BigLog))
		{
			// This runs after the enemy branch, so on the small log it replaces "log_bg_02_02"
			// with the sprite for bgNo.
			BackGroundSprite.spriteName = "log_bg_" + bgColorNo + "_" + bgNo.ToString("00");
		}
		// The row container is the MyAction or EnemyAction child chosen above.
		actionObj = base.gameObject.transform.FindChild("LogSprite/" + actionObjName).gameObject;
		actionObj.SetActive(value: true);
		// Binds each of the four rows by the child names in LOG_ACTION_OBJ_NAME.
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
	public bool setCharaSprite(List<RallyLogData> rallyLogs, string resultTxt)
	{
		bool result = false;
		List<RallyLogData> shownLogs = new List<RallyLogData>();
		foreach (RallyLogData log in rallyLogs)
		{
			if (log.characters.Count != 0)
			{
				shownLogs.Add(log);
				// Keeps only the first four non-empty entries, one for each action row; with no
				// entries iconNames stays empty.
				if (shownLogs.Count >= 4)
				{
					break;
				}
			}
		}
		resultLabel.text = resultTxt;
		// Reversing makes row 0 show the last of the kept entries.
		shownLogs.Reverse();
		rallyLogs = shownLogs;
		List<string> iconNames = new List<string>();
		List<int> iconActions = new List<int>();
		// Only entries with isView add icons. Each non-null character adds one: "flag" for master
		// ID 0, otherwise the ID as three digits.
		foreach (RallyLogData log in rallyLogs)
		{
			if (!log.isView)
			{
				continue;
			}
			foreach (Character member in log.characters)
			{
				if (!(member == null))
				{
					string iconName = "flag";
					if (member.charaData.masterCharaId != 0)
					{
						iconName = member.charaData.masterCharaId.ToString("000");
					}
					iconNames.Add(iconName);
					iconActions.Add((int)log.action);
					totalPower += (int)member.getActionStatus(log.action, 1f);
				}
			}
		}
		// At most three icons are shown; further names in iconNames are ignored.
		if (iconActions.Count >= 1)
		{
			setLogMemAsset(iconNames[0], rallyFirstSprite);
		}
		if (iconActions.Count >= 2)
		{
			setLogMemAsset(iconNames[1], rallySecondSprite);
		}
		if (iconActions.Count >= 3)
		{
			setLogMemAsset(iconNames[2], rallyThirdSprite);
		}
		int row = 0;
		// Rows are filled for every kept entry, viewed or not, so at most four rows are used.
		foreach (RallyLogData log in rallyLogs)
		{
			string nameColor = BattleDef.LOG_RESULT_MY_COLOR;
			if (log.team == BattleDef.TeamType.ENEMY_TEAM)
			{
				nameColor = BattleDef.LOG_RESULT_ENEMY_COLOR;
			}
			int nameCount = 0;
			foreach (Character member in log.characters)
			{
				if (!(member == null))
				{
					nameCount++;
					// Names are appended to the label's existing text, and the third and later
					// names start on a new line.
					if (nameCount >= 3)
					{
						actionLabel[row, 0].text += "\n";
					}
					actionLabel[row, 0].text = actionLabel[row, 0].text + nameColor + member.charaData.familyName + " ";
				}
			}
			// The action label starts with the colour code for the touch result, and the action
			// text is appended after it.
			actionLabel[row, 1].text = BattleDef.TOUCH_ACTION_RESULT_LABEL_COLOR[(int)log.touchResult];
			if (log.touchResult != BattleDef.TOUCH_ACTION_RESULT.NONE)
			{
				UISprite component = actionObj.transform.FindChild(BattleDef.LOG_ACTION_OBJ_NAME[row] + "/Touch").GetComponent<UISprite>();
				component.gameObject.SetActive(value: true);
				component.spriteName = BattleDef.TOUCH_ACTION_RESULT_LOG_SPRITE_NAME[(int)log.touchResult];
				component.MakePixelPerfect();
				component.transform.localScale = BattleDef.LOG_TOUCH_SPRITE_SIZE;
			}
			actionLabel[row, 1].text += BattleDef.ACTION_TYPE_TXT[(int)log.action];
			row++;
		}
		// Sprites are placed by icon count, and the result is true only when no icon was found.
		// With three or more icons the prefab positions stay, and the second and third sprites are
		// shown.
		switch (iconActions.Count)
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
		// The "flag" placeholder keeps its scale; character icons are scaled to the small or big
		// log size.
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
