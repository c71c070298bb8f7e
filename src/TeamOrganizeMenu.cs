/*
 * A team menu panel opened and closed with a scale tween. Its buttons are told apart by GameObject
 * name, and all but close lead to scene changes. Outside the home scene the "3DCamera" object is
 * hidden while the menu is open and shown again after it closes.
 */
using UnityEngine;

public class TeamOrganizeMenu : MonoBehaviour {

	public UIButton TeamOrganizeBtn;
	public UIButton MemberListBtn;
	public UIButton MemoryListBtn;
	public UIButton MemoryMixBtn;
	public UIButton CloseBtn;

	private TweenScale tweenScale;
	private GameObject camera3D;

	void Awake () {
		tweenScale = transform.GetComponent<TweenScale>();
	}
	
	public void OpenWindow () {
		// Removes reverseFinish so that finishing the forward tween does not deactivate the panel;
		// it is added again only when closing.
		EventDelegate.Remove(tweenScale.onFinished, reverseFinish);
		tweenScale.PlayForward();

		if(AppMgr.nowScene != SurfDef.Scene.SCENE_HOME ){
			if( camera3D == null ){
				camera3D = GameObject.Find("3DCamera");
			}
			if( camera3D != null ){
				camera3D.SetActive(false);
			}
		}
	}

	/// <summary>
	/// タップしたときの挙動を割り振る
	/// </summary>	
	public void tapBtn () {
		// Buttons are matched by GameObject name, so a renamed button falls to default and does
		// nothing.
		switch(UIButton.current.name){
		case "CloseBtn":
			tweenScale.PlayReverse();
			EventDelegate.Add(tweenScale.onFinished, reverseFinish);
			break;
		case "TeamOrganizeBtn":
			// The phase is set even if the organize scene is already current and no scene change
			// follows.
			AppMgr.teamOrganizePhase = TeamOrganizeDef.SceneStatus.NORMAL;
			changeTeamMenu(SurfDef.Scene.SCENE_TEAM_ORGANIZE);
			break;
		case "MemberListBtn":
			changeTeamMenu(SurfDef.Scene.SCENE_CHARACTER_LIST);
			break;
		case "MemoryListBtn":
			changeTeamMenu(SurfDef.Scene.SCENE_MEMORY_LIST);
			break;
		case "MemoryMixBtn":
			changeTeamMenu(SurfDef.Scene.SCENE_MEMORY_MIX);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 縮小アニメ終了後の処置
	/// </summary>
	public void reverseFinish () {
		this.gameObject.SetActive(false);
		// The camera is restored only if OpenWindow found it earlier.
		if(AppMgr.nowScene != SurfDef.Scene.SCENE_HOME ){
			if( camera3D != null ){
				camera3D.SetActive(true);
			}
		}
	}

	private void changeTeamMenu(SurfDef.Scene changeSceneID) {

		//選抜からメモリーへ直接飛んだ際誤動作するので、change前に呼んでしまいたい
		if (AppMgr.nowScene != changeSceneID) {
			AppMgr.getSceneBaseManager ().changeScene(changeSceneID);
		}

	}
}
