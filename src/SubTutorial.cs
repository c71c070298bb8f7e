/*
 * Plays short voiced guide sequences for one category of lines on a new UI panel, returning an
 * ordered list of Scenario steps to the TutorialPlayer base through CreateScenarioList. Play
 * raises the shared m_bPlaying flag, builds the panel object at the requested depth, and stores
 * the category, scene manager and finish callback on the new component, which CreateScenarioList
 * later reads. Every branch opens with a step that hides the window, shows a loading spinner and
 * preloads the category's voices, and it moves on only when the load callback calls ToNext. Text
 * steps follow; the closing step hides the window, unloads the voices and clears m_bPlaying, and
 * the finish callback goes on the Start of the list's last step.
 */
using UnityEngine;
using System.Collections.Generic;
using Serif = TutorialDef.SERIF_CAT;

public class SubTutorial : TutorialPlayer
{
    /// <summary>
    /// Category chosen in Play; CreateScenarioList switches on it to pick a scripted sequence or
    /// the generic one, and to choose which voices to load.
    /// </summary>
    Serif m_Cat;

    /// <summary>
    /// Static flag set for the whole game; each category's closing step clears it, so other code
    /// can tell a guide is still on screen.
    /// </summary>
    public static bool m_bPlaying = false;

    /// <summary>
    /// Shows and hides the loading spinner during voice preloading; Play fills it from its
    /// argument, or from AppMgr.getSceneBaseManager when that argument is null.
    /// </summary>
    SceneMgr m_SceneMgr;

    /// <summary>
    /// Optional hook set by Play; it may be null, which the call in CreateScenarioList checks
    /// before invoking it.
    /// </summary>
    EventDelegate.Callback m_onFinished;

    /// <summary>
    /// Creates a new panel object under the UI camera's parent, or at the scene root when there is
    /// none; PanelDepth decides which UI draws over it.
    /// </summary>
    public static SubTutorial Play(Serif Cat, SceneMgr sceneMgr = null, int PanelDepth = 20, EventDelegate.Callback onFinished = null)
    {
        // Set before anything is built, so the flag reads true from the moment Play is called
        // until a closing step clears it.
        m_bPlaying = true;
        Transform parent = null;
        if (UICamera.mainCamera != null && UICamera.mainCamera.transform.parent != null)
        {
            parent = UICamera.mainCamera.transform.parent;
        }
        GameObject obj = new GameObject("_SubTutorialPlayer");
        // With a null parent the object stays at the scene root; zero local position and unit
        // scale keep it on the parent's origin at its size.
        obj.transform.parent = parent;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        UIPanel panel = obj.gameObject.AddComponent<UIPanel>();
        panel.depth = PanelDepth;
        Transform trans = obj.transform;
        // The panel is added first, so the tutorial component and everything it creates under this
        // transform draw at the panel's depth.
        SubTutorial tutoPlayer = trans.gameObject.AddComponent<SubTutorial>();
        tutoPlayer.m_Cat = Cat;
        tutoPlayer.m_SceneMgr = (sceneMgr != null) ? sceneMgr : AppMgr.getSceneBaseManager();
        tutoPlayer.m_onFinished = onFinished;
        return tutoPlayer;
    }

    /// <summary>
    /// Each case sits in its own block, so the Window variable captured by that branch's lambdas
    /// belongs to that branch alone.
    /// </summary>
    protected override List<Scenario> CreateScenarioList()
    {
        List<Scenario> scnList = new List<Scenario>();

        switch (m_Cat)
        {
            case Serif.TRAINING:

                {
                    Scenario scnshow;
                    TutorialSerifWindow Window;
                    scnshow = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_TRAINING);

                    //音声先読み
                    scnshow.Update.Clear();
                    // Update actions from CreateScenario_ShowSerifWindow were cleared above, so
                    // this step waits for the voice load callback, which is what calls ToNext; the
                    // window stays hidden until then.
                    scnshow.Start.Add(() =>
                    {
                        Window.Hide(false);
                        List<Serif> catlist = new List<Serif>();
                        catlist.Add(Serif.TRAINING);
                        m_SceneMgr.openCircleLoading(0.502f);
                        StartCoroutine(TutorialMgr.Instance.LoadTutorialVoice(catlist, () =>
                        {
                            Window.Show();
                            m_SceneMgr.hideCircleLoading();
                            // Advancing only here means the first text step starts after the
                            // TRAINING voices have finished loading and the spinner is gone.
                            ToNext();
                        }));
                    });

                    scnList.Add(scnshow);

                    Scenario scn1;
                    // Index 0 and, below, index 1 pick the first and second entries of the
                    // TRAINING lines from TutorialMgr.
                    scn1 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(Serif.TRAINING, 0));
                    scn1.Start.Add(() =>
                    {
                        // Frames the area at this fixed screen position for the first line; it is
                        // cleared when the second line starts.
                        TutorialFocusIcon.CreateFrame(transform, new Vector3(0f, -513.39f, 0f), 10, 592, 271);
                    });
                    scnList.Add(scn1);

                    Scenario scn2;
                    scn2 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(Serif.TRAINING, 1));
                    scn2.Start.Add(() =>
                    {
                        TutorialFocusIcon.AllClear();
                    });
                    // End runs when this second line is left, so the window hides and the voices
                    // unload before the empty step that follows.
                    scn2.End.Add(() =>
                    {
                        Window.Hide();
                        TutorialMgr.Instance.UnloadAllVoice();
                        m_bPlaying = false;
                    });
                    scnList.Add(scn2);

                    // An empty final step gives the closing step's End something to move on to,
                    // and it receives the m_onFinished hook below.
                    var none = new Scenario();
                    scnList.Add(none);
                }

                break;
            case Serif.HOME:

                {
                    Scenario scnshow;
                    TutorialSerifWindow Window;
                    // HOME uses a single line, with the window placed at WINDOW_POS_DONW_FOTTER_UP
                    // rather than at the bottom.
                    scnshow = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DONW_FOTTER_UP);

                    //音声先読み
                    scnshow.Update.Clear();
                    scnshow.Start.Add(() =>
                    {
                        Window.Hide(false);
                        List<Serif> catlist = new List<Serif>();
                        catlist.Add(Serif.HOME);
                        m_SceneMgr.openCircleLoading(0.502f);
                        StartCoroutine(TutorialMgr.Instance.LoadTutorialVoice(catlist, () =>
                        {
                            Window.Show();
                            m_SceneMgr.hideCircleLoading();
                            ToNext();
                        }));
                    });

                    scnList.Add(scnshow);

                    Scenario scn1;
                    scn1 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(Serif.HOME, 0));
                    scn1.Start.Add(() =>
                    {
                    });
                    // Cleanup sits on the End of the only text step, so leaving that line ends the
                    // guide; AllClear also removes any focus frames still on screen.
                    scn1.End.Add(() =>
                    {
                        Window.Hide();
                        TutorialFocusIcon.AllClear();
                        TutorialMgr.Instance.UnloadAllVoice();
                        m_bPlaying = false;
                    });

                    scnList.Add(scn1);

                    var none = new Scenario();
                    scnList.Add(none);
                }
                break;
            case Serif.AP_LOSS:

                {
                    TutorialSerifWindow Window;
                    var scn1 = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN);
                    scn1.Update.Clear();
                    scn1.Start.Add(() =>
                    {
                        Window.Hide(false);
                        List<Serif> catlist = new List<Serif>();
                        catlist.Add(Serif.AP_LOSS);
                        m_SceneMgr.openCircleLoading(0.502f);
                        StartCoroutine(TutorialMgr.Instance.LoadTutorialVoice(catlist, () =>
                        {
                            Window.Show();
                            m_SceneMgr.hideCircleLoading();
                            ToNext();
                        }));
                    });
                    scnList.Add(scn1);

                    // The first AP_LOSS line shows with no highlight; frames appear only with the
                    // second line.
                    var scn2 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(Serif.AP_LOSS, 0));
                    scn2.Start.Add(() =>
                    {
                    });
                    scnList.Add(scn2);

                    var scn3 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(Serif.AP_LOSS, 1));
                    scn3.Start.Add(() =>
                    {
                        Window.Show();
                        // Four frames are created at positions kept in TutorialDef.ApLoss: the
                        // first 62 by 60, the other three 165 by 145, all under this object's
                        // transform.
                        var s0 = TutorialFocusIcon.CreateFrame(transform, TutorialDef.ApLoss.FOCUS_ICON_POS, 10, 62, 60);
                        var s1 = TutorialFocusIcon.CreateFrame(transform, TutorialDef.ApLoss.FOCUS_ICON_POS2, 10, 165, 145);
                        var s2 = TutorialFocusIcon.CreateFrame(transform, TutorialDef.ApLoss.FOCUS_ICON_POS3, 10, 165, 145);
                        var s3 = TutorialFocusIcon.CreateFrame(transform, TutorialDef.ApLoss.FOCUS_ICON_POS4, 10, 165, 145);
                    });
                    scn3.End.Add(() =>
                    {
                        Window.Hide();
                        TutorialFocusIcon.AllClear();
                        TutorialMgr.Instance.UnloadAllVoice();
                        m_bPlaying = false;
                    });
                    scnList.Add(scn3);

                    var none = new Scenario();
                    scnList.Add(none);
                }

                break;
            case Serif.LEAGUETICKET_LOSS:
                {
                    TutorialSerifWindow Window;
                    var scn1 = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN);
                    scn1.Update.Clear();
                    scn1.Start.Add(() =>
                    {
                        Window.Hide(false);
                        List<Serif> catlist = new List<Serif>();
                        catlist.Add(Serif.LEAGUETICKET_LOSS);
                        m_SceneMgr.openCircleLoading(0.502f);
                        StartCoroutine(TutorialMgr.Instance.LoadTutorialVoice(catlist, () =>
                        {
                            Window.Show();
                            m_SceneMgr.hideCircleLoading();
                            ToNext();
                        }));
                    });
                    scnList.Add(scn1);

                    var scn2 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(Serif.LEAGUETICKET_LOSS, 0));
                    scn2.Start.Add(() =>
                    {
                    });
                    scnList.Add(scn2);

                    var scn3 = CreateScenario_ChangeText(ref Window, TutorialMgr.Instance.GetSerifData(Serif.LEAGUETICKET_LOSS, 1));
                    scn3.Start.Add(() =>
                    {
                        // The two frames for the second ticket line use fixed coordinates, 60 by
                        // 60 and 145 by 140, and are removed by AllClear when this step ends.
                        var s0 = TutorialFocusIcon.CreateFrame(transform, new Vector3(128f, 630f, 0f), 10, 60, 60);
                        var s1 = TutorialFocusIcon.CreateFrame(transform, new Vector3(210f, 163f, 0f), 10, 145, 140);
                    });
                    scn3.End.Add(() =>
                    {
                        Window.Hide();
                        TutorialFocusIcon.AllClear();
                        TutorialMgr.Instance.UnloadAllVoice();
                        m_bPlaying = false;
                    });
                    scnList.Add(scn3);

                    var none = new Scenario();
                    scnList.Add(none);
                }
                break;

            // Categories without a hand-made script fall back to one line per entry in the serif
            // list.
            default:
                // The generic list replaces the empty one created above and already ends with its
                // own cleanup step.
                scnList = CreateSimpleScenarioList(m_Cat);
                break;

        }

        // The finish callback is attached to the Start of the last step, which in every branch is
        // an empty step added after the closing cleanup.
        scnList[scnList.Count - 1].Start.Add(() =>
        {
            if (m_onFinished != null) m_onFinished();
        });

        return scnList;
    }

    /// <summary>
    /// Builds a show-and-preload step, one text step per entry in the category's line list, and a
    /// final cleanup step whose Start does the closing work.
    /// </summary>
    protected List<Scenario> CreateSimpleScenarioList(Serif cat)
    {
        TutorialSerifWindow Window;

        List<Scenario> scnList = new List<Scenario>();
        var scnshow = CreateScenario_ShowSerifWindow(out Window, TutorialDef.WINDOW_POS_DOWN);

        //音声先読み
        scnshow.Update.Clear();
        scnshow.Start.Add(() =>
        {
            Window.Hide(false);
            List<Serif> catlist = new List<Serif>();
            // The category is captured by the lambda, so the load covers only the voices of the
            // lines this list shows.
            catlist.Add(cat);
            m_SceneMgr.openCircleLoading(0.502f);
            StartCoroutine(TutorialMgr.Instance.LoadTutorialVoice(catlist, () =>
            {
                Window.Show();
                m_SceneMgr.hideCircleLoading();
                ToNext();
            }));
        });

        scnList.Add(scnshow);

        // After the loop, serifies is a fresh empty Scenario; it becomes the final step that hides
        // the window and unloads the voices.
        Scenario serifies = new Scenario();
        if (TutorialMgr.Instance.GetSerifList(cat) != null)
        {
            // The count is read again on each pass; with three lines the list becomes show, three
            // text steps, cleanup, five steps in all.
            for (int n = 0; n < TutorialMgr.Instance.GetSerifList(cat).Count; n++)
            {
                TutorialMgr.SerifData serif = TutorialMgr.Instance.GetSerifData(cat, n);
                serifies = CreateScenario_ChangeText(ref Window, serif);
                scnList.Add(serifies);
                // Resetting after each Add keeps the added text step from being reused, so the
                // loop always ends holding a new, empty Scenario.
                serifies = new Scenario();
            }
        }
        else
        {
            // When the category has no lines, a placeholder line is shown so the sequence still
            // has a text step.
            serifies = CreateScenario_ChangeText(ref Window, new TutorialMgr.SerifData("・・・・。", ""));
            scnList.Add(serifies);
            serifies = new Scenario();
        }

        // Cleanup runs on Start as soon as the sequence reaches this step; CreateScenarioList then
        // adds the finish hook to this same Start list, so the hook runs after the window is
        // hidden and the voices are unloaded.
        serifies.Start.Add(() =>
        {
            Window.Hide();
            m_bPlaying = false;
            TutorialMgr.Instance.UnloadAllVoice();
        });
        scnList.Add(serifies);
        return scnList;
    }
}
