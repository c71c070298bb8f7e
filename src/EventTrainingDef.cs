/// <summary>
/// イベントトレーニングの定数。
/// </summary>
public class EventTrainingDef
{
	// 練習で進めるイベントの種類(値は EventData.EventType と同じ)
	public enum EventType
	{
		EVENT_STORY_EVENT = (int)EventData.EventType.TRAINIG,	// ストーリーイベント(イベントトレーニング)
		ADVANCED = (int)EventData.EventType.SP_TRAINING,		// 特訓
	}
}
