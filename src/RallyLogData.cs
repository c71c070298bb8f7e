/*
 * Record of one rally step: team, characters involved, action, touch result, and miss and view
 * flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class RallyLogData {
	public BattleDef.TeamType team;
	public List<Character> characters = new List<Character>();
	public bool isMiss;

	public BattleDef.ActionType action;
	public bool isView;
	public BattleDef.TOUCH_ACTION_RESULT touchResult;
}
