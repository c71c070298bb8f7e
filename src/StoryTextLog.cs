/*
 * Text log that appends each spoken line as a formatted block, skipping calls where both name and
 * text are empty. Start clears the label, and close plays the reverse tween.
 */
using UnityEngine;

public class StoryTextLog : TweenEffect {
	/// <summary>
	/// Name "A" and text "B" give "A", a new line, an indented 「B」 and a blank line.
	/// </summary>
	private const string TEXT_LOG_FORMAT = "{0}\n　「{1}」\n\n";

	public UIScrollBar bar;
	public UIScrollView scrollView;
	public UILabel textLabel;
	public void addText(string name, string text) {
		if(!string.IsNullOrEmpty(name) || !string.IsNullOrEmpty(text)) {
			this.textLabel.text += string.Format(TEXT_LOG_FORMAT, name, text);
		}
	}

	public void close() {
		playReverse();
	}

	// Use this for initialization
	void Start () {
		textLabel.text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
