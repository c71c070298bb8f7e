// Stand-in for NGUI: UIInput and TypewriterEffect (replacement written from the game's calls). An input keeps its
// value (validated, cut to characterLimit), shows it on its label and runs onChange / onSubmit with current set (a tap selects it, Return submits);
// a typewriter reveals its label's text on the frame clock at charsPerSecond.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum Validation { None, Integer }

	/// <summary>The input whose onChange / onSubmit list is running.</summary>
	public static UIInput current;

	public int characterLimit;
	public Validation validation = Validation.None;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool isSelected { get; set; }

	[SerializeField] UILabel mLabel;
	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText;

	/// <summary>The label showing the value (the first one below the input unless set; an unwritten prefab's input gets a child "Label").</summary>
	public UILabel label
	{
		get
		{
			if (mLabel == null) { UILabel[] all = GetComponentsInChildren<UILabel>(); mLabel = all.Length > 0 ? all[0] : transform.Find("Label").GetComponent<UILabel>(); }
			return mLabel;
		}
		set { mLabel = value; }
	}

	/// <summary>The text; a change is validated, cut to characterLimit, shown on the label and runs onChange.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value ?? "");
			if (v == mValue) return;
			mValue = v;
			UILabel l = label;
			if (l != null)
			{
				if (mDefaultText == null) mDefaultText = l.text;
				l.text = v.Length > 0 ? v : mDefaultText;
			}
			Run(onChange);
		}
	}

	/// <summary>Submits the value (as the keyboard's done key does): runs onSubmit.</summary>
	public void Submit() { Run(onSubmit); }

	/// <summary>A tap selects the input (the keyboard opens); Return then submits it and deselects it.</summary>
	void OnClick() { isSelected = true; }

	void Update()
	{
		if (isSelected && Input.GetKeyDown(KeyCode.Return)) { isSelected = false; Submit(); }
	}

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = before; }
	}

	string Validate(string s)
	{
		if (validation == Validation.Integer)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (char c in s) if ((c >= '0' && c <= '9') || (c == '-' && sb.Length == 0)) sb.Append(c);
			s = sb.ToString();
		}
		if (characterLimit > 0 && s.Length > characterLimit) s = s.Substring(0, characterLimit);
		return s;
	}
}

/// <summary>Reveals the label's text a character at a time; a new text on the label starts over.</summary>
public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	UILabel mLabel;
	string mFull = "";
	string mShown;
	int mOffset;
	float mDelta;
	bool mActive;

	public bool isActive { get { return mActive; } }

	void Update()
	{
		Init();
		if (mLabel.text != mShown) { mFull = mLabel.text; mOffset = 0; mDelta = 0f; mActive = true; }
		if (!mActive) return;
		mDelta += Time.deltaTime * Mathf.Max(1, charsPerSecond);
		while (mDelta >= 1f && mOffset < mFull.Length)
		{
			mDelta -= 1f;
			int m;
			while (mOffset < mFull.Length && (m = UILabel.MarkupLength(mFull, mOffset)) > 0) mOffset += m;
			if (mOffset < mFull.Length) mOffset++;
		}
		Show();
		if (mOffset >= mFull.Length) { mActive = false; EventDelegate.Execute(onFinished); }
	}

	/// <summary>Starts revealing the text from its first character again.</summary>
	public void ResetToBeginning()
	{
		Init();
		if (mLabel.text != mShown) mFull = mLabel.text;
		mOffset = 0;
		mDelta = 0f;
		mActive = true;
		Show();
	}

	void Init() { if (mLabel == null) mLabel = GetComponent<UILabel>(); }

	void Show()
	{
		mShown = mFull.Substring(0, mOffset);
		mLabel.text = mShown;
	}
}
