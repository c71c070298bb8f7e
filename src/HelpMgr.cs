/*
 * Runs the help scene. Start fills m_Table from the static m_HelpData: one HelpBarBig per titled
 * entry, with one HelpBarSmall per item in its "data" list. It also wires the header's back key
 * and present box. m_Type records which view is active (list, detail or present box), and
 * m_preType holds the view to return to. The back key, ShowDetail, HideDetail and the present-box
 * handlers all move between views through these two fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpMgr : SceneMgr {
  [Header("Ather")]
  public TweenWindow m_HelpList;
  public TweenWindow m_HelpDetail;
  public UITable m_Table;
  public UILabel m_DetailLabel;
  public UILabel m_DetailCaptionLabel;
  public UIScrollView[] m_ScrollViews;
	public UIScrollView m_ScrollList;
	public UIScrollView m_ScrollDetail;

  public static IList m_HelpData;

	private HelpDef.SceneType m_preType;
  private HelpDef.SceneType m_Type;

  protected override void Start() {
    base.Start();
    // m_HelpData must be assigned before this scene starts. Entries without "title" are skipped.
    // Each "data" item must hold string values for help_name and help_desc, or the casts throw.
    foreach (IDictionary dic in m_HelpData) {
      if (dic.Contains("title")) {
        HelpBarBig bar = HelpBarBig.Create(m_Table.transform, (string)dic["title"], this);
        if (dic.Contains("data")) {
          foreach (IDictionary dic2 in (IList)dic["data"]) {
            HelpBarSmall.Create(bar.m_Grid.transform, (string)dic2["help_name"], (string)dic2["help_desc"], this);
          }
        }
      }
    }

		foreach ( UIScrollView scrollView in m_ScrollViews ) {
			scrollView.ResetPosition();
		}

    if (header) {
      header.setBackKey(tapBackKey, HelpDef.BACK_NAME);
			EventDelegate.Set(header.presentBtn.onClick, pushPresentBoxBtn);
			header.presentBox.NoPresentPopUpCloseEvent = presentNoPopupCloseEvent;
    }

    isNextLoading = false;
  }

  public void tapBackKey() {
    switch (m_Type) {
    case HelpDef.SceneType.LIST:
      changeScene(SurfDef.Scene.SCENE_HOME);
      break;
    case HelpDef.SceneType.DETAIL:
      HideDetail();
      break;
		// Leaving the present box puts back the view that was active when it opened.
		case HelpDef.SceneType.PRESNT_BOX:
			m_Type = m_preType;
			header.startBackKey( HelpDef.BACK_NAME );
			header.hideExplanatory();
			break;
		}
	}

	public override void tapBackKeyMgr() {
		changeScene( SurfDef.Scene.SCENE_HOME );
	}

	void Update(){
    // The table is re-laid out every frame, so bars that change size are repositioned without any
    // explicit call.
    m_Table.Reposition();
  }
  public void ShowDetail() {
    // m_Type changes at once rather than after the hide animation, so a second call during the
    // transition does nothing.
    if (m_Type == HelpDef.SceneType.LIST) {
      m_HelpList.Hide(() => {
        m_HelpDetail.Show();
				m_ScrollDetail.ResetPosition();
      });
      m_preType = m_Type;
      m_Type = HelpDef.SceneType.DETAIL;
    }
  }

  public void HideDetail() {
    if (m_Type == HelpDef.SceneType.DETAIL) {
      m_HelpDetail.Hide(() => {
        m_HelpList.Show();
      });
      m_preType = m_Type;
      m_Type = HelpDef.SceneType.LIST;
    }
  }

	private void pushPresentBoxBtn() {
		
		// Saves the current view so presentNoPopupCloseEvent and the back key can go back to it.
		m_preType = m_Type;
		m_Type = HelpDef.SceneType.PRESNT_BOX;
		header.presentBox.openWindow();
	}

	private void presentNoPopupCloseEvent() {

		// Runs as the present box's close callback set in Start. It restores the saved view type
		// and the header's back key.
		header.presentBox.updateBalloon();
		header.presentBox.closePresnetWindow();

		m_Type = m_preType;
		header.startBackKey( HelpDef.BACK_NAME );
		header.hideExplanatory();
	}

}
