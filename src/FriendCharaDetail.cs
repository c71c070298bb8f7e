/*
 * Shows a friend's profile and main character in a detail panel. Awake builds the character icon
 * once, and setData calls it directly so that setup is done before the copied fields are drawn.
 * setData copies the profile fields into charaData and redraws through updateDataFriendBattle.
 * setLongTapEvent binds a long press to a named method on the scene manager.
 */
using UnityEngine;
using System;

public class FriendCharaDetail : MonoBehaviour {
	public UILabel playerRankLabel;
	public UILabel lastLoginLabel;
	public UILabel nameLabel;
	public UILabel totalPowerLabel;
	public UILabel statusLabel;
	public UILabel courtMemberStatusLabel;  //クラブメンバーステータス
	public CharacterIcon charaIcon;
	public FriendDef.FriendData charaData;
	private UIButtonLongTap longTapBtn;
	protected static SceneMgr mgr;

	private void Awake() {
		// The null check makes repeated Awake calls do the setup only once; if charaIcon was
		// already assigned, longTapBtn is never fetched here.
		if(charaIcon == null) {
			GameObject charaObj = gameObject.transform.FindChild("CharacterIcon").gameObject;
			charaIcon = CharacterIcon.createCharacterIcon(charaObj.transform);
			charaData.mainChara = charaIcon;
			longTapBtn = gameObject.GetComponent<UIButtonLongTap>();
		}
	}

	public void setData(FriendDef.FriendData friendData, CharaData chara) {
		// Calling Awake directly lets setData work even before Unity has awakened the object, such
		// as while it is inactive.
		Awake();
		charaData.totalPower = friendData.totalPower;
		charaData.courtMemberPower = friendData.courtMemberPower;
		charaData.lastLogin = friendData.lastLogin;
		charaData.rank = friendData.rank;
		charaData.playerName = friendData.playerName;
		// A character passed in takes priority over the friend's own main character data.
		if(chara != null) {
			charaData.mainChara.charaData = chara;
		} else {
		charaData.mainChara.charaData = friendData.mainChara.charaData;
		}
		updateDataFriendBattle();
	}

	public void updateDataFriendBattle() {
		charaIcon.updateView();
		nameLabel.text = charaData.playerName;
		playerRankLabel.text = charaData.rank.ToString();
		statusLabel.text = charaData.totalPower.ToString();

		if(courtMemberStatusLabel != null) {
			//クラブメンバーステータスの表示
			if(charaData.courtMemberPower > 0) {
				courtMemberStatusLabel.text = "(" + charaData.courtMemberPower.ToString() + ")";
				courtMemberStatusLabel.transform.localScale = Vector3.one;
			} else {
				courtMemberStatusLabel.text = string.Empty;
				// A zero X scale hides the label without deactivating it.
				courtMemberStatusLabel.transform.localScale = new Vector3(0, 1);
			}
		}
		if(lastLoginLabel != null) {
			lastLoginLabel.text = FriendIcon.lastLoginText(charaData.lastLogin);
		}
	}

	public void setLongTapEvent(UnityEngine.Object _param, string _functionName) {
		longTapBtn.onLongTap = new EventDelegate(AppMgr.getSceneBaseManager(), _functionName);
		// The named method must take at least one parameter, and its first parameter receives
		// _param.
		EventDelegate.Parameter param = longTapBtn.onLongTap.parameters[0];
		param.obj = _param;
	}
}
