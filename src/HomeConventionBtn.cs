/*
 * Drives the home-screen convention button. setInfo supplies the open and end times and turns on
 * the per-frame work in Update; before that, Update does nothing. Until opening, the label counts
 * down in the largest whole unit. At opening it shows the point bar, point count and recovery
 * timer, and a coroutine waits until the end time to grey them out. While open, one champion point
 * is added each time AppMgr.conventionPointRecoverTime passes, and that time is pushed forward by
 * POINT_RECOVER_TIME hours.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HomeConventionBtn : MonoBehaviour{

  public UILabel titleLabel;

  public UILabel openTimeLabel;
  public TweenAlpha openTimeTweenAlpha;

  public ProgressUpdateBar progressUpdateBar;

  public UILabel pointRecoverTimeLabel;

  public UILabel pointNumLabel;

  public UIButton openBtn;

  /// <summary>
  /// Null once the event has opened, which stops the countdown branch from running again.
  /// </summary>
  private DateTime? openTime;
  private DateTime endTime;

  public bool isOpen;
  private bool isCaluculation;


	// Use this for initialization
	void Start () {

    // The progress bar and labels are set up here, then hidden below; they appear only when the
    // countdown reaches opening.
    titleLabel.text = ConventionDef.CHAMPION_NAME;

    pointNumLabel.text = AppMgr.userData.championPoint.ToString() +
                         "/"+ConventionDef.POINT_MAX.ToString();

    if(AppMgr.userData.championPoint >= ConventionDef.POINT_MAX){
      progressUpdateBar.setValue(1f);
      pointRecoverTimeLabel.gameObject.SetActive(false);
    }else{
      // Example: 3 points with a maximum of 5 gives a bar value of 0.6.
      float progressValue = (float)AppMgr.userData.championPoint/(float)ConventionDef.POINT_MAX;
      progressUpdateBar.setValue(progressValue);
      pointRecoverTimeLabel.gameObject.SetActive(true);
    }

    openTimeLabel.transform.localPosition = HomeDef.CONVENTION_BTN_POSITION;

    isOpen = false;
    progressUpdateBar.gameObject.SetActive(false);
    pointRecoverTimeLabel.gameObject.SetActive(false);
    pointNumLabel.gameObject.SetActive(false);
    openBtn.enabled = true;
	}
	
	// Update is called once per frame
	void Update () {

    if(!isCaluculation){return;}

    caluculationOpenTime();

    caluculationRecoverTime();
	}

  public void setInfo(DateTime openTime, DateTime endTime){

    this.openTime = openTime;
    this.endTime = endTime;
    isCaluculation = true;

    float progressValue =
          (float)AppMgr.userData.championPoint/(float)ConventionDef.POINT_MAX;

    progressUpdateBar.setValue(progressValue);

    pointNumLabel.text = AppMgr.userData.championPoint.ToString() +
                         "/"+ConventionDef.POINT_MAX.ToString();
  }

  private void caluculationOpenTime(){

    if(isOpen == true || !openTime.HasValue){return;}

    // The countdown uses the largest unit with at least one whole unit left. For example, 1 day 5
    // hours shows 1 with 日, and 50 minutes shows 50 with 分.
    TimeSpan timeSpan = openTime.Value - AppMgr.nowDateTime;

    if(Mathf.FloorToInt((float)timeSpan.TotalDays) > 0){

      openTimeLabel.text =
          string.Format(ConventionDef.OPEN_TEXT_FORMAT,
                        Mathf.FloorToInt((float)timeSpan.TotalDays))+"日";

    }else if(Mathf.FloorToInt((float)timeSpan.TotalHours) > 0){

      openTimeLabel.text =
          string.Format(ConventionDef.OPEN_TEXT_FORMAT,
                        Mathf.FloorToInt((float)timeSpan.TotalHours))+"時間";

    }else if(Mathf.FloorToInt((float)timeSpan.TotalMinutes) > 0){

      openTimeLabel.text =
          string.Format(ConventionDef.OPEN_TEXT_FORMAT,
                        Mathf.FloorToInt((float)timeSpan.TotalMinutes))+"分";

    }else if(Mathf.FloorToInt((float)timeSpan.TotalSeconds) > 0){

      openTimeLabel.text =
          string.Format(ConventionDef.OPEN_TEXT_FORMAT,
                        Mathf.FloorToInt((float)timeSpan.TotalSeconds))+"秒";

    }else{

      // This branch is reached when less than one second remains, or when the open time has
      // already passed.
      openTimeLabel.text = ConventionDef.OPEN_NOW_TEXT;
      openTimeLabel.fontSize = ConventionDef.OPEN_NOW_TEXT_FONT_SIZE;
      progressUpdateBar.gameObject.SetActive(true);
      pointRecoverTimeLabel.gameObject.SetActive(true);
      pointNumLabel.gameObject.SetActive(true);
      openTimeTweenAlpha.enabled = true;
      openTimeLabel.transform.localPosition = HomeDef.CONVENTION_BTN_OPEN_POSITION;

      isOpen = true;
      // Setting isOpen and clearing openTime make the guard above skip this method from now on.
      openTime = null;

      // The grey-out delay is the time left until endTime, measured once at opening.
      TimeSpan timeSpan2 = endTime - AppMgr.nowDateTime;
      StartCoroutine(delayGrayOut((float)timeSpan2.TotalSeconds));
    }
  }

  private IEnumerator delayGrayOut(float time){

    yield return new WaitForSeconds(time);

    progressUpdateBar.gameObject.SetActive(false);
    pointRecoverTimeLabel.gameObject.SetActive(false);
    pointNumLabel.gameObject.SetActive(false);
    openTimeLabel.text = "開催終了";
    openTimeLabel.color = Color.white;
    openTimeLabel.GetComponent<TweenAlpha>().enabled = false;
    // isOpen false stops point recovery. openTime is already null, so the countdown does not
    // restart either.
    isOpen = false;
  }

  private void caluculationRecoverTime(){
    
    if(isOpen == false){return;}

    //pvpポイントは全快の場合回復処理なし
    if(AppMgr.userData.championPoint >= ConventionDef.POINT_MAX){
      pointRecoverTimeLabel.gameObject.SetActive(false);
      return;
    }

    // sec is the number of seconds until the next point is due.
    float sec = (float)(AppMgr.conventionPointRecoverTime - AppMgr.nowDateTime).TotalSeconds;

    if(sec <= 0){

      // One point is added per frame while the due time has passed. If several periods have gone
      // by, the points catch up one per frame, because each pass moves the due time forward by one
      // period.
      AppMgr.userData.championPoint ++;

      if(AppMgr.userData.championPoint >= ConventionDef.POINT_MAX){
        // This clamps the count at the maximum, and the due time is no longer advanced.
        AppMgr.userData.championPoint = ConventionDef.POINT_MAX;
        pointRecoverTimeLabel.gameObject.SetActive(false);
      }else{
        TimeSpan  recoverTime =
            new TimeSpan(0,
                         ConventionDef.POINT_RECOVER_TIME,
                         0,
                         0);

        // The four-argument TimeSpan is days, hours, minutes, seconds, so this adds
        // POINT_RECOVER_TIME hours.
        AppMgr.conventionPointRecoverTime += recoverTime;
      }

      // The bar animates in hundredths of a point. For example, with a maximum of 5 and the bar at
      // 0.6, it runs from 300 to 400 out of 500.
      progressUpdateBar.valueUpdateStart(0f,
                                         TrainingDef.PROGRESS_BAR_TIME,
                                         (int)(progressUpdateBar.getProgressValue() * 100f * ConventionDef.POINT_MAX),
                                         AppMgr.userData.championPoint * 100,
                                         ConventionDef.POINT_MAX * 100);

      pointNumLabel.text = AppMgr.userData.championPoint.ToString() +
                           "/"+ConventionDef.POINT_MAX.ToString();

    }else{
      pointRecoverTimeLabel.gameObject.SetActive(true);
      pointRecoverTimeLabel.text = Utility.calcTimeView(sec);
    }
  }

}
