/*
 * Wraps the UIProgressBar on the same GameObject. setValue looks the bar up on every call and does
 * nothing if it is absent, while the other two methods use the cached bar, so setValue must run
 * first.
 */
using UnityEngine;

public class BondsLvBar : MonoBehaviour {

    private UIProgressBar progressBar;

    public void setValue(float value)
    {
        progressBar = gameObject.GetComponent<UIProgressBar>();
        if (progressBar == null)
        {
            return;
        }
        progressBar.value = value;
    }

    /// <summary> 進捗バーの値を設定する </summary>
    public void updateProgressValue(float value) {
        progressBar.value = value;
    }

    /// <summary> 進捗バーの現在値を取得(0.0f ~ 1.0f) </summary>
    public float getProgressValue() {
        float tempMax = 0f;
        tempMax = progressBar.value;
        return tempMax;
    }
}
