/*
 * Slides a character detail window in with its TweenPosition and shows the sprite named after the
 * character's master ID. The close button and backWindow play the tween in reverse. Awake must
 * have run before setInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterDetail : MonoBehaviour {

	private UISprite characterSprite;
	private TweenPosition tweenPos;


	static Dictionary<string, int> qp;

	void Awake()
	{
		characterSprite = gameObject.transform.FindChild ("CharacterSprite").GetComponent<UISprite>();
		tweenPos		= gameObject.GetComponent<TweenPosition>();
	}

	public void setInfo (CharaData charaData){
	
		
		tweenPos.PlayForward();

		int charaNo		= charaData.masterCharaId;
		// The "000" format pads the ID to three digits, so 7 becomes "007", while 1234 stays
		// "1234".
		characterSprite.spriteName = charaNo.ToString("000");

	}

	public void backWindow()
	{
		tweenPos.PlayReverse();
	}

	public void tapBtn()
	{
		// UIButton.current is the button whose click is being handled. Only "CloseBtn" is handled
		// here.
		switch(UIButton.current.name)
		{
		case "CloseBtn":
			tweenPos.PlayReverse();
			break;
			
		}
	}
	
}
