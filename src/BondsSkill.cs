/*
 * Skill extended with a partner character ID and current bond level.
 */
using UnityEngine;

public class BondsSkill : Skill {
	public int partnerID;		//	相棒のキャラID
	public int bondsLv;			//	現在の絆レベル
}
