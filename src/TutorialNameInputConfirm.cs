/*
 * Shows the entered name for confirmation. Cancel hides this window and reopens the input window;
 * OK runs the input window's m_OnInputFinished callbacks and hides both windows.
 */
using UnityEngine;

public class TutorialNameInputConfirm : TweenWindow
{
	private TutorialNameInput m_NameInput;

	public UILabel m_NameLabel;

	public UILabel m_MessageLabel;

	/// <summary>
	/// Copies the name from the input's label at creation, so later edits to the field do not reach
	/// this window.
	/// </summary>
	public static TutorialNameInputConfirm Create(UnityEngine.Transform Parent, TutorialNameInput input)
	{
		GameObject obj = Object.Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/TutorialNameInputConfirm")) as GameObject;
		obj.transform.parent = Parent;
		obj.transform.localScale = Vector3.zero;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		TutorialNameInputConfirm component = obj.GetComponent<TutorialNameInputConfirm>();
		component.m_NameInput = input;
		component.m_NameLabel.text = input.m_NameInput.label.text;
		return component;
	}

	public void TapCancel()
	{
		Hide(delegate
		{
			m_NameInput.Show();
		});
	}

	public void TapOk()
	{
		EventDelegate.Execute(m_NameInput.m_OnInputFinished);
		m_NameInput.Hide();
		Hide();
	}
}
