using UnityEngine;

/// <summary>
/// Rules text shown to the player, plus the game site URL.
/// </summary>
public class RuleData
{
	public string useRuleTxt;		// 利用規約
	public string transactionRuleTxt;		// 特定商取引法
	public string settlementRuleTxt;		// 決済条件
	public string hpURL;		// ゲームHP URL
}
