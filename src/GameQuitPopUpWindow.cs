/*
 * Quit-confirmation popup. createInstance parents it and leaves it inactive, and openWindow shows
 * it and plays the scale tween forward. closeWindow plays the tween back and hides the object when
 * the tween finishes, and quit exits the application.
 */
using UnityEngine;

public class GameQuitPopUpWindow : MonoBehaviour {

    public TweenScale tweenScale;

    public static GameQuitPopUpWindow createInstance(Transform parentTrans)
    {
        GameQuitPopUpWindow window = Instantiate(Resources.Load<GameQuitPopUpWindow>("Prefab/Title/Dynamic/GameQuitPopUpWindow")) as GameQuitPopUpWindow;
        window.transform.parent = parentTrans;
        window.transform.localPosition = Vector3.zero;
        window.transform.localScale = Vector3.one;
        window.gameObject.SetActive(false);
        return window;
    }

    public void openWindow()
    {
        gameObject.SetActive(true);
        // Drops the hide callback left by an earlier close; otherwise the end of this forward
        // tween would deactivate the window just opened.
        EventDelegate.Remove(tweenScale.onFinished, activeOff);
        tweenScale.PlayForward();
    }

    public void closeWindow()
    {
        EventDelegate.Add(tweenScale.onFinished, activeOff);
        tweenScale.PlayReverse();
    }

    public void quit()
    {
        Application.Quit();
    }

    void activeOff()
    {
        gameObject.SetActive(false);
    }
}
