/*
 * Popup that shows a grid of character icons loaded from resources and closes by playing its
 * window's scale tween in reverse. The owner adds icons by ID, calls iconReposition to lay them
 * out, and then polls checkTweenEnd. That flag stays false until tapEventTween has run and the
 * reverse tween has finished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラゲットアイコン表示演出.<para></para>
/// 新キャラを引いた時にキャラアイコンを12個づつ表示させ、<para></para>
/// アニメーションさせる演出.<para></para>
/// このオブジェクトを生成・管理するのは<see cref="CharaGetProduction"/>となる.<para></para>
/// コンポーネントに<see cref="UITweener"/>を持っていないため、動作終了の判定は<see cref="TweenScale"/>のコールバックから取っている.
/// </summary>
/// <seealso cref="CharaGetIcon"/>
/// <seealso cref="CharaGetProduction"/>
public class CharaGetPopUp : MonoBehaviour {

    private UIGrid grid;
    private TweenScale tweenScale;
    private bool isEndTween;
    private List<CharaGetIcon> iconList = new List<CharaGetIcon>();

    public static CharaGetPopUp createInstance(GameObject _parentObj) {
        CharaGetPopUp charaGetPopUp = Instantiate(Resources.Load<CharaGetPopUp>("Prefab/CharaGet/CharaGetPopUp")) as CharaGetPopUp;
        charaGetPopUp.transform.parent = _parentObj.transform;
        charaGetPopUp.transform.localScale = Vector3.one;
        charaGetPopUp.transform.localPosition = Vector3.zero;
        return charaGetPopUp;
    }

    private void Awake() {
        // Both lookups use child paths inside the prefab. If either path is missing, GetComponent
        // is called on null and Awake throws.
        grid = gameObject.transform.FindChild("Window/IconGrid").GetComponent<UIGrid>();
        tweenScale = gameObject.transform.FindChild("Window").GetComponent<TweenScale>();
    }

    public void addIcon(int _id) {
        //プレハブを読み込み
        CharaGetIcon instance = Instantiate(Resources.Load<CharaGetIcon>("Prefab/CharaGet/CharaGetIcon")) as CharaGetIcon;
        // Parenting under the grid makes the icon part of the grid's layout. Resetting the scale
        // keeps the reparented icon at its prefab size.
        instance.gameObject.transform.parent = grid.gameObject.transform;
        instance.gameObject.transform.localScale = Vector3.one;
        instance.setSpriteName(_id);
    }

    public void iconReposition() {
        grid.Reposition();
    }

    public void tapEventTween() {
        EventDelegate eventDelegate = new EventDelegate(tweenEventEnd);
        // The finish callback is registered before the reverse play starts, so the end of this run
        // is seen by tweenEventEnd.
        EventDelegate.Add(tweenScale.onFinished, eventDelegate);
        tweenScale.PlayReverse();
    }

    private void tweenEventEnd() {
        isEndTween = true;
    }

	public bool checkTweenEnd()
	{
		return isEndTween;
	}
}
