/*
 * Wraps a full-screen tap panel and its blinking prompt. setTapEvent replaces any earlier handlers
 * with one and enables the button, and clearScreenTapEvent removes the handlers and disables it.
 */
using UnityEngine;

public class LoginBonusScreenTap : MonoBehaviour
{
	private UIButton tapPanelButton;
	private UISprite tapSprite;
	private TweenAlpha tapTweenAlpha;

	private void Awake ()
	{
		this.tapPanelButton = this.gameObject.transform.GetComponent<UIButton>();
		this.tapSprite = this.gameObject.transform.FindChild("TapSprite").GetComponent<UISprite>();
		this.tapTweenAlpha = this.gameObject.transform.FindChild("TapSprite").GetComponent<TweenAlpha>();
	}

	public void setLabelActive(bool _enable)
	{
		if( _enable )
		{
			// Resetting the alpha tween makes the prompt's fade start from the beginning each time
			// it is shown.
			this.tapTweenAlpha.ResetToBeginning();
		}

		this.tapTweenAlpha.gameObject.SetActive(_enable);
	}

	public void setSpriteName(string _spriteName)
	{
		this.tapSprite.spriteName = _spriteName;
	}

	public void setTapEvent(EventDelegate _tapEventFunction)
	{
		this.tapPanelButton.enabled = true;
		this.tapPanelButton.onClick.Clear();
		this.tapPanelButton.onClick.Add(_tapEventFunction);
	}

	public void clearScreenTapEvent()
	{
		this.tapPanelButton.onClick.Clear();
		this.tapPanelButton.enabled = false;
	}
}
