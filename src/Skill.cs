/*
 * Skill record holding identity, display text and sprite, owner character and memory,
 * classification by type, range and action, and effect values. The effect values cover added
 * status, tension, stamina care, countdown, target position and buff parameters. setSkillData
 * copies one record's values into another.
 */
using UnityEngine;

public class Skill {
	public enum SkillType {
		NULL		= 0,
		MEMORY		= 1,	//	メモリー
		LEADER		= 2,	//	相棒スキル
		CARE		= 3,	//	ケア
		BUFF		= 4,	//	バフスキル
	}
	public enum SkillRange {
		NULL		= 0,
		ALONE		= 1,	//	単騎
		ALL			= 2,	//	全体
	}

	public int id;
	public int lv;				//	レベル（相棒スキルなど存在しないものは０）

	public string skillName;
	public string skillExplnatory;
	public string spriteName;
	
	public int charaID;
	public int memoryID;		//	メモリー（メモリーの存在しないものは０）

	public MemoryDef.MemoryDirection spriteType;
	public SkillType skillType;
	public SkillRange skillRange;
	public BattleDef.ActionType actionType;

	public bool isPercent			= true;		//	true = ％表示, false = 絶対値
	public Character.Status addStatus;			 	//	加算値
	public int upTension;		//	増減のテンション(プラスのみつもり）
	public int careStamina;		//	ケア量（全体とバフ）
	public int countDown;		//	カウントダウン（エフェクト終了タイミング）
	public BattleDef.CharaPos targetPos;
	public BattleDef.ActionType buffType;					//	上昇パラメータの種類
	public Character.Status buffMemoryStatus = new Character.Status();		//	上昇させるパラメータ値

	/// <summary>
	/// Reads skillData's members directly, so a null argument throws a NullReferenceException. Each
	/// field assigned below takes the source's value.
	/// </summary>
	public void setSkillData(Skill skillData) {
		this.lv = skillData.lv;
		this.skillName = skillData.skillName;
		this.skillExplnatory = skillData.skillExplnatory;
		// spriteName is copied from the source's spriteName. id is not copied
		// at all.
		this.spriteName = skillData.spriteName;
		this.charaID = skillData.charaID;
		this.memoryID = skillData.memoryID;
		this.spriteType = skillData.spriteType;
		this.skillType = skillData.skillType;
		this.skillRange = skillData.skillRange;
		this.actionType = skillData.actionType;
		this.isPercent = skillData.isPercent;
		this.addStatus = skillData.addStatus;
		this.upTension = skillData.upTension;
		this.careStamina = skillData.careStamina;
		this.countDown = skillData.countDown;
		this.targetPos = skillData.targetPos;
        this.buffType = skillData.buffType;
        this.buffMemoryStatus = skillData.buffMemoryStatus;
	}
}
