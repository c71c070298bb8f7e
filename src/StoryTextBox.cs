/*
 * Typewriter text box: setText stores the full line and enters ROLL_TEXT, Update appends
 * characters at rollPerSec, and the end of the line switches to REDY_NEXT and shows the next icon.
 * skipRoll jumps straight to the full line and skips the running effects; StoryPlayer checks
 * isRoll to decide whether a tap completes the text or advances.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryTextBox : MonoBehaviour {
	public const float DEFAULT_TEXT_ROLL_PER_SECOND = 15f;

	[Multiline]
	public string text = string.Empty;
	public UILabel nameLabel;
	public UILabel textLabel;
	public UIWidget colorBar;
	public GameObject nextIcon;
	public UIButton logButton;

	[Space]
	[SerializeField]
	private STATE state;
	private int textCnt;
	private float timeCnt;

	/// <summary>
	/// Per-instance record of effects started through playEffect, kept apart from the static list
	/// in StoryPlayer.
	/// </summary>
	private List<StoryPlayer.ActionData.EffectData> nowEffects = new List<StoryPlayer.ActionData.EffectData>();
	
	private float rollPerSec = DEFAULT_TEXT_ROLL_PER_SECOND;

	private enum STATE {
		START,
		ROLL_TEXT,
		REDY_NEXT,
	}

	#region mono
	void Start () {
	}

	void OnValidate() {
	}

	// Update is called once per frame
	void Update() {
		switch(state) {
			case STATE.START:
				break;
			case STATE.ROLL_TEXT:
				timeCnt += Time.deltaTime;
				// Appends one character per 1/rollPerSec of accumulated time; at 15 per second
				// with a 0.2 s frame, three characters appear. A negative speed keeps the
				// condition true, so the whole line appears in one frame.
				while(timeCnt > (1f / rollPerSec) || rollPerSec < 0){
					if(text != null && text.Length > textCnt) {
						textLabel.text += text[textCnt];
						textCnt++;
					} else {
						//終わり
						state = STATE.REDY_NEXT;
						if(nextIcon) nextIcon.SetActive(true);
						textCnt = 0;
						timeCnt = 0;
						break;
					}
					timeCnt -= (1f / rollPerSec);
				}
				break;
			case STATE.REDY_NEXT:
				break;
		}
	}
	#endregion

	#region 動作
	/// <summary>
	/// Clears the label and restarts rolling from the first character; an empty name keeps the
	/// previous name.
	/// </summary>
	public void setText(string input, string name = "",float rollPerSec = DEFAULT_TEXT_ROLL_PER_SECOND) {
		textLabel.text = string.Empty;

		text = input;
		if(!string.IsNullOrEmpty(name)) nameLabel.text = name;
		this.rollPerSec = rollPerSec;
		state = STATE.ROLL_TEXT;

		textCnt = 0;
		if(nextIcon) nextIcon.SetActive(false);
		OnValidate();
	}

	/// <summary>
	/// Shows the full text at once and moves effects started by playEffect to their end state.
	/// </summary>
	public void skipRoll() {
		state = STATE.REDY_NEXT;
		textCnt = 0;
		textLabel.text = text;
		if(nextIcon) nextIcon.SetActive(true);

		foreach(StoryPlayer.ActionData.EffectData data in nowEffects) {
			data.effect.skip(data.reverseFlag);
		}

		OnValidate();
	}

	public bool isRoll() {
		return state == STATE.ROLL_TEXT;
	}

	public void setColor(Color color) {
		if(colorBar) colorBar.color = color;
	}

	/// <summary>
	/// Records the newly started effects so skipRoll can finish them.
	/// </summary>
	public void playEffect(List<StoryPlayer.ActionData.EffectData> effects) {
		nowEffects.Clear();

		nowEffects.AddRange(StoryPlayer.playEffects(this, effects));
	}
	#endregion

}
