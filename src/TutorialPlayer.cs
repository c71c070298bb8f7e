/*
 * Plays a tutorial as an ordered list of steps, each a Scenario holding Start, Update and End
 * delegate lists, which a subclass supplies through CreateScenarioList. ToNext, ToPrev and SetNo
 * only record the requested step in NextNo and fire onStart; the switch happens on the next
 * Update, which runs the current step's End, then the new step's Start, and each frame that step's
 * Update. Running past the last step destroys the object two seconds later. The protected
 * factories build common steps whose Update or click handlers call ToNext to advance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// チュートリアル再生メイン
/// </summary>
public abstract class TutorialPlayer : MonoBehaviour
{
    /// <summary>
    /// Callbacks fired on every step request, including the first one from Start.
    /// </summary>
    protected List<EventDelegate> onStart = new List<EventDelegate>();

    /// <summary>
    /// Seconds between the throttled Update log lines.
    /// </summary>
    private const float LOG_TIME = 3.2f;
    private float m_TimeCnt = 0;

    /// <summary>
    /// チュートリアルシナリオリスト
    /// </summary>
    private List<Scenario> ScenarioList = new List<Scenario>();

    /// <summary>
    /// チュートリアル再生番号
    /// </summary>
    private int CurrentNo = 0;
    /// <summary>
    /// 次のチュートリアル番号
    /// </summary>
    private int NextNo = -1;
    /// <summary>
    /// チュートリアルシナリオ
    /// </summary>
    private Scenario CurrentScenario = null;

    /// <summary>
    /// チュートリアルシナリオ内で発生するイベント型
    /// </summary>
    public delegate void Event();

    /// <summary>
    /// チュートリアルシナリオ型
    /// 内容にチュートリアルシナリオ内で発生するイベント型の配列が入る
    /// </summary>
    protected class Scenario
    {
        /// <summary>
        /// 再生開始時に発生するイベント配列
        /// </summary>
        public List<Event> Start;
        /// <summary>
        /// 再生中，そうでないイベント配列
        /// </summary>
        public List<Event> Update;
        /// <summary>
        /// 再生終了時に発生するイベント配列
        /// </summary>
        public List<Event> End;
        /// <summary>
        /// Each list starts with one no-op delegate, so a step built with nothing added still runs.
        /// </summary>
        public Scenario()
        {
            Start = new List<Event>();
            Start.Add(() => { });
            Update = new List<Event>();
            Update.Add(() => { });
            End = new List<Event>();
            End.Add(() => { });
        }
        /// <summary>
        /// Appends b's delegates to a and returns a itself, so a + b runs a's events before b's and
        /// changes a in place for every holder of it.
        /// </summary>
        public static Scenario operator + (Scenario a, Scenario b)
        {
            a.Start.AddRange(b.Start);
            a.Update.AddRange(b.Update);
            a.End.AddRange(b.End);
            return a;
        }
    }
    /// <summary>
    /// チュートリアルシナリオ追加関数
    /// </summary>
    /// <returns>チュートリアルリスト</returns>
    protected abstract List<Scenario> CreateScenarioList();

    /// <summary>
    /// 再生開始
    /// </summary>
    public void Start()
    {
        ScenarioList = CreateScenarioList();
        // This only queues step 0; its Start events run on the first Update.
        SetNo(0);
    }
    /// <summary>
    /// 再生更新
    /// </summary>
    public virtual void Update()
    {
        m_TimeCnt += Time.deltaTime;

        // At most one step change is handled per frame; a ToNext called from a Start event is
        // picked up on the next frame.
        if (NextNo >= 0)
        {
            if (CurrentScenario != null)
            {
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "TUTO[" + CurrentNo + "]End");
                // 現在のシーンを終了
                EventExecute(CurrentScenario.End);
                CurrentScenario = null;
            }
            if (ScenarioList.Count > NextNo)
            {
                // 次のシーンがあるので
                // 次のシーンの番号に更新
                CurrentNo = NextNo;
                NextNo = -1;
                // シーンを取得して，更新
                CurrentScenario = ScenarioList[CurrentNo];
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "TUTO[" + CurrentNo + "]Start");
                EventExecute(CurrentScenario.Start);
            }
            else
            {
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "TUTO ************** END ***************");
                // 次のシーンがないので終わり
                Destroy(gameObject,2f);
                CurrentScenario = null;
            }
        }
        if (CurrentScenario != null)
        {
            // Logs the current step at most once every LOG_TIME seconds.
            if(m_TimeCnt > LOG_TIME)
            {
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "TUTO[" + CurrentNo + "]Update");
                m_TimeCnt = 0;
            }
            // The Update events of a step that just started also run in this same frame.
            EventExecute(CurrentScenario.Update);
        }
    }
    /// <summary>
    /// Runs the delegates in list order, logging instead of failing on null entries.
    /// </summary>
    public void EventExecute(List<Event> list)
    {
        foreach (var Ev in list)
        {
            if (Ev != null)
            {
                Ev();
            }
            else
            {
                AppMgr.DebugLog(SurfDef.DebugLogType.INFO, "************* event is null, list count:" + list.Count);
            }
        }
    }
    public static List<string> GetVoiceFileNames(TutorialDef.SERIF_CAT Cat)
    {
        var list = new List<string>();
        // A missing serif list counts as zero voices, giving an empty result.
        var VoiceCnt = TutorialMgr.Instance.GetSerifList(Cat) == null ? 0 : TutorialMgr.Instance.GetSerifList(Cat).Count;
        for ( int i = 0 ; i < VoiceCnt ; ++i )
        {
            list.Add(TutorialMgr.Instance.GetVoiceFileName(Cat,i));
        }
        return list;
    }
    protected Scenario CreateScenario_ShowSerifWindow(out TutorialSerifWindow window, Vector3 Pos, TutorialMgr.SerifData serifData = default(TutorialMgr.SerifData), TutorialSerifWindow.TYPE Type = TutorialSerifWindow.TYPE.CHARA, bool bBack = true)
    {
        // The window is created while the step list is built, not when the step starts, and stays
        // inactive until its Start event.
        var SerifWindow = TutorialSerifWindow.Create(transform,Pos,serifData.serif,serifData.voice,Type,bBack);
        SerifWindow.gameObject.SetActive(false);
        var scenario = new Scenario();

        scenario.Start.Add(
            () =>
            {
                SerifWindow.gameObject.SetActive(true);
                AudioClip audioClip = null;
                if (serifData.voice != null)
                {
                    // A voice key not found in m_VoiceList leaves the clip null, so the text is
                    // shown without sound.
                    TutorialMgr.Instance.m_VoiceList.TryGetValue(serifData.voice , out audioClip);
                }
                SerifWindow.ChangeText(serifData.serif, audioClip);
            }
        );
        scenario.Update.Add(
            () =>
            {
                // The window reaches Next after the player taps through its text, which advances
                // the tutorial.
                if (SerifWindow.State == TutorialSerifWindow.STATE.Next)
                {
                    ToNext();
                }
            }
        );

        // Handing the window out lets later ChangeText steps reuse the same bubble.
        window = SerifWindow;
        return scenario;
    }
    protected Scenario CreateScenario_ChangeText(ref TutorialSerifWindow window, TutorialMgr.SerifData serifData)
    {
        // The reference is copied when the step is built, so reassigning the caller's variable
        // later does not affect this step.
        var SerifWindow = window;
        var scenario = new Scenario();

        scenario.Start.Add(
            () =>
            {
                AudioClip audioClip = null;
                if (serifData.voice != null)
                {
                    TutorialMgr.Instance.m_VoiceList.TryGetValue(serifData.voice , out audioClip);
                }
                SerifWindow.ChangeText(serifData.serif, audioClip);
            }
        );
        scenario.Update.Add(
            () =>
            {
                if (SerifWindow.State == TutorialSerifWindow.STATE.Next)
                {
                    ToNext();
                }
            }
        );

        return scenario;
    }
    protected Scenario CreateScenario_Timewait(float fWait)
    {
        var scenario = new Scenario();
        // Each step gets its own captured start time.
        float TimeCnt = 0f;

        scenario.Start.Add(
            () =>
            {
                TimeCnt = Time.time;
            }
        );
        scenario.Update.Add(
            () =>
            {
                // With fWait 1.5 and a start at 10.0 s, the first frame at 11.5 s or later calls
                // ToNext.
                if (fWait <= (Time.time - TimeCnt))
                {
                    ToNext();
                }
            }
        );

        return scenario;
    }
    protected Scenario CreateScenario_Picture(PictureScroll.TYPE Type)
    {
        var scenario = new Scenario();
        PictureScroll window = null;

        scenario.Start.Add(
            () =>
            {
                // Unlike the serif window, the picture scroll is created when the step starts;
                // clicking its last picture advances.
                window = PictureScroll.Create(this.transform, Type);
                EventDelegate.Add(window.m_LastPictureEvent.onClick, () =>
                    {
                        ToNext();
                    });

            }
        );
        scenario.Update.Add(
            () =>
            {
            }
        );
        scenario.End.Add(
            () =>
            {
                // Relies on the step's Start having run, since window is only assigned there.
                window.Hide();
            }
        );

        return scenario;
    }

    /// <summary>
    /// No.Nに進む
    /// </summary>
    /// <param name="No">0番から始める</param>
    private void SetNo(int No)
    {
        NextNo = No;
        EventDelegate.Execute(onStart);
    }
    /// <summary>
    /// 次の再生番号を設定する
    /// </summary>
    protected void ToNext(int Num = 1)
    {
        // Steps are counted from the step that is current now, not from a pending NextNo.
        SetNo(CurrentNo + Num);
    }
    protected void ToPrev(int Num = 1)
    {
        // A result below zero is read by Update as no pending step.
        SetNo(CurrentNo - Num);
    }
    protected void ButtonGray( UIButton button )
    {
        // A null button is ignored; otherwise it is disabled and every child label takes its
        // disabled colour.
        if( button )
        {
            button.isEnabled = false;
            UILabel[] labelList = button.GetComponentsInChildren<UILabel>();
            foreach( UILabel label in labelList ) {
                label.color = button.disabledColor;
            }
        }
    }
    /// <summary>
    /// レア度最大のアイコン取得
    /// </summary>
    protected MemoryIcon FindMaxRarityIcon(Transform GridTra, bool bKillCol = true)
    {
        var MaxIcon = new MemoryIcon();
        foreach (Transform IconTra in GridTra)
        {
            MemoryIcon Icon = IconTra.GetComponent<MemoryIcon>();
            // An icon replaces the pick only when its rarity is strictly higher.
            if (MaxIcon == null || MaxIcon.memoryData.rarity < Icon.memoryData.rarity)
            {
                MaxIcon = Icon;
            }
            // With bKillCol every child's collider is turned off, leaving the grid untappable.
            if (bKillCol)
            {
                IconTra.GetComponent<BoxCollider>().enabled = false;
            }
        }
        return MaxIcon;
    }

    protected MemoryIcon FindIconAloneMemory( Transform GridTra,bool bKillCol = true )
    {
        MemoryIcon InviteCharaIcon = null;
        foreach ( Transform IconTra in GridTra )
        {
            bool IsAlone = true;

            // With bKillCol, colliders are turned off first so that only the chosen icon ends up
            // tappable.
            if( bKillCol ) {
                IconTra.GetComponent<BoxCollider>().enabled = false;
            }
                
            MemoryIcon Icon = IconTra.GetComponent<MemoryIcon>();
            if( Icon == null ) {
                // Children without a MemoryIcon are skipped, after their collider has already been
                // handled.
                continue;
            }
            // An icon is alone when none of its six set character ids matches a character in
            // AppMgr.charaDataList.
            foreach ( CharaData chara in  AppMgr.charaDataList.Values ) {
                if ( chara.masterCharaId == Icon.memoryData.setCharaId1
                        || chara.masterCharaId == Icon.memoryData.setCharaId2
                        || chara.masterCharaId == Icon.memoryData.setCharaId3
                        || chara.masterCharaId == Icon.memoryData.setCharaId4
                        || chara.masterCharaId == Icon.memoryData.setCharaId5
                        || chara.masterCharaId == Icon.memoryData.setCharaId6 ) {
                    IsAlone = false;
                }
                if ( !IsAlone ) {
                    break;
                }
            }
            if ( IsAlone ) {
                IconTra.GetComponent<BoxCollider>().enabled = true;
                // If several icons are alone, the last one in child order is returned; with none,
                // the result is null.
                InviteCharaIcon = Icon;
            }
        }
        return InviteCharaIcon;
    }

}
