/*
 * Scrollable pop-up that lists item objects in a grid, with OK and Cancel buttons. createInstance
 * parents it and layers its panels. Callers add items and button handlers, then openPopUp enables
 * or greys out OK and plays the open tween.
 */
using UnityEngine;

public class PopUpIconList : MonoBehaviour {

	public UIPanel panel;
	public UILabel explanatoryLabel;
	public UIPanel scrollPanel;
	public UIScrollView scrollView;
	public UIScrollBar scrollBar;
	public UIGrid grid;
	public TweenScale tweenScale;

	public UIButton okBtn;
	public UILabel okLabel;
	public UIButton cancelBtn;

	[HideInInspector]
	public CharacterEquipmentIcon icon;
	public UILabel warningLabel;

	public static PopUpIconList createInstance( Transform parent, int depth = 30 ) {
		var str = "Prefab/Common/PopUpIconList";
        var popUpIconList = Instantiate(Resources.Load<PopUpIconList>(str)) as PopUpIconList;
		popUpIconList.transform.parent = parent;
		popUpIconList.transform.localPosition = Vector3.zero;
		popUpIconList.transform.localScale = Vector3.one;

		popUpIconList.panel.depth = depth;
		// The scroll panel sits one depth above the main panel, e.g. 30 and 31 by default.
		popUpIconList.scrollPanel.depth = depth + 1;

		return popUpIconList;
	}

	public void setOkBtnEvent( EventDelegate.Callback eventFunction ) {
		// Handlers are appended, so repeated calls stack.
		EventDelegate.Add( okBtn.onClick, eventFunction );
	}

	public void setCancelBtnEvent( EventDelegate.Callback eventFunction ) {
		EventDelegate.Add( cancelBtn.onClick, eventFunction );
	}

	public void setInfo( string text ) {
		explanatoryLabel.text = text;
	}

	/// <summary>
	/// 装着ボタンを押せるようにするフラグをおまけ。
	/// </summary>
	/// <param name="isOkBtnView">If set to <c>true</c> is ok button view.</param>
	public void openPopUp( bool isOkBtnView ) {
		if(isOkBtnView){
			okBtn.GetComponent<BoxCollider>().enabled = true;
			okBtn.setBtnColorInChild( Color.white, true);
			okBtn.UpdateColor(true);
			warningLabel.gameObject.SetActive(false);
		}
		else{
			// When OK is unavailable, its collider is disabled so it takes no clicks, it is tinted
			// gray and the warning label is shown.
			okBtn.GetComponent<BoxCollider>().enabled = false;
			okBtn.setBtnColorInChild( Color.gray, true);
			okBtn.UpdateColor(true);
			warningLabel.gameObject.SetActive(true);
		}


		gameObject.SetActive( true );
		// Resetting first makes every open play the full scale animation, even after closePopUp
		// left the tween reversed.
		tweenScale.ResetToBeginning();
		tweenScale.PlayForward();
	}
	
	public void closePopUp() {
		tweenScale.PlayReverse();
	}

	public void addItem( GameObject itemObj ) {
		itemObj.transform.parent = grid.transform;

		itemObj.transform.localPosition = Vector3.zero;
		itemObj.transform.localScale = Vector3.one;
	}

	public void clearItem() {
		NGUITools.DestroyChildren( grid.transform );
	}
			                          
}
