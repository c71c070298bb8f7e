/*
 * Runs a looping slideshow over the TweenWindow entries in m_Sprites: Create instantiates the
 * prefab under a parent, Start shows only the current entry, and Update adds frame time and calls
 * NextPic whenever more than SWITCH_TIME seconds have built up.
 */
using UnityEngine;

public class PictureWindow : MonoBehaviour
{
    public const float SWITCH_TIME = 4f;
    public TweenWindow[] m_Sprites;
    private int m_NowIndex = 0;
    private float m_TimeCnt = 0;

    public static PictureWindow Create(Transform Parent)
    {
        PictureWindow picture;

        GameObject obj = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/Tutorial/Dynamic/PictureWindow"));

        //親を登録
        obj.transform.parent = Parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        //コードを取得
        picture = obj.GetComponent<PictureWindow>();

        return picture;
    }
	// Use this for initialization
	void Start ()
    {
        for( int i = 0 ; i < m_Sprites.Length ; ++i )
        {
            if (i == m_NowIndex)
                continue;
            m_Sprites[i].Hide();
        }
        m_Sprites[m_NowIndex].Show();
	}
	
	// Update is called once per frame
	void Update ()
    {
        m_TimeCnt += Time.deltaTime;
        if ( m_TimeCnt > SWITCH_TIME)
        {
            NextPic();
        }
	}

    public void NextPic()
    {
        // Subtracting rather than zeroing keeps the overshoot; a manual call before 4 s leaves the
        // count negative and delays the next automatic switch.
        m_TimeCnt -= SWITCH_TIME;
        m_Sprites[m_NowIndex].Hide();
        ++m_NowIndex;
        // With three sprites, index 2 steps to 3 and wraps back to 0.
        if ( m_Sprites.Length <= m_NowIndex )
        {
            m_NowIndex = 0;
        }
        m_Sprites[m_NowIndex].Show();
    }
}
