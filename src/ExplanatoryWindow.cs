/*
 * Variant whose open and close both use the inner window tween, played forward to open and in
 * reverse to close. activeOff is attached to that tween only while closing, so its finish hides
 * this object and also its parent.
 */
using UnityEngine;

public class ExplanatoryWindow : EventWindow {

    private UILabel explanatoryLabel;
    private GameObject parent = null;

    protected override void Awake() {

        base.Awake();

        parent = gameObject.transform.parent.gameObject;

        explanatoryLabel = gameObject.transform.FindChild("Window/ExplanatoryLabel").GetComponent<UILabel>();

    }

    public void setInfo(string explanatory) {

        if (explanatoryLabel == null) {

            Awake();
        }


        explanatoryLabel.text = explanatory;
    }

    public override void openWindow() {

        // Removed on open so that the forward tween finishing does not hide the window straight
        // away.
        EventDelegate.Remove(scaleWindowTween.onFinished, new EventDelegate.Callback(activeOff));

        scaleWindowTween.PlayForward();

        isOpen = true;
    }

    public override void closeWindow() {

        EventDelegate.Add(scaleWindowTween.onFinished, new EventDelegate.Callback(activeOff));

        scaleWindowTween.PlayReverse();
    }

    public override void activeOff() {

        base.activeOff();

        if (parent == null) {
            return;
        }
        parent.SetActive(false);
    }

}
