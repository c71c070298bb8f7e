/*
 * After the base Start runs, hooks the Inquiry and CopyID buttons under Window to tapBtn on the
 * scene manager, cast to TitleMgr.
 */
using UnityEngine;

public class InquiryWindow : WindowTweenScale {

    protected override void Start()
    {
        base.Start();

        TitleMgr tm = AppMgr.getSceneBaseManager() as TitleMgr;

        UIButton btn = gameObject.transform.FindChild("Window/Inquiry").GetComponent<UIButton>();
        EventDelegate.Add(btn.onClick, tm.tapBtn);

        btn = gameObject.transform.FindChild("Window/CopyID").GetComponent<UIButton>();
        EventDelegate.Add(btn.onClick, tm.tapBtn);

    }

}
