/*
 * Animates a UIProgressBar's fill between two status values and shows the gain as a "+N" label.
 * Awake caches the bar and, if present, the child label and its tweeners. valueUpdateStart turns
 * the status values into fractions, snaps the bar to the start fraction and runs iTween.ValueTo,
 * which feeds each interpolated value to updateProgressValue. setValue and valueUpdateStart both
 * stop any running iTween on this object first.
 */
using UnityEngine;
using System.Collections;

public class ProgressUpdateBar : MonoBehaviour
{
	// Inspector
	private UIProgressBar	progressBar;
	private TweenPosition	labelTweenPos;

	private UITweener[]		LabelTweens	= new UITweener[3];
	private UILabel			upValueLabel;

	/// <summary>
	/// Set to true by valueUpdateStart; nothing in this file clears it.
	/// </summary>
	public bool				isUpdate;

	/// ==============================================================================================================================
	private void	Awake(){
		progressBar	= gameObject.GetComponent<UIProgressBar>();

		// Without the child label, upValueLabel stays null and updateSpriteTween returns at once,
		// so the placeholder LabelTweens array is never iterated.
		if(gameObject.transform.FindChild("ProgressUpLabel") == null){
			return;
		}

		upValueLabel	= gameObject.transform.FindChild("ProgressUpLabel").GetComponent<UILabel>();
		LabelTweens		= upValueLabel.GetComponents<UITweener>();
		labelTweenPos	= upValueLabel.GetComponent<TweenPosition>();
	}

	// 値を丸める
	public float setValue(float value){
		if(progressBar == null)	return 0;

		iTween.Stop(gameObject);

		// Truncates to two decimals rather than rounding: 0.4567 becomes 45, then 0.45.
		value	*= 100;
		int		topVal	= (int)value;
		float	result	= topVal / 100f;
		progressBar.value = result;

		return progressBar.value;
	}

	//----------------------------------------------
	//! @brief		値更新
	//----------------------------------------------
	public void valueUpdateStart(float delay, float updateTime, int nowStatus, int newStatus, int maxStatus,
		int minStatrus = 0, string callBackMethodName = null, GameObject callBackObj = null){
		iTween.Stop(gameObject);

		Hashtable hashTable			= new Hashtable();
		hashTable.Add("delay", delay);
		// Positions are normalised to the min..max range: now 30, new 60, min 0, max 100 give from
		// 0.3 to 0.6.
		hashTable.Add("from", (float)(nowStatus - minStatrus) / (maxStatus - minStatrus));
		hashTable.Add("to",   (float)(newStatus - minStatrus) / (maxStatus - minStatrus));
		hashTable.Add("time", updateTime);
		hashTable.Add("onupdate", "updateProgressValue");

		if(callBackMethodName != null && callBackObj != null){
			hashTable.Add("oncomplete", callBackMethodName);
			hashTable.Add("oncompletetarget", callBackObj);
		}

		isUpdate	= true;
		setValue((float)(nowStatus - minStatrus) / (maxStatus - minStatrus));
		iTween.ValueTo(gameObject, hashTable);

		// The gain is capped at maxStatus and measured against maxStatus alone, not the
		// min-adjusted range: now 50, new 120, max 100 give (100-50)/100*100 = 50, shown as "+50".
		updateSpriteTween((int)(((float)Mathf.Min(maxStatus, newStatus) - nowStatus) / (float)maxStatus * 100));
	}

	// アップ値表示
	public void updateSpriteTween(int upvalue){
		if(upValueLabel == null)return;

		upValueLabel.text = "+" + upvalue.ToString();

		if(labelTweenPos != null){
			labelTweenPos.ResetToBeginning();
		}
		for(int i = 0; i < LabelTweens.Length; ++i){
			LabelTweens[i].PlayForward();
		}
	}

	// 目盛り更新割り込み先
	public void updateProgressValue(float value){
		// Target of iTween's onupdate; it applies the value directly, without setValue's
		// truncation.
		progressBar.value = value;
	}

	// ゲージの目盛り値を取得
	public float getProgressValue(){
		float value = 0;
		if(progressBar != null){
			value = progressBar.value;
		}

		return value;
	}
}
