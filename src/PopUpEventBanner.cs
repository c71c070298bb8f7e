/*
 * Pop-up window that shows one event banner. createInstance loads the prefab, parents it and
 * stores the delete event. setBanner builds the banner inside the scaling window, with depths
 * above the background grid. closePopUp plays the window tween in reverse and runs the delete
 * event when it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopUpEventBanner : MonoBehaviour {


	private ABSprite bgGridSprite;
	 
	private Banner banner;
	private UIButton btnClose;
	private TweenScale tweenScaleWindow;
	private EventDelegate deleteEvent;

	private int bannerDepth;

	public static PopUpEventBanner createInstance( GameObject parentObj, EventDelegate popUpDelete ) {

		var popUpEventBanner = Instantiate(Resources.Load<PopUpEventBanner>("Prefab/Common/PopUpEventBanner")) as PopUpEventBanner;

		popUpEventBanner.gameObject.transform.parent = parentObj.transform;
		// The world position is zeroed here, not the local position.
		popUpEventBanner.gameObject.transform.position = Vector3.zero;
		popUpEventBanner.gameObject.transform.localScale = Vector3.one;

		popUpEventBanner.deleteEvent = popUpDelete;

		return popUpEventBanner;
	}

	void Awake(){
		btnClose			= transform.FindChild( "Window/CancelBtn").GetComponent<UIButton>();
		tweenScaleWindow	= transform.FindChild( "Window" ).GetComponent<TweenScale>();
		bgGridSprite		= transform.FindChild( "Window/BG/grid" ).GetComponent<ABSprite>();
	}
	
	public void setBanner( int id, IDictionary jsonData ) {
		banner = Banner.createInstance( this.gameObject.transform );

		// Parented to the tweened Window so that the banner scales with the open and close
		// animation.
		banner.transform.parent = tweenScaleWindow.gameObject.transform;
		banner.transform.localScale = Vector3.one;
		banner.transform.localPosition = BannerDef.EventPopUpPosition;
		banner.setData( id, jsonData, null, null );

		// The banner and its text background sit one depth above the grid sprite, and the text one
		// higher still, so the text draws over its background.
		bannerDepth = bgGridSprite.depth + 1;

		banner.GetComponent<ABSprite>().depth = bannerDepth;
		banner.transform.FindChild( "TextBG" ).transform.GetComponent<ABSprite>().depth = bannerDepth;
		banner.transform.FindChild( "BannerText" ).transform.GetComponent<UILabel>().depth = bannerDepth+1;
	}

	public void closePopUp(){
		
		EventDelegate.Add(tweenScaleWindow.onFinished, deleteEvent);
		tweenScaleWindow.PlayReverse();
	}
}
