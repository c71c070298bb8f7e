/*
 * Lets the player pick a school from a set of buttons and sends the choice to the server. Create
 * instantiates the prefab under a parent and hands it the SceneMgr. Each button tap calls
 * tapSchoolButton, which plays the confirm voice, records the school on TutorialMgr from the
 * tapped button's name and highlights that school's icon. tapSelectOk then submits the stored
 * choice, and its callback hides the loading indicator, runs m_OnSelectFinished and closes the
 * window.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ローカル認証時の学校選択ボタン
/// </summary>
public class SchoolButtons : TweenWindow
{
    private SceneMgr m_SceneMgr;

    /// <summary>
    /// Handlers run after the server has accepted the chosen school, just before this window hides.
    /// </summary>
    public List<EventDelegate> m_OnSelectFinished;

    public UILabel m_ConfirmText;

    public AudioClip m_ConfirmVoice;

    public TweenWindow m_ConfirmWindow;

    /// <summary>
    /// Highlight sprites, ordered so that index (school type value minus one) belongs to that
    /// school's button.
    /// </summary>
    public List<UISprite> m_BtnIcon;

    public static SchoolButtons Create(Transform Parent, SceneMgr Mgr)
    {
        GameObject go = GameObject.Instantiate(Resources.Load("Prefab/Tutorial/Dynamic/SchoolButtons")) as GameObject;
        go.transform.parent = Parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;

        SchoolButtons scr = go.GetComponent<SchoolButtons>();
        // m_SceneMgr is private and set only here, so an instance must come through Create before
        // any tap handler runs.
        scr.m_SceneMgr = Mgr;

        return scr;
    }

    public void tapSchoolButton()
    {
        // Every icon is hidden first so only the newly chosen school stays highlighted.
        foreach (UISprite icon in m_BtnIcon) icon.gameObject.SetActive(false);

        //選択時のボイス再生
        m_SceneMgr.objSound.PlaySE(m_ConfirmVoice, true, 1f);

        // UIButton.current is the NGUI button firing this event, so the school comes from the
        // button object's name; a name matching no case leaves the previous selection unchanged.
        switch (UIButton.current.name)
        {
            case "SchoolBtnKarasuno":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.KARASUNO;
                break;
            case "SchoolBtnNekoma":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.NEKOMA;
                break;
            case "SchoolBtnAoba":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.AOBA;
                break;
            case "SchoolBtnDate":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.DATE;
                break;
            case "SchoolBtnShiratori":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.SHIRATORI;
                break;
            case "SchoolBtnFukurou":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.FUKUROU;
                break;
            case "SchoolBtnTokonami":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.TOKONAMI;
                break;
            case "SchoolBtnWakunan":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.WAKUNAN;
                break;
            case "SchoolBtnOhgiminami":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.OHGIMINAMI;
                break;
            case "SchoolBtnKakugawa":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.KAKUGAWA;
                break;
            case "SchoolBtnJozenji":
                TutorialMgr.Instance.m_SelectSchoolType = TutorialDef.SCHOOL_TYPE.JOZENJI;
                break;
        }

        // ボタンの色を変更
        if (m_BtnIcon.Count > ((int)TutorialMgr.Instance.m_SelectSchoolType-1))
        {
            m_BtnIcon[((int)TutorialMgr.Instance.m_SelectSchoolType-1)].gameObject.SetActive(true);
        }
    }

    public void tapSelectOk()
    {
        //サーバーへ所属校情報を送信
        m_SceneMgr.openCircleLoading();
        TutorialMgr.Instance.SetSchoolType(TutorialMgr.Instance.m_SelectSchoolType, () =>
        {
            m_SceneMgr.hideCircleLoading();
            EventDelegate.Execute(m_OnSelectFinished);
            Hide();
        });

        // Disabling the tapped button's collider blocks repeated submits while the request is
        // pending; the confirm window closes at once rather than waiting for the callback.
        BoxCollider box = UIButton.current.GetComponent<BoxCollider>();
        if (box) box.enabled = false;

        m_ConfirmWindow.Hide();
    }

	void Start () {
	
	}
	
	void Update () {
	
	}
}
