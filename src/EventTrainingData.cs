using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// イベントトレーニング用のデータクラス
/// </summary>
public class EventTrainingData : EventData {

	/// <summary>
	/// 特別トレーニング情報。
	/// TrainingData.TrainingMenuInfoを利用するために,難易度と報酬のリストが必要。
	/// </summary>
	public struct EventTrainingMenuInfo {

		/// <summary>
		/// トレーニングの難易度名
		/// </summary>
		public string trainingLevelName;

		/// <summary>
		/// TrainingData.TrainingMenuInfoクラスに記憶以外の報酬はないので、ここで持つ
		/// </summary>
		public List<TrainingDef.RewardData> rewardList;

		/// <summary>
		/// トレーニングのメニュー情報
		/// </summary>
		public TrainingData.TrainingMenuInfo trainingData;

		/// <summary>
		/// 報酬ポイント
		/// </summary>
		public int rewardPoint;
	}

	/// <summary>
	/// イベントレーニングリスト。
	/// </summary>
	public Dictionary<int, EventTrainingMenuInfo> eventTrainingList = new Dictionary<int, EventTrainingMenuInfo>();

	/// <summary>
	/// ポイント報酬リスト
	/// </summary>
	public List<TrainingDef.PointRewardData> pointRewardList = new List<TrainingDef.PointRewardData>();

	/// <summary>
	/// 記憶スペシャルUPのリスト。
	/// </summary>
	public Dictionary<int, TrainingDef.EventSpecialUPData> memorySpecialUPList = new Dictionary<int, TrainingDef.EventSpecialUPData>();

	/// <summary>
	/// All lists are created by their field initialisers, so a new instance starts with empty
	/// collections.
	/// </summary>
	public EventTrainingData() {

	}
}
