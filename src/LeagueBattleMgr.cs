using UnityEngine;

/// <summary>
/// リーグバトルを管理するマネジャークラス
/// </summary>
public class LeagueBattleMgr : SceneMgr
{
	#region プロパティ

	#endregion

	#region メソッド
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
		// The battle scene shows no next-scene loading.
		isNextLoading = false;
	}

	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// ボタンタップ処理
	/// </summary>
	public void tapBtn ()
	{
		switch (UIButton.current.name) {
		// ホームに戻る
		case "HomeBtn" :
			// Only HomeBtn is handled; other names do nothing.
			changeScene(SurfDef.Scene.SCENE_HOME);
			break;
		}
	}
	#endregion
}
