using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Tab holding a scrollable, centred list of draw pages with page indicator lights.
/// </summary>
public class GashaTab : TweenWindow
{
    public int m_Type;

    public UICenterOnChild m_Center;

    public UIWrapContent m_WrapContent;

    public UIScrollView m_ScrollView;

    public List<UISprite> m_LightList = new List<UISprite>();

    public List<GameObject> m_GashaListObj = new List<GameObject>();

    public RollMemory m_PickUpRollMemory;

    public Transform m_LightParent;

    public int m_NowGashaPage;

    public int m_MaxGashaCount;

    public List<GashaData> m_OpenGashaList = new List<GashaData>();

    public UIButton m_TabButton;
}
