/*
 * Names the help screen's scenes and supplies its back-key title text.
 */
using UnityEngine;

public class HelpDef {

	//-----------------------------------------
	//コマンド
	//-----------------------------------------
	public enum SceneType
	{
		LIST,
		DETAIL,
		PRESNT_BOX,
	}
	public static string BACK_NAME = "遊び方";
}
