/*
 * Shows a tutorial speech bubble: Create picks one of two prefabs by TYPE, places it under a
 * parent, plays the black filter in or out, stretches the filter past the UI camera's parent and
 * bases panel depths above the parent's panel. ChangeText fades the label out and then swaps in
 * the new text and voice, while OnClick moves State from TextAnimate to Stay to Next, which
 * scenario steps poll to advance. Show and Hide play every tween in Tweens forward or in reverse.
 */
using UnityEngine;

public class TutorialSerifWindow : MonoBehaviour
{
    /// <summary>
    /// The filter is anchored this many units beyond each edge of the anchor object.
    /// </summary>
    private const int BLACK_MARGIN = 100;//黒フィルターを100づつ大きくする

    /// <summary>
    /// チュートリアルシナリオ中の状態
    /// </summary>
    public enum STATE
    {
        TextAnimate,        // テキスト演出中
        Stay,               // 停止中で
        Next,               // チュートリアルを
    }
    /// <summary>
    /// Set only by ChangeText, its fade callback and OnClick.
    /// </summary>
    public STATE State {get;private set;}

    /// <summary>
    /// 吹き出しの種類
    /// </summary>
    public enum TYPE
    {
        CHARA,
        NO_CHARA,
    }

    public float fFadeTextSpeed = 0.2f;
    public UILabel NameLabel;
    public UILabel SerifLabel;
    public UITexture CharaTexture;
    public UISprite Filter;
    public UITweener FilterTween;
    public BoxCollider FilterCol;
    public UITweener[] Tweens;
    public UIPanel[] Panels;

    /// <summary>
    /// PanelのDepthの開始位置
    /// </summary>
    private int nStartPriority = 0;

    //テキストのフエードアクション
    private TweenAlpha TextTween;

    private string Text;

    //*********************************************************************
    //Intance
    //*********************************************************************
    public static TutorialSerifWindow Create(Transform Parent , Vector3 Pos , string Text , string VoiceFileName = "" , TYPE Type = TYPE.CHARA , bool bBlack = true)
    {
        GameObject obj = null;
        switch (Type)
        {
            case TYPE.CHARA:
            // Unknown types fall back to the character prefab.
            default:
                obj = Instantiate(Resources.Load("Prefab/Tutorial/TutorialSerif")) as GameObject;
                break;
            case TYPE.NO_CHARA:
                obj = Instantiate(Resources.Load("Prefab/Tutorial/TutorialSerif2")) as GameObject;
                break;
        }
        
        //親を登録
        obj.transform.parent = Parent;
        obj.transform.localPosition = Pos;
        obj.transform.localScale = Vector3.one;
        //コードを取得
        TutorialSerifWindow window = obj.GetComponent<TutorialSerifWindow>();

        if( bBlack )
        {
            window.FilterShow();
        }
        else
        {
            window.FilterHide();
        }

        //黒フィルター大きくする
        Transform anchor = null;
        // Without a main UI camera that has a parent, the filter keeps the prefab's anchors.
        if(UICamera.mainCamera && UICamera.mainCamera.transform.parent) {
            anchor = UICamera.mainCamera.transform.parent;
        }
        if( anchor ) {
            window.Filter.SetAnchor(anchor.gameObject, -BLACK_MARGIN, -BLACK_MARGIN, BLACK_MARGIN, BLACK_MARGIN );
        }

        if( Parent )
        {
            UIPanel panel = Parent.gameObject.GetComponent<UIPanel>();
            if( panel )
            {
                // Without a UIPanel on the parent the base depth stays 0.
                window.nStartPriority = panel.depth + 1;
            }
        }

        return window;
    }
    private static SoundManager m_SoundMgr;
    private static SoundManager soundMgr
    {
        get
        {
            // The manager is cached in a static shared by all windows; if no scene manager is
            // found the getter logs and returns null, and tries again on the next access.
            if( m_SoundMgr == null )
            {
                var m = AppMgr.getSceneBaseManager();
                if (m)
                {
                    m_SoundMgr = m.objSound;
                }
                else
                {
                    AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "TutorialSerifWindow:SceneMgr Not Found");
                }
            }
            return m_SoundMgr;
        }
    }
    //セリフの変更
    public void ChangeText( string Text , AudioClip Voice = null)
    {
        State = STATE.TextAnimate;
        if (TextTween != null)
        {
            // A running fade is dropped so a new call restarts the fade.
            Destroy(TextTween);
            TextTween = null;
        }
        //テキストのフエードアクション
        TextTween = SerifLabel.gameObject.AddComponent<TweenAlpha>();
        TextTween.to = 0.0f;
        TextTween.from = 1.0f;
        TextTween.duration = fFadeTextSpeed;

        EventDelegate.Add(TextTween.onFinished,
            () =>
            {
                State = STATE.Stay;
                // The text is swapped only after the fade-out, and alpha is set straight back to
                // 1, so the new text appears at once.
                SerifLabel.text = Text;
                SerifLabel.alpha = 1.0f;
                if (Voice != null)
                {
                    soundMgr.PlaySE(Voice, true);
                }

                Destroy(TextTween);
                TextTween = null;
            }
        );
    }
    //非表示する
    public void Hide( bool setActive = true )
    {
        // Voices stop even when setActive is false.
        soundMgr.StopVOAll();
        if (setActive && Filter != null)
        {
            Filter.gameObject.SetActive(false);
        }
        float fLongAnim = 0;
        foreach( var tween in Tweens )
        {
            tween.PlayReverse();
            // Only tweens at least as long as every earlier one get the callback, so the longest
            // always does; Set replaces earlier onFinished callbacks.
            if ( fLongAnim <= tween.duration )
            {
                fLongAnim = tween.duration;
                EventDelegate.Set(tween.onFinished, () =>
                    {
                        if(setActive)
                            this.gameObject.SetActive(false);
                    }
                );
            }
        }
    }
    //表示する
    public void Show()
    {
        if (Filter != null)
        {
            Filter.gameObject.SetActive(true);
        }
        this.gameObject.SetActive(true);
        //再生位置を頭にもどしておく
        if( TextTween != null )
        {
            TextTween.tweenFactor = 1f;
        }
        float fLongAnim = 0;
        foreach (var tween in Tweens)
        {
            tween.PlayForward();

            AppMgr.DebugLog(SurfDef.DebugLogType.INFO, tween.name + ":TweenPlayForward, Factor:" + tween.tweenFactor);
            
            if ( fLongAnim <= tween.duration )
            {
                fLongAnim = tween.duration;
                // Set replaces the deactivate callback an earlier Hide left on the same tween, so
                // a finished Show no longer hides the window.
                EventDelegate.Set(tween.onFinished, () =>
                    {
                        AppMgr.DebugLog(SurfDef.DebugLogType.INFO, tween.name + ":TweenOnFinished");
                    }
                );
            }
        }
    }

    public void FilterShow()
    {
        // Does nothing when no filter tween is assigned.
        if( FilterTween )
        {
            FilterTween.PlayForward();
        }
    }
    public void FilterHide()
    {
        if( FilterTween )
        {
            FilterTween.PlayReverse();
        }
    }
	// Use this for initialization
	void Start ()
	{
        for( int i = 0 ; i < Panels.Length ; ++i )
        {
            // Runs after Create has set nStartPriority, stacking panels in array order.
            Panels[i].depth = nStartPriority + i;
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

    //*********************************************************************
    //Button
    //-------------------------------------------------------------------
    public void OnClick()
    {
        // A tap during the fade sets Stay, but the fade's callback sets Stay again when it ends,
        // overriding any Next given before then.
        switch ( State )
        {
            case STATE.TextAnimate:
                State = STATE.Stay;
                break;
            case STATE.Stay:
                State = STATE.Next;
                break;
            case STATE.Next:
                break;
            default:
                break;
        }
    }
}
