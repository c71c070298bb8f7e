using UnityEngine;
using System.Collections;

/// <summary>
/// リーグの結果を表示するウィンドウクラス
/// </summary>
public class LeagueHistory : TweenWindow
{
	public UIGrid grid;
	public UIScrollView scroll;
	public UILabel emptyLabel;

	/// <summary>
	/// リーグ結果リスト作成メソッド
	/// </summary>
	/// <param name="list">List.</param>
	public void SetData (IList list)
	{
		// Rows are added to whatever the grid holds already, so calling this twice keeps the old
		// rows.
		foreach (IDictionary data in list) 
		{
			LeagueHistoryList.Create(grid.transform, Vector3.zero, data);
		}

		grid.Reposition ();
		scroll.ResetPosition();

		// データが0個だったら、エンプティーラベルを点ける
		emptyLabel.gameObject.SetActive (grid.transform.childCount <= 0);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
