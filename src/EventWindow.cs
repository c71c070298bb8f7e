/*
 * Base popup window with an outer scale tween on the root and an inner one on the "Window" child.
 * openWindow resets the outer scale and plays the inner tween forward. closeWindow plays the outer
 * tween, and when it finishes activeOff hides the object and clears isOpen.
 */
using UnityEngine;

public class EventWindow : MonoBehaviour {

    private TweenScale scaleAllTween;
    protected TweenScale scaleWindowTween;

    public bool isOpen = false;

    protected BoxCollider collide;

    protected virtual void Awake() {

        // The guard lets Awake run more than once, because openWindow and
        // ExplanatoryWindow.setInfo also call it directly.
        if (scaleAllTween != null) {
            return;
        }

        scaleAllTween = gameObject.GetComponent<TweenScale>();
        scaleWindowTween = gameObject.transform.FindChild("Window").GetComponent<TweenScale>();

        collide = gameObject.transform.FindChild("Window/BG").GetComponent<BoxCollider>();

        EventDelegate.Add(scaleAllTween.onFinished, activeOff);
    }

    public virtual void openWindow() {

        if (scaleAllTween == null) {

            Awake();
        }

        scaleAllTween.transform.localScale = Vector3.one;

        scaleWindowTween.ResetToBeginning();

        gameObject.SetActive(true);
        scaleWindowTween.PlayForward();

        isOpen = true;
    }

    public virtual void closeWindow() {

        if (scaleAllTween == null) {

            return;
        }

        scaleAllTween.PlayForward();
    }

    public virtual void activeOff() {

        if (scaleAllTween == null) {

            return;
        }
        scaleAllTween.enabled = false;
        gameObject.SetActive(false);

        isOpen = false;
    }
}
