/*
 * List entry for one guild. setInfo copies fields from the guild's JSON dictionary into labels and
 * sprites and keeps the guild ID. The request button then passes that ID and the displayed guild
 * name to the scene's GuildMgr.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

public class GuildIcon : MonoBehaviour
{
	public ABSprite m_CharaIconSprite;
	public UILabel m_RankLabel;
	public UILabel m_GuildNameLabel;
	public UILabel m_GuildLeaderNameLabel;
	public UILabel m_SchoolNameLabel;
	public ABSprite m_SchoolBGSprite;
	public UILabel m_MemberNumLabel;
	public UILabel m_CommentLabel;

	public UIButton m_RequestBtn;

	/// <summary>
	/// Stored by setInfo for use by tapRequestBtn, and stays 0 until setInfo runs.
	/// </summary>
	private int m_GuildID;

	public static GuildIcon createInstance(Transform _parent)
	{
		string prefabPath = "Prefab/Guild/GuildIcon";
		GuildIcon inst = GameObject.Instantiate(Resources.Load<GuildIcon>(prefabPath)) as GuildIcon;
		inst.transform.parent = _parent;
		inst.transform.localPosition = Vector3.zero;
		inst.transform.localScale = Vector3.one;

		return inst;
	}

	/*
	 * ギルド情報の辞書情報を元にデータ格納
	 */
	public void setInfo(IDictionary _jsonData)
	{
		m_GuildID = Convert.ToInt32(_jsonData["guild_id"]);
		m_RankLabel.text = Convert.ToInt32(_jsonData["rank"]).ToString();

		m_GuildLeaderNameLabel.text = Convert.ToString(_jsonData["leader_name"]);
		// The leader character ID is padded to three digits to form the sprite name; for example,
		// 7 gives "007".
		m_CharaIconSprite.spriteName = (Convert.ToInt32(_jsonData["leader_chara"])).ToString("d3");

		m_GuildNameLabel.text = Convert.ToString(_jsonData["name"]);

		int schoolID = Convert.ToInt32(_jsonData["school_id"]);
		// The school ID is padded to two digits, so 3 gives "guild_color_03". The name lookup
		// below throws KeyNotFoundException if the school has no master data.
		m_SchoolBGSprite.spriteName = "guild_color_" + schoolID.ToString("d2");
		m_SchoolNameLabel.text = AppMgr.schoolMasterDataList[schoolID].name;

		// Shown as current count over maximum; for example, 12 and 30 give "12/30".
		m_MemberNumLabel.text = Convert.ToString(_jsonData["member_count"]) + "/" + Convert.ToString(_jsonData["member_count_max"]);
		m_CommentLabel.text = Convert.ToString(_jsonData["comment"]);
	}

	/*
	 * 加入リクエストボタンが押された時の処理
	 */
	public void tapRequestBtn()
	{
		GuildMgr mgr = AppMgr.getSceneBaseManager() as GuildMgr;
		mgr.tapGuildRequestBtn(m_GuildID, m_GuildNameLabel.text);
	}
}
