/*
 * Fills a confirmation window's two labels; Start caches them from child objects, so setInfo works
 * only after Start, writing a fixed title and a text picked by the decision type.
 */
using UnityEngine;

/// <summary>
/// 確認ウィンドウ
/// </summary>
public class ApprovalConfWindow : MonoBehaviour
{
	private UILabel titleLabel;
	private UILabel explanatoryLabel;

	private void Start ()
	{
		titleLabel		= transform.FindChild("Window/TitleLabel").GetComponent<UILabel>();
		explanatoryLabel = transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();
	}

	public void setInfo(Character chara, FriendDef.FriendDecisonType type)
	{
		titleLabel.text = "確認";
		explanatoryLabel.text = FriendDef.DECISION_SUB_TXT[(int)type];
	}
}
