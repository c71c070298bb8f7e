/*
 * Rule-confirmation popup with OK, Cancel and Rule buttons; callers attach click handlers through
 * setBtnEvent. openWindow activates it, enables the buttons and plays the scale tween forward.
 * closeWindow disables the buttons, plays the tween back and deactivates the object once it
 * finishes. Unlike the quit popup, createInstance leaves the new window active.
 */
using UnityEngine;

public class RuleConfPopUp : MonoBehaviour {

    public enum BtnType
    {
        OK,
        CANCEL,
        RULE,
    }

    public TweenScale windowTween;
    public UIButton okBtn;
    public UIButton cancelBtn;
    public UIButton ruleBtn;

    public static RuleConfPopUp createInstance(Transform parentTrans)
    {
        RuleConfPopUp window = Instantiate(Resources.Load<RuleConfPopUp>("Prefab/Title/Dynamic/RuleConfPopUp")) as RuleConfPopUp;
        window.transform.parent = parentTrans;
        window.transform.localPosition = Vector3.zero;
        window.transform.localScale = Vector3.one;
        return window;
    }

    /// <summary>
    /// Appends ev to the chosen button's onClick list; a value outside the three cases matches no
    /// branch and adds nothing.
    /// </summary>
    public void setBtnEvent(BtnType btnType, EventDelegate ev)
    {
        switch (btnType)
        {
        case BtnType.OK:
            {
                EventDelegate.Add(okBtn.onClick, ev);
                break;
            }
        case BtnType.CANCEL:
            {
                EventDelegate.Add(cancelBtn.onClick, ev);
                break;
            }
        case BtnType.RULE:
            {
                EventDelegate.Add(ruleBtn.onClick, ev);
                break;
            }
        }
    }


    public void openWindow()
    {
        gameObject.SetActive(true);
        // Removes the hide callback a previous close registered, so the end of this forward tween
        // does not deactivate the window.
        EventDelegate.Remove(windowTween.onFinished, activeOff);
        okBtn.isEnabled = true;
        cancelBtn.isEnabled = true;
        ruleBtn.isEnabled = true;

        windowTween.PlayForward();
    }

    public void closeWindow()
    {
        // Buttons are disabled during the close tween to block repeat taps; openWindow enables
        // them again.
        okBtn.isEnabled = false;
        cancelBtn.isEnabled = false;
        ruleBtn.isEnabled = false;

        windowTween.PlayReverse();
        EventDelegate.Add(windowTween.onFinished, activeOff);
    }

    public void activeOff()
    {
        gameObject.SetActive(false);
    }
}
