/*
 * Holds one character's bond with a partner: level points, experience toward the next threshold,
 * and the bond skill. setJsonData fills every field except charaId from one parsed JSON object.
 * Each number goes through Convert.ToInt32, so it may arrive boxed as any numeric type or as a
 * numeric string.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 絆データ。
/// 特殊能力などに関わるデータ
/// </summary>
public class BondData {

	/// <summary>
	/// キャラクターのID
	/// </summary>
	public int charaId;

	/// <summary>
	/// 絆を持つキャラクターのID
	/// </summary>
	public int partnerId;

	/// <summary>
	/// 絆レベルに使うポイント
	/// </summary>
	public int point;

	/// <summary>
	/// 絆経験値
	/// </summary>
	public int exp;

	/// <summary>
	/// 現在の絆レベルの最大経験値
	/// </summary>
	public int expMax;
		
	/// <summary>
	/// 絆技
	/// </summary>
	public Skill bondSkill;

	/// <summary>
	/// datajsonクラスから代入する
	/// </summary>
	public void setJsonData( IDictionary jsonData) {
		// The "lv" key fills point; there is no separate level field.
		partnerId = System.Convert.ToInt32( jsonData[ "id"]);
		point = System.Convert.ToInt32( jsonData[ "lv"]);
		exp = System.Convert.ToInt32( jsonData[ "exp"]);
		expMax = System.Convert.ToInt32( jsonData[ "next_exp"]);

		// A new Skill is built on every call, so reloading replaces the previous skill rather than
		// editing it.
		bondSkill = new Skill();
		bondSkill.skillName = (string)jsonData[ "skill_name"];
		bondSkill.skillExplnatory = (string)jsonData[ "skill_content"];
		// These key names are spelled "skil" and must match the payload exactly.
		bondSkill.lv = System.Convert.ToInt32( jsonData[ "bond_skil_lv"]);
		bondSkill.id = System.Convert.ToInt32( jsonData[ "bond_skil_id"]);
		// Enum casts are not range-checked, so an undefined number passes through as is.
		bondSkill.skillType = (Skill.SkillType)System.Convert.ToInt32( jsonData[ "skill_type"]);
		bondSkill.actionType = (BattleDef.ActionType)System.Convert.ToInt32( jsonData[ "action_type"]);
		bondSkill.careStamina = System.Convert.ToInt32( jsonData[ "stm_care"]);
		bondSkill.addStatus.power = 		System.Convert.ToInt32( jsonData[ "pow"]);
		bondSkill.addStatus.speed = 		System.Convert.ToInt32( jsonData[ "spd"]);
		bondSkill.addStatus.technique = 	System.Convert.ToInt32( jsonData[ "tec"]);
		bondSkill.addStatus.brain = 		System.Convert.ToInt32( jsonData[ "brn"]);
		bondSkill.addStatus.staminaMax = 	System.Convert.ToInt32( jsonData[ "stm"]);
		bondSkill.addStatus.jump = 		System.Convert.ToInt32( jsonData[ "jmp"]);
		bondSkill.upTension = 				System.Convert.ToInt32( jsonData[ "tension_up"]);
		// Only exactly 1 counts as a percentage; 0, 2 or any other value gives false.
		bondSkill.isPercent = 				System.Convert.ToInt32( jsonData[ "percentage_flag"]) == 1 ? true : false;
	}
}
