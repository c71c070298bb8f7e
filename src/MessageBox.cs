/*
 * Builds a modal message window from a prefab and drives its buttons and scale tween. Create
 * instantiates either the title-scene prefab or the general prefab, fills the text and caption,
 * parents the box, puts the buttons for the requested MessageBoxType into the grid and plays the
 * open tween. Callers then attach click handlers with the SetButtonEvent overloads or
 * SetButtonEventDestroy. hideAnimation and showAnimation share one TweenScale, adding and removing
 * Hide on its finish.
 */
using UnityEngine;
using System.Collections.Generic;
using static MessageBoxDef;

public class MessageBox : MonoBehaviour {

	private UISprite		boxSprite;
	private UIGrid			grid;
	public	UILabel			textLabel;
	private	UILabel			captionLabel;
	private TweenScale		scaleWindow;
	/// <summary>
	/// Indexed by (int)MessageBoxButtonType and filled in Awake, so every button type used as an
	/// index must cast to 0 through 3.
	/// </summary>
	private UIButton[] 		buttons = new UIButton[4];

	private struct SizeTypeInfo
	{
		public	Vector2		Size;
		public	float		BtnCellWidth;

		public	SizeTypeInfo( Vector2 Size, float BtnCellWidth )
		{
			this.Size = Size;
			this.BtnCellWidth = BtnCellWidth;
		}
	};

	void Awake()
	{
		scaleWindow = transform.FindChild( "Window" ).GetComponent<TweenScale>();
		grid = transform.FindChild( "Window/Buttons" ).GetComponent<UIGrid>();
		boxSprite = transform.FindChild( "Window/BackGround/BoxSprite" ).GetComponent<UISprite>();
		buttons[(int)MessageBoxButtonType.OK]		= transform.FindChild( "Window/Btn_OK" ).GetComponent<UIButton>();
		buttons[(int)MessageBoxButtonType.CANCEL]	= transform.FindChild( "Window/Btn_Cancel" ).GetComponent<UIButton>();
		buttons[(int)MessageBoxButtonType.YES]		= transform.FindChild( "Window/Btn_YES" ).GetComponent<UIButton>();
		buttons[(int)MessageBoxButtonType.NO]		= transform.FindChild( "Window/Btn_NO" ).GetComponent<UIButton>();
		textLabel				= transform.FindChild( "Window/Text" ).GetComponent<UILabel>();
		captionLabel			= transform.FindChild( "Window/Caption" ).GetComponent<UILabel>();
	}
	
	public void SetText( string text )
	{
		textLabel.text = text;
		// The raw text is assigned first so the label already holds it when Utility.convWrapTex
		// runs; the label then shows that call's return value.
		textLabel.text = Utility.convWrapTex (textLabel, text);
	}
	
	public void SetCaption( string text )
	{
		captionLabel.text = text;
	}

	static public MessageBox Create( Transform parent, MessageBoxType type, string Text, string Caption = "", bool isAnimation = true )
	{
		MessageBox messageBox;
		if(AppMgr.nowScene == SurfDef.Scene.SCENE_TITLE)
		{
			messageBox = (Instantiate(Resources.Load("Prefab/Common/MessageBoxTitle")) as GameObject).GetComponent<MessageBox>();
		}
		else{
			messageBox = (Instantiate(Resources.Load("Prefab/Common/MessageBox")) as GameObject).GetComponent<MessageBox>();
		}
		// Awake runs inside Instantiate for an active prefab, so the labels are already cached
		// when SetText and SetCaption run here.
		messageBox.SetText( Text );
		messageBox.SetCaption( Caption );
		
		// Reparenting keeps the world transform, so scale and position are reset afterwards to
		// center the box on the parent at unit scale.
		messageBox.transform.parent			= parent;
		messageBox.transform.localScale		= Vector3.one;
		messageBox.transform.localPosition	= Vector3.zero;

		// A type that matches no case puts no button; only the two single-button types add a
		// BackButton to their button.
		switch( type )
		{
		case MessageBoxType.OK:
			messageBox.ButtonPut(MessageBoxButtonType.OK);
			messageBox.buttons[(int)MessageBoxButtonType.OK].gameObject.AddComponent<BackButton>();
			break;
		case MessageBoxType.CANCEL_OK:
			messageBox.ButtonPut(MessageBoxButtonType.CANCEL);
			messageBox.ButtonPut(MessageBoxButtonType.OK);
			break;
		case MessageBoxType.NO_YES:
			messageBox.ButtonPut(MessageBoxButtonType.NO);
			messageBox.ButtonPut(MessageBoxButtonType.YES);
			break;
		case MessageBoxType.YES:
			messageBox.ButtonPut(MessageBoxButtonType.YES);
			messageBox.buttons[(int)MessageBoxButtonType.YES].gameObject.AddComponent<BackButton>();
			break;
		default :
			break;
		}
	
		messageBox.transform.FindChild( "Window" ).GetComponent<TweenScale>().PlayForward();

		return messageBox;
	}

	public void ButtonPut( MessageBoxButtonType BtnType )
	{
		// The button moves under the grid before the grid lays out, and its scale is reset
		// afterwards because reparenting keeps its old world scale.
		buttons[(int)BtnType].transform.parent	= grid.transform;
		grid.Reposition();
		buttons[(int)BtnType].gameObject.SetActive( true );
		buttons[(int)BtnType].gameObject.transform.localScale	= Vector3.one;
	}

	public void SetButtonEvent( MessageBoxButtonType BtType, EventDelegate Event )
	{
		EventDelegate.Add(buttons[(int)BtType].onClick, Event);
		grid.Reposition();
	}

	public void SetButtonEventDestroy( MessageBoxButtonType BtType )
	{
		// Destroy here is the method below, so a click removes the whole message box object.
		EventDelegate.Add(buttons[(int)BtType].onClick, new EventDelegate.Callback(Destroy));
	}

	public void SetButtonEvent( MessageBoxButtonType BtType, EventDelegate.Callback Callback )
	{
		SetButtonEvent( BtType, new EventDelegate( Callback ) );
	}
	
	public void SetButtonText( MessageBoxButtonType BtType, string Text )
	{
		buttons[(int)BtType].GetComponentInChildren<UILabel>().text	= Text;
	}

	public void Destroy()
	{
		// Passing the object selects UnityEngine.Object.Destroy rather than this parameterless
		// method.
		Destroy(this.gameObject);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public void hideAnimation()
	{
		// Hide is queued on the tween's finish, so the window shrinks first and is deactivated
		// only afterwards.
		EventDelegate.Add(scaleWindow.onFinished, new EventDelegate.Callback(Hide));
		scaleWindow.PlayReverse();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void showAnimation()
	{
		Show();
		// Removes the Hide callback that an earlier hideAnimation added; otherwise finishing this
		// forward tween would deactivate the window again.
		EventDelegate.Remove(scaleWindow.onFinished, new EventDelegate.Callback(Hide));
		scaleWindow.PlayForward();
	}
}
