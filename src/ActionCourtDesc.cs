/*
 * Shows, for the player side and the enemy side, which three stats an action uses and the current
 * stamina percentage, and lays the labels out in a row. Label references are looked up once from
 * fixed child paths. The set methods run that lookup themselves when it has not happened yet, so
 * they can be called before Unity's own Start. Each set call also stores a stat total, the sum of
 * the action's three stats scaled by the stamina ratio, which the getters return until the next
 * set call.
 */
using UnityEngine;

public class ActionCourtDesc : MonoBehaviour {
	/// <summary>
	/// Also marks whether the child lookup has run; Start and the set methods test it for null.
	/// </summary>
	private UISprite actionSprite;
	private UILabel actionDescLabel;

	private UILabel playerFirstTitleLabel;
	private UILabel playerSecondTitleLabel;
	private UILabel playerThirdTitleLabel;

	private UILabel playerFirstStatusLabel;
	private UILabel playerSecondStatusLabel;
	private UILabel playerThirdStatusLabel;
	
	private UILabel playerStaminaTitleLabel;
	private UILabel playerStaminaLabel;

	
	private UILabel enemyFirstTitleLabel;
	private UILabel enemySecondTitleLabel;
	private UILabel enemyThirdTitleLabel;

	private UILabel enemyFirstStatusLabel;
	private UILabel enemySecondStatusLabel;
	private UILabel enemyThirdStatusLabel;

	private UILabel enemyStaminaLabel;
	private UILabel enemyStaminaTitleLabel;

	/// <summary>
	/// Last totals computed by setPlayerStatus and setEnemyStatus; 0 until the first call.
	/// </summary>
	private int playerStatusTotal;
	private int enemyStatusTotal;

	void Start() {
		// Returns early once the references are cached, so a second call from the set methods or
		// from Unity repeats no lookup.
		if (actionSprite != null) {
			return;
		}
		// Each path must exist under this object with the named component; if FindChild finds
		// nothing, the GetComponent call on its null result throws.
		actionSprite = gameObject.transform.FindChild("ActionSprite").GetComponent<UISprite>();
		actionDescLabel = gameObject.transform.FindChild("Label").GetComponent<UILabel>();
		playerFirstTitleLabel = gameObject.transform.FindChild("Player/FirstTitleLabel").GetComponent<UILabel>();
		playerSecondTitleLabel = gameObject.transform.FindChild("Player/SecondTitleLabel").GetComponent<UILabel>();
		playerThirdTitleLabel = gameObject.transform.FindChild("Player/ThirdTitleLabel").GetComponent<UILabel>();
		playerFirstStatusLabel = gameObject.transform.FindChild("Player/FirstStatusLabel").GetComponent<UILabel>();
		playerSecondStatusLabel = gameObject.transform.FindChild("Player/SecondStatusLabel").GetComponent<UILabel>();
		playerThirdStatusLabel = gameObject.transform.FindChild("Player/ThirdStatusLabel").GetComponent<UILabel>();
		playerStaminaLabel = gameObject.transform.FindChild("Player/STMStatusLabel").GetComponent<UILabel>();
		playerStaminaTitleLabel = gameObject.transform.FindChild("Player/STM").GetComponent<UILabel>();

		enemyFirstTitleLabel = gameObject.transform.FindChild("Enemy/FirstTitleLabel").GetComponent<UILabel>();
		enemySecondTitleLabel = gameObject.transform.FindChild("Enemy/SecondTitleLabel").GetComponent<UILabel>();
		enemyThirdTitleLabel = gameObject.transform.FindChild("Enemy/ThirdTitleLabel").GetComponent<UILabel>();
		enemyFirstStatusLabel = gameObject.transform.FindChild("Enemy/FirstStatusLabel").GetComponent<UILabel>();
		enemySecondStatusLabel = gameObject.transform.FindChild("Enemy/SecondStatusLabel").GetComponent<UILabel>();
		enemyThirdStatusLabel = gameObject.transform.FindChild("Enemy/ThirdStatusLabel").GetComponent<UILabel>();
		enemyStaminaLabel = gameObject.transform.FindChild("Enemy/STMStatusLabel").GetComponent<UILabel>();
		enemyStaminaTitleLabel = gameObject.transform.FindChild("Enemy/STM").GetComponent<UILabel>();
	}

	/// <summary>
	/// Hides the action description label; nothing in this class shows it again.
	/// </summary>
	public void descLabelOff() {
		actionDescLabel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Picks the three stat names and the raw total for the action type: serves use power,
	/// technique and brain; receive, toss and two-attack use speed, technique and brain; spike uses
	/// jump, power and technique; block uses jump, power and speed.
	/// </summary>
	public void setPlayerStatus(BattleDef.ActionType actionType, Character.Status status) {
		if (actionSprite == null) {
			Start();
		}
		switch (actionType) {
			case BattleDef.ActionType.SERVE:
			case BattleDef.ActionType.PINCH_SERVE:
				playerFirstTitleLabel.text = Character.StatusType.POW.ToString();
				playerSecondTitleLabel.text = Character.StatusType.TEC.ToString();
				playerThirdTitleLabel.text = Character.StatusType.BRN.ToString();
				playerStatusTotal = status.power + status.technique + status.brain;
				break;
			case BattleDef.ActionType.RECEIVE:
				playerFirstTitleLabel.text = Character.StatusType.SPD.ToString();
				playerSecondTitleLabel.text = Character.StatusType.TEC.ToString();
				playerThirdTitleLabel.text = Character.StatusType.BRN.ToString();
				playerStatusTotal = status.speed + status.technique + status.brain;
				break;
			case BattleDef.ActionType.TOSS:
			case BattleDef.ActionType.TWO_ATTACK:
				playerFirstTitleLabel.text = Character.StatusType.TEC.ToString();
				playerSecondTitleLabel.text = Character.StatusType.SPD.ToString();
				playerThirdTitleLabel.text = Character.StatusType.BRN.ToString();
				playerStatusTotal = status.speed + status.technique + status.brain;
				break;
			case BattleDef.ActionType.SPIKE:
				playerFirstTitleLabel.text = Character.StatusType.JMP.ToString();
				playerSecondTitleLabel.text = Character.StatusType.POW.ToString();
				playerThirdTitleLabel.text = Character.StatusType.TEC.ToString();
				playerStatusTotal = status.power + status.technique + status.jump;
				break;
			case BattleDef.ActionType.BLOCK:
				playerFirstTitleLabel.text = Character.StatusType.JMP.ToString();
				playerSecondTitleLabel.text = Character.StatusType.POW.ToString();
				playerThirdTitleLabel.text = Character.StatusType.SPD.ToString();
				playerStatusTotal = status.power + status.speed + status.jump;
				break;
			default:
				break;
		}

		// The status labels show only a plus sign, not the stat values.
		playerFirstStatusLabel.text = "+";
		playerSecondStatusLabel.text = "+";
		playerThirdStatusLabel.text = "+";

		playerStaminaTitleLabel.text = Character.StatusType.STM.ToString();
		// The stamina percent is truncated, e.g. 45 of 60 gives 75%. The same ratio scales the
		// total: a spike with jump 40, power 50 and technique 30 sums to 120 and becomes 90.
		playerStaminaLabel.text = ((int)((float)status.staminaNow / status.staminaMax * 100)).ToString() + "%";
	    playerStatusTotal = (int)(playerStatusTotal * ((float)status.staminaNow / status.staminaMax));
		playerStaminaLabel.color = Color.white;
		// Red marks any stamina below maximum; full stamina stays white.
		if (status.staminaNow < status.staminaMax) {
			playerStaminaLabel.color = Color.red;
		}

		// Lays the row out right to left from x = 0: the stamina value sits at 0, and each
		// following label moves left by the width of the label just placed plus
		// TOUCH_ACTION_STATUS_WIDTH, ending with the first title.
		float posX = 0;
		playerStaminaLabel.transform.localPosition = new Vector3(posX, 0);
		posX -= (playerStaminaLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		playerStaminaTitleLabel.transform.localPosition = new Vector3(posX, 0);
		posX -= (playerStaminaTitleLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		playerThirdStatusLabel.transform.localPosition = new Vector3(posX, 0);
		posX -= (playerThirdStatusLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		playerThirdTitleLabel.transform.localPosition = new Vector3(posX, 0);
		posX -= (playerThirdTitleLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		playerSecondStatusLabel.transform.localPosition = new Vector3(posX, 0);
		posX -= (playerSecondStatusLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		playerSecondTitleLabel.transform.localPosition = new Vector3(posX, 0);
		posX -= (playerSecondTitleLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		playerFirstStatusLabel.transform.localPosition = new Vector3(posX, 0);
		posX -= (playerFirstStatusLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		playerFirstTitleLabel.transform.localPosition = new Vector3(posX, 0);
	}

	/// <summary>
	/// Mirror of setPlayerStatus for the enemy side, with the same stat choices and stamina
	/// scaling; only the layout direction differs.
	/// </summary>
	public void setEnemyStatus(BattleDef.ActionType actionType, Character.Status status) {
		if (actionSprite == null) {
			Start();
		}
		switch (actionType) {
			case BattleDef.ActionType.SERVE:
			case BattleDef.ActionType.PINCH_SERVE:
				enemyFirstTitleLabel.text = Character.StatusType.POW.ToString();
				enemySecondTitleLabel.text = Character.StatusType.TEC.ToString();
				enemyThirdTitleLabel.text = Character.StatusType.BRN.ToString();
				enemyStatusTotal = status.power + status.technique + status.brain;
				break;
			case BattleDef.ActionType.RECEIVE:
				enemyFirstTitleLabel.text = Character.StatusType.SPD.ToString();
				enemySecondTitleLabel.text = Character.StatusType.TEC.ToString();
				enemyThirdTitleLabel.text = Character.StatusType.BRN.ToString();
				enemyStatusTotal = status.technique + status.speed + status.brain;
				break;
			case BattleDef.ActionType.TOSS:
			case BattleDef.ActionType.TWO_ATTACK:
				enemyFirstTitleLabel.text = Character.StatusType.TEC.ToString();
				enemySecondTitleLabel.text = Character.StatusType.SPD.ToString();
				enemyThirdTitleLabel.text = Character.StatusType.BRN.ToString();
				enemyStatusTotal = status.technique + status.speed + status.brain;
				break;
			case BattleDef.ActionType.SPIKE:
				enemyFirstTitleLabel.text = Character.StatusType.JMP.ToString();
				enemySecondTitleLabel.text = Character.StatusType.POW.ToString();
				enemyThirdTitleLabel.text = Character.StatusType.TEC.ToString();
				enemyStatusTotal = status.power + status.technique + status.jump;
				break;
			case BattleDef.ActionType.BLOCK:
				enemyFirstTitleLabel.text = Character.StatusType.JMP.ToString();
				enemySecondTitleLabel.text = Character.StatusType.POW.ToString();
				enemyThirdTitleLabel.text = Character.StatusType.SPD.ToString();
				enemyStatusTotal = status.power + status.speed + status.jump;
				break;
			default:
				break;
		}

		enemyStaminaTitleLabel.text = Character.StatusType.STM.ToString();
		enemyStaminaLabel.text = ((int)((float)status.staminaNow / status.staminaMax * 100)).ToString() + "%";
		// Uses the same stamina ratio as the percent text, so the enemy total drops in step with
		// the shown percentage.
		enemyStatusTotal = (int)(enemyStatusTotal * ((float)status.staminaNow / status.staminaMax));
		enemyStaminaLabel.color = Color.white;
		if (status.staminaNow < status.staminaMax) {
			enemyStaminaLabel.color = Color.red;
		}

		enemyFirstStatusLabel.text = "+";
		enemySecondStatusLabel.text = "+";
		enemyThirdStatusLabel.text = "+";

		// Lays the row out left to right: x starts at the first title's width, where the first
		// status label goes. Each later label goes after the previous one's width plus
		// TOUCH_ACTION_STATUS_WIDTH, ending with the stamina value. The first title's own position
		// is not changed here.
		float posX = 0;
		posX += enemyFirstTitleLabel.width;
		enemyFirstStatusLabel.transform.localPosition = new Vector3(posX, 0);
		posX += (enemyFirstStatusLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		enemySecondTitleLabel.transform.localPosition = new Vector3(posX, 0);
		posX += (enemySecondTitleLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		enemySecondStatusLabel.transform.localPosition = new Vector3(posX, 0);
		posX += (enemySecondStatusLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		enemyThirdTitleLabel.transform.localPosition = new Vector3(posX, 0);
		posX += (enemyThirdTitleLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		enemyThirdStatusLabel.transform.localPosition = new Vector3(posX, 0);
		posX += (enemyThirdStatusLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		enemyStaminaTitleLabel.transform.localPosition = new Vector3(posX, 0);
		posX += (enemyStaminaTitleLabel.width + BattleDef.TOUCH_ACTION_STATUS_WIDTH);

		enemyStaminaLabel.transform.localPosition = new Vector3(posX, 0);
		
	}

	/// <summary>
	/// Blanks the text of every enemy label but leaves their positions and the stored enemy total
	/// as they were; a later setEnemyStatus fills them again.
	/// </summary>
	public void resetEnemyData() {
		enemyFirstTitleLabel.text = string.Empty;
		enemySecondTitleLabel.text = string.Empty;
		enemyThirdTitleLabel.text = string.Empty;
		enemyFirstStatusLabel.text = string.Empty;
		enemySecondStatusLabel.text = string.Empty;
		enemyThirdStatusLabel.text = string.Empty;
		enemyStaminaLabel.text = string.Empty;
		enemyStaminaTitleLabel.text = string.Empty;
	}

	/// <summary>
	/// Hides both the Player and Enemy groups; nothing in this class turns them back on.
	/// </summary>
	public void labelOff() {
		if (gameObject == null) {
			return;
		}
		gameObject.transform.FindChild("Player").gameObject.SetActive(false);
		gameObject.transform.FindChild("Enemy").gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the stamina-scaled total from the latest setPlayerStatus call.
	/// </summary>
	public int getPlayerStatus() {
		return playerStatusTotal;
	}

	/// <summary>
	/// Enemy counterpart of getPlayerStatus, taken from the latest setEnemyStatus call.
	/// </summary>
	public int getEnemyStatus() {
		return enemyStatusTotal;
	}
}
