/*
 * Creates one line of convention history: it loads the item prefab from Resources and parents it
 * under the given transform. It then resets its local position and scale, and puts the given text
 * into its label.
 */
using UnityEngine;

/// <summary>
/// コンベンション履歴1ライン分の履歴Item
/// </summary>
public class ConventionHistoryItem : MonoBehaviour {
	
	/// <summary>
	/// 履歴テキスト
	/// </summary>
	public UILabel historyTextLabel;
	
	/// <summary>
	/// 履歴Itemの生成
	/// </summary>
	/// <param name="parent">親オブジェクトのTransform</param>
	/// <param name="historyText">コンベンション履歴データ</param>
	/// <returns>生成した履歴Item</returns>
	public static ConventionHistoryItem createInstance( Transform parent, string historyText ) 
	{
		string path = "Prefab/Convention/ConventionHistoryItem";
		ConventionHistoryItem instance = (ConventionHistoryItem)Instantiate( Resources.Load<ConventionHistoryItem>( path ) ); 
		// parent.transform is the same Transform as parent; the local reset afterwards cancels the
		// world position kept by the reparent.
		instance.transform.parent = parent.transform;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		
		instance.historyTextLabel.text = historyText;
		
		return instance;
	}
}
