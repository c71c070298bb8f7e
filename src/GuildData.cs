/*
 * Holds one guild's summary as read from a parsed JSON object. setInfo reads the school id, rank
 * and name on every call, and copies the other fields only when their keys exist. A field whose
 * key is absent keeps the value it already had, so reusing an instance can mix data from two
 * responses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GuildData
{
	public int m_ID;

    /// <summary>
    /// ギルド名
    /// </summary>
    public string m_Name;

	/// <summary>
	/// 現在のチームランク
	/// </summary>
	public int m_Rank;

	/// <summary>
	/// マスターID
	/// </summary>
	public int m_SchholID;

	/// <summary>
	/// ギルドスタッフからのメッセージ
	/// </summary>
	public string m_Message;

	/// <summary>
	/// ギルドポリシー
	/// </summary>
	public int m_PolicyID;

	/// <summary>
	/// ギルドメンバー数
	/// </summary>
	public int m_MemberCount;

	/// <summary>
	/// 最大ギルドメンバー数
	/// </summary>
	public int m_MemberCountMax;

	/// <summary>
	/// 自動承認するかどうか
	/// </summary>
	public bool m_IsAutoApproval;

	/// <summary>
	/// 初期化
	/// </summary>
	public void setInfo( IDictionary _topJsonData ) 
	{
		// These three keys are read with no Contains check, so every dictionary passed in is
		// expected to carry them.
		m_SchholID =		Convert.ToInt32( _topJsonData[ "school_id" ] );
		m_Rank =			Convert.ToInt32( _topJsonData[ "rank" ] );
        m_Name =            Convert.ToString(_topJsonData["name"]);

		//表示されていないパターンがある
		if( _topJsonData.Contains( "policy" ) ) 
		{
			m_PolicyID =		Convert.ToInt32( _topJsonData[ "policy" ] );
		}
		//表示されていないパターンがある
		if( _topJsonData.Contains( "auto_confirm" ) ) 
		{
			// Only the value 1 turns auto approval on; 0, 2 or any other number leaves it false.
			m_IsAutoApproval =		Convert.ToInt32( _topJsonData[ "auto_confirm" ] ) == 1? true: false;
		}
		//表示されていないパターンがある
		if( _topJsonData.Contains( "member_count" ) ) 
		{
			m_MemberCount =		Convert.ToInt32( _topJsonData[ "member_count" ] );
		}
		//表示されていないパターンがある
		if( _topJsonData.Contains( "member_count_max" ) ) 
		{
			m_MemberCountMax =	Convert.ToInt32( _topJsonData[ "member_count_max" ] );
		}
		if( _topJsonData.Contains( "comment" ) ) 
		{
			m_Message =			Convert.ToString( _topJsonData[ "comment" ] );
		}
	}
}
