/*
 * Shows the tutorial's name-entry window. The field strips surrogate characters and line breaks
 * while the player types, and OK posts the name to the profile endpoint. The reply either shows
 * the server's check message or swaps this window for a confirmation window. m_OnInputFinished is
 * not run here; the confirmation window runs it when the player accepts.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class TutorialNameInput : TweenWindow
{
	public UILabel m_MsgLabel;

	public UIButton m_OkButton;

	public UIInput m_NameInput;

	public System.Collections.Generic.List<EventDelegate> m_OnInputFinished;

	private TutorialNameInputConfirm m_ConfirmWindow;

	public AudioClip m_ConfirmVoice;

	public string m_ConfirmText;

	private SceneMgr m_SceneMgr;

	/// <summary>
	/// Places the window at zero scale under Parent and pre-fills the field's label with
	/// DefaultName.
	/// </summary>
	public static TutorialNameInput Create(UnityEngine.Transform Parent, SceneMgr Mgr, string DefaultName)
	{
		GameObject obj = Object.Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/TutorialNameInput")) as GameObject;
		obj.transform.parent = Parent;
		obj.transform.localScale = Vector3.zero;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		TutorialNameInput component = obj.GetComponent<TutorialNameInput>();
		component.m_SceneMgr = Mgr;
		component.m_NameInput.label.text = DefaultName;
		return component;
	}

	/// <summary>
	/// Drops every UTF-16 surrogate, which removes characters outside the Basic Multilingual Plane
	/// whole, then removes CR and LF. For example, "A😀\nB" becomes "AB".
	/// </summary>
	public void onChange()
	{
		string text = m_NameInput.value;
		string text2 = string.Empty;
		string value = m_NameInput.value;
		foreach (char c in value)
		{
			if (!char.IsSurrogate(c))
			{
				text2 += c;
			}
		}
		text = text2;
		text = text.Replace("\n", string.Empty);
		text = text.Replace("\r", string.Empty);
		m_NameInput.value = text;
	}

	/// <summary>
	/// An empty field sends DEFAULT_NAME instead. The loading indicator stays up until webCallName
	/// hides it.
	/// </summary>
	public void onOkTap()
	{
		string text = m_NameInput.value;
		if (string.IsNullOrEmpty(text))
		{
			text = TutorialDef.DEFAULT_NAME;
		}
		WWWForm form = new WWWForm();
		form.AddField("name", text);
		TutorialMgr.Instance.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "profile/nameedit", webCallName, form);
		m_SceneMgr.openCircleLoading(0.502f);
	}

	/// <summary>
	/// A non-null check_info means the name was rejected, so the message is shown and this window
	/// stays open. Otherwise the previous confirm window is destroyed, the confirm voice plays, and
	/// a new confirm window shows after this one finishes hiding.
	/// </summary>
	public void webCallName(string text)
	{
		m_SceneMgr.hideCircleLoading();
		Dictionary<string, object> dictionary = Json.Deserialize(text) as Dictionary<string, object>;
		if (dictionary["check_info"] != null)
		{
			m_MsgLabel.text = (string)dictionary["check_info"];
			return;
		}
		if (m_ConfirmWindow != null)
		{
			Object.Destroy(m_ConfirmWindow.gameObject);
		}
		m_SceneMgr.objSound.PlaySE(m_ConfirmVoice);
		m_ConfirmWindow = TutorialNameInputConfirm.Create(base.transform.parent, this);
		m_ConfirmWindow.m_MessageLabel.text = m_ConfirmText;
		Hide(delegate
		{
			m_ConfirmWindow.Show();
		});
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
