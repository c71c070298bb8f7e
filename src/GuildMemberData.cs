/*
 * Holds one guild member's data in public fields, which setInfo fills from a single member list
 * JSON entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GuildMemberData
{
	public enum GuildPosition
	{
		MEMBER, // メンバー
		LEADER, // ギルド長
		SUB_LEADER, // 副ギルド長
	}


	public int m_UserID;
	public int m_ConvertUserID; // 引き継ぎID
	public string m_UserName;
	public int m_UserTotalPower;
	public int m_UserRank;
	public DateTime m_UserLastLoginDate;

	public int m_BossWinCount;
	public int m_DonationCount;
	public int m_LeaderCharaID;

	public GuildMemberData.GuildPosition m_Position;
	public string m_Message;

	/*
	 * メンバーリストの辞書情報を元にデータ格納
	 */
	public void setInfo(IDictionary _memberJsonData)
	{
		m_UserID = Convert.ToInt32(_memberJsonData["user_id"]);
		m_ConvertUserID = Convert.ToInt32(_memberJsonData["convert_user_id"]);
		m_UserName = Convert.ToString(_memberJsonData["name"]);
		m_UserTotalPower = Convert.ToInt32(_memberJsonData["total_param"]);
		m_UserRank = Convert.ToInt32(_memberJsonData["lv"]);
		m_UserLastLoginDate = Convert.ToDateTime(_memberJsonData["last_login_date"]);
		// Boss wins and donations are optional. When a key is absent, the field keeps its previous
		// value, which is 0 on a new instance.
		if(_memberJsonData.Contains("boss_win_count") == true)
		{
			m_BossWinCount = Convert.ToInt32(_memberJsonData["boss_win_count"]);
		}
		if(_memberJsonData.Contains("donation") == true)
		{
			m_DonationCount = Convert.ToInt32(_memberJsonData["donation"]);
		}
		m_LeaderCharaID = Convert.ToInt32(_memberJsonData["character_id"]);
		// The integer is cast directly to the enum: 0 gives MEMBER, 1 LEADER and 2 SUB_LEADER, and
		// any other number gives an unnamed enum value.
		m_Position = (GuildMemberData.GuildPosition)Convert.ToInt32(_memberJsonData["position"]);
		m_Message = Convert.ToString(_memberJsonData["comment"]);
	}

}
