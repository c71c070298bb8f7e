/*
 * Raises onLongTap when its UIButton is held past a threshold: 0.4 seconds of real time, or more
 * than 12 frames when frameCountFlag is set. OnPress records the press time, position and
 * counters. Update checks the hold every frame and fires once, clearing isPressing. On release it
 * fires if the threshold passed and no action has run yet. Moving the pointer more than 20 units
 * from the press point blocks the long tap for that press.
 */
using System;
using UnityEngine;

/// <summary>
/// UIボタンロングタップクラス
/// </summary>
[RequireComponent(typeof(UIButton))]
public class UIButtonLongTap : MonoBehaviour
{
	private float firstTapTime = 0.0f; //最初に押した時刻

	//longタイマー
	public EventDelegate onLongTap; //ロングタップ

	//タップ処理実行フラグ
	bool isPressing = false;	//preなフラグ
	/// <summary>
	/// Set only when LongTap gets past the movement check, so a blocked attempt leaves the release
	/// check free to try again.
	/// </summary>
	bool isActionExecute = false;//実行済みフラグ

	//タップ位置
	Vector3 tapNowPosition = Vector3.zero;		//タップ時のマウス位置（今）
	Vector3 tapBeforePosition = Vector3.zero;		//タップ時のマウス位置（前）
	bool isTapMove = false;	//一定距離以上のタップ動作フラグ

	//フレームカウントフラグ
	private int frameCount = 0;
	public bool frameCountFlag = false;


	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		if( isPressing )
		{
			//距離の計算
			tapNowPosition = Input.mousePosition;
			float distance = Vector3.Distance( tapNowPosition, tapBeforePosition ); 			//２点間の距離を求める
			distance = Math.Abs( distance );

			if( !isTapMove )
			{
				// Latches: once the pointer has moved too far, the press counts as moved even if
				// it returns, until the next press resets it.
				isTapMove = ( distance > 20.0f ) ? true : false;
			}

			//タイムでカウントするか
			if( frameCountFlag )
			{
				frameCount++;

				if( frameCount > 12.0f )
				{
					isPressing = false;
					LongTap();
				}
			}
			else
			{
				// Uses realtimeSinceStartup, so the 0.4 second limit is not affected by
				// Time.timeScale.
				if( firstTapTime + 0.4f < Time.realtimeSinceStartup )
				{
					isPressing = false;
					LongTap();
				}
			}
		}
	}


	/// <summary>
	/// リリース時処理
	/// </summary>
	/// <param name="pressed"></param>
	void OnPress( bool pressed )
	{
		isPressing = pressed;

		if( pressed )
		{
			isTapMove = false;
			tapBeforePosition = Input.mousePosition;

			firstTapTime = Time.realtimeSinceStartup;	//最初に押した時刻を記録
			frameCount = 0;
			isActionExecute = false;
		}
		else
		{
			if( frameCountFlag )
			{
				bool isExeTime = frameCount > 12.0f;

				if( isExeTime && !isActionExecute )
				{
					LongTap();
				}
			}
			else
			{
				bool isExeTime = firstTapTime + 0.4f < Time.realtimeSinceStartup;

				if( isExeTime && !isActionExecute )
				{
					LongTap();
				}
			}
		}
	}

	/// <summary>
	/// longTap処理
	/// </summary>
	public void LongTap()
	{
		if( isTapMove )
		{
			return;
		}

		isActionExecute = true;

		AppMgr.DebugLog( SurfDef.DebugLogType.INFO, gameObject.name + " longTap" );

		if (onLongTap == null) return;

		onLongTap.Execute();
	}
}
