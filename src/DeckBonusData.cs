using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// デッキボーナスに用いるデータ
/// </summary>
public class DeckBonusData {

	/// <summary>
	/// ボーナスID
	/// </summary>
	public int bonusID;

	/// <summary>
	/// ボーナスが発動する学校ID
	/// </summary>
	public int schoolID;

	/// <summary>
	/// ボーナス名称
	/// </summary>
	public string bonusName;

	/// <summary>
	/// ボーナスレートの最小値
	/// </summary>
	public float minRate;

	/// <summary>
	/// ボーナスレートの最大値
	/// </summary>
	public float maxRate;

	/// <summary>
	/// ボーナスの値
	/// </summary>
	public float valueRate;

	/// <summary>
	/// 総合力を上昇させる値
	/// </summary>
	public float addPowerRate;

	/// <summary>
	/// 現在の絆レベルの平均値
	/// </summary>
	public float nowBondsAverage;

	/// <summary>
	/// ボーナス説明
	/// </summary>
	public string explanatory;

	/// <summary>
	/// メインキャラクターのID
	/// </summary>
	public int mainCharaID;

	/// <summary>
	/// メインキャラクターが使う絆技またはハート技の種類
	/// </summary>
	public BattleDef.ActionType mainSkillActionType;

	/// <summary>
	/// サブキャラクターの配置に必要な条件
	/// </summary>
	public PosJudgeType subPosType;

	/// <summary>
	/// サブキャラクターが使う絆技の種類
	/// </summary>
	public BattleDef.ActionType subSkillActionType;

	/// <summary>
	/// サブキャラクターのIDリスト
	/// </summary>
	public List<int> subCharaIDList = new List<int>();

	/// <summary>
	/// 発動に必要な記憶のリスト。
	/// </summary>
	public Dictionary<int, bool> NeedMemoryIds = new Dictionary<int, bool>();

	/// <summary>
	/// ボーナスが発動するかどうかを表すフラグ
	/// </summary>
	public bool isActionOK;

	/// <summary>
	/// dbで定義された発動条件のテキスト
	/// </summary>
	public string conditionText;

	/// <summary>
	/// 装備品ボーナスの値
	/// </summary>
	public int equipmentRate;

	/// <summary>
	/// 装備品ボーナスが発動するかどうかを表すフラグ
	/// </summary>
	public bool isEquipment;
	
	/// <summary>
	/// Empty constructor for building the data field by field.
	/// </summary>
	public DeckBonusData () {
	}

	/// <summary>
	/// コピーよう
	/// </summary>
	/// <param name="data">データ</param>
	public DeckBonusData( DeckBonusData data) {
		// Copy constructor. Scalars and strings are copied, and isActionOK is left false.
		this.bonusID = data.bonusID;
		this.schoolID = data.schoolID;
		this.bonusName = data.bonusName;
		this.minRate = data.minRate;
		this.maxRate = data.maxRate;
		this.valueRate = data.valueRate;
		this.addPowerRate = data.addPowerRate;
		this.nowBondsAverage = data.nowBondsAverage;
		this.explanatory = data.explanatory;
		this.mainCharaID = data.mainCharaID;
		this.mainSkillActionType = data.mainSkillActionType;
		this.subPosType = data.subPosType;
		this.subSkillActionType = data.subSkillActionType;
		// NeedMemoryIds is shared with the source, so changes to it affect both objects.
		this.NeedMemoryIds = data.NeedMemoryIds;
		
		// subCharaIDList is copied element by element, so the copy's list can change
		// independently.
		foreach ( int value in data.subCharaIDList) {
			subCharaIDList.Add( value);
		}

		this.conditionText = data.conditionText;
		this.equipmentRate = data.equipmentRate;
		this.isEquipment = data.isEquipment;
	}

	/// <summary>
	/// イベント用のデッキボーナスを扱うクラス。
	/// </summary>
	public struct SpecialUP {
		/// <summary>
		/// イベントID
		/// </summary>
		public int eventID;

		/// <summary>
		/// デッキボーナスID
		/// </summary>
		public int deckBonusID;

		/// <summary>
		/// 増加割合
		/// </summary>
		public float addPowerRate;

		/// <summary>
		/// キーの取得
		/// </summary>
		/// <returns>キー</returns>
		/// <param name="eventID">イベントID</param>
		/// <param name="deckBonusID">デッキボーナスID</param>
		public static long getKey( int eventID, int deckBonusID) {
			// The key concatenates the IDs as text with "00000" between them. For example, event 3
			// and bonus 12 give "30000012", which is 30000012. It is a long, as event 22 with bonus
			// 100 already gives 2200000100, past int range. long.Parse throws FormatException if
			// deckBonusID is negative, because the minus sign lands mid-string.
			string key = eventID + "00000" + deckBonusID;
			return long.Parse( key);
		}
	}
	
	/// <summary>
	/// サブメンバーの判定タイプ
	/// </summary>
	public enum PosJudgeType {
		/// <summary>
		/// The numbers are explicit so server values map directly onto this enum.
		/// </summary>
		NULL = 0,
		COURT = 1,
		BENCH = 2,
		SUPPORT = 3,
	}
}
