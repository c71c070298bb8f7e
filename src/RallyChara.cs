/*
 * Shows the character sprite for a rally action. setCharaData picks the sprite from the master
 * character ID, or hides the object when no character is given, and then replays the tween from
 * its start. setTweenCallBack adds a callback that runs when that tween finishes.
 */
using UnityEngine;

/// <summary>
/// ACTION時に表示するキャラクタの制御を行う
/// </summary>
public class RallyChara : MonoBehaviour {
	private UISprite charaSprite;
	private UITweener charaTween;

	/// <summary>
	/// Returns early once the sprite is cached, so the manual calls from the public methods look
	/// the components up only once.
	/// </summary>
	private void Awake() {
		if(this.charaSprite != null) { return; }
		this.charaSprite = this.gameObject.GetComponent<UISprite>();
		this.charaTween = this.gameObject.GetComponent<UITweener>();
	}

	/// <summary>
	/// キャラクタと行動のデータをセットする
	/// </summary>
	public void setCharaData(CharaData charaData, BattleDef.ActionType action) {
		if(this.charaSprite == null) {
			this.Awake();
		}

		if(charaData != null) {
			this.gameObject.SetActive(true);
			this.charaSprite.spriteName = charaData.masterCharaId.ToString("d3");
		}
		else {
			this.gameObject.SetActive(false);
		}

		if(this.charaTween != null) {
			this.charaTween.ResetToBeginning();
			this.charaTween.PlayForward();
		}
	}

	public void setTweenCallBack(EventDelegate.Callback callBack) {
		if(this.charaSprite == null) {
			this.Awake();
		}

		if(this.charaTween == null) { return; }

		EventDelegate.Add(this.charaTween.onFinished, callBack);
	}
}
