/*
 * A paged picture viewer built on NGUI. Create instantiates one of the picture-scroll prefabs
 * under a parent, and each instance tracks its current page in m_NowPage. Arrow buttons and the
 * left and right arrow keys move the page through SetPage, which asks UICenterOnChild to center
 * that grid child and clamps the index. When centering reports back, OnCenter recovers the index
 * from the centered child, shows or hides the arrows at the ends and lights the matching indicator
 * sprite.
 */
using UnityEngine;

public class PictureScroll : TweenWindow
{
    public UICenterOnChild m_Center;

    public UIEventTrigger	m_LastPictureEvent ;

    public UIGrid m_Grid;

    public UIGrid m_LightGrid;

    public UIButton m_LeftArrow;

    public UIButton m_RightArrow;

    private int m_NowPage;

    public enum TYPE {
		TRAINING, BATTLE1, BATTLE2, BATTLE3, TEAM1, TEAM2
    }

    public static PictureScroll Create( Transform Parent, TYPE type ) {
        GameObject obj;
        switch ( type )
        {
            case TYPE.TRAINING:
            default:
                obj = Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/PictureScroll_Training")) as GameObject;
                break;
            case TYPE.TEAM1:
                obj = Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/PictureScroll_Team1")) as GameObject;
                break;
            case TYPE.TEAM2:
                obj = Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/PictureScroll_Team2")) as GameObject;
                break;
            case TYPE.BATTLE1:
                obj = Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/PictureScroll_Battle1")) as GameObject;
                break;
            case TYPE.BATTLE2:
                obj = Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/PictureScroll_Battle2")) as GameObject;
                break;
            case TYPE.BATTLE3:
                obj = Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/PictureScroll_Battle3")) as GameObject;
                break;
        }

        obj.transform.parent		= Parent ;
        obj.transform.localScale	= Vector3.one ;
        obj.transform.localRotation	= Quaternion.identity ;

        PictureScroll comp = obj.GetComponent< PictureScroll >() ;

        return comp ;
    }

    public void TapLeft()
    {
        // m_NowPage is changed before SetPage runs, so a step past either end is clamped back
        // inside SetPage.
        SetPage(--m_NowPage);
    }

    public void TapRight()
    {
        SetPage(++m_NowPage);
    }

    private void SetPage( int nPage )
    {
        // Walks the grid children to index nPage and centers on it; an index outside the range
        // matches no child, so nothing moves. The clamp then restores m_NowPage. Example: with 3
        // pages at page 2, TapRight passes 3, no child is centered, and m_NowPage returns to 2.
        // With no children, the first clamp gives -1 and the second gives 0.
        int nCount = 0;
        foreach ( Transform trans in m_Grid.transform )
        {
            if( nCount == nPage ){
                m_Center.CenterOn(trans);
                break;
            }
            nCount++;
        }
        if ( m_NowPage > m_Grid.transform.childCount - 1 )
        {
            m_NowPage = m_Grid.transform.childCount - 1;
        }
        if ( m_NowPage <= 0 )
        {
            m_NowPage = 0;
        }
    }

    void SetLight()
    {
        int nCount = 0;
        foreach ( Transform trans in m_LightGrid.transform )
        {
            if( nCount == m_NowPage ){
                // Only the indicator whose child index equals m_NowPage gets the ON sprite; all
                // the others get OFF.
                trans.GetComponent<UISprite>().spriteName = SurfDef.LIGHT_BTN_NAME[(int)SurfDef.LightStatus.ON];
            }
            else{
                trans.GetComponent<UISprite>().spriteName = SurfDef.LIGHT_BTN_NAME[(int)SurfDef.LightStatus.OFF];
            }
            nCount++;
        }
    }
    void Start()
    {
        SetPage(0);
        m_Center.onCenter = OnCenter;
    }

    void OnCenter(GameObject go)
    {
        int nCount = 0;
        
        foreach (Transform trans in m_Grid.transform)
        {
            // The page is taken from the centered child's index, so swipes update arrows and
            // lights the same way taps do. Both arrows are shown first. Then the right arrow is
            // hidden above childCount - 2 and the left at index 0; with 4 pages, index 3 hides the
            // right arrow. Either arrow may be unassigned, hence the null checks.
            if( trans.gameObject == go ){
                m_NowPage = nCount;
                if(m_LeftArrow != null) {
                    m_LeftArrow.gameObject.SetActive(true) ;
                }
				if(m_RightArrow != null) {
					m_RightArrow.gameObject.SetActive(true) ;
				}
                
                if ( m_NowPage > m_Grid.transform.childCount - 2 )
                {
					if(m_RightArrow != null) {
						m_RightArrow.gameObject.SetActive(false) ;
					}
                }
                if ( m_NowPage <= 0 )
                {
					if(m_LeftArrow != null) {
						m_LeftArrow.gameObject.SetActive(false) ;
					}
                }

                SetLight();
                return;
            }
            nCount++;
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SetPage(--m_NowPage);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SetPage(++m_NowPage);
        }
    }
}
