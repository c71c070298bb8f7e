/*
 * Slides a character's transform to a new court position with coroutines capped at about 0.3
 * seconds. myCoroutine holds the running move and targetPos its destination, so an interrupting
 * call stops the coroutine and snaps to that destination before starting another.
 * setRotationCourse moves in a straight line, while setRotationChangeLibero goes off-court along X
 * and then back in to the team's stand slot.
 */
using UnityEngine;
using System.Collections;
public class CharacterRotation : MonoBehaviour {
    private Coroutine myCoroutine;
    private Vector3 targetPos;
    private bool isMoveFinished;
    public void setRotationCourse(Vector3 target, bool isCoroutineStop = false )
    {
        // During set time, time, or when forced, a running move is cut short at its destination
        // and replaced; in other phases a new request is ignored while a move runs.
        if (myCoroutine != null)
        {
            //myCoroutineがnullじゃない時にコルーチンが途中で入ったら止まるようにしました
            if( BattleMgr.nowBattlePhase == BattleDef.Phase.SET_TIME || BattleMgr.nowBattlePhase == BattleDef.Phase.TIME || isCoroutineStop )
            {
                StopCoroutine(myCoroutine);
                //止めた時に座標を確定してやらないといけないから
                transform.localPosition = targetPos;
            }
            else
            {
                //スタートしてる時は次に当たったキャラとコルーチンを走らせない
                return;
            }
        }

        targetPos = target;

        isMoveFinished = false;
        Coroutine started = StartCoroutine(movePos(target));
        // If movePos ends before its first yield it has already cleared myCoroutine and set
        // isMoveFinished, so the finished handle is not stored.
        if (!isMoveFinished)
        {
            myCoroutine = started;
        }
    }

    public void stopCoroutine()
    {
        if( myCoroutine != null )
        {
            StopCoroutine(myCoroutine);
            //止めた時に座標を確定してやらないといけないから
            transform.localPosition = targetPos;
        }
    }

    /// <summary>
    /// コルーチンがmyCoroutineに入る
    /// </summary>
    private IEnumerator movePos(Vector3 target)
    {
        // The offset is fixed at the start and each frame adds offset times deltaTime / 0.3,
        // covering it in 0.3 s; 3 units at 0.016 s per frame gives steps of 0.16.
        Vector3 vec = target - transform.localPosition;

        //deltaTime掛けた０.3秒後に目標値になるように訂正
        Vector3 tmpVec = vec * Time.deltaTime / 0.3f;

        //Timeクラスで時間をとっていたら時間が決まって定数で処理ができるようになるはず、現状FPSとかに依存する可能性がある
        float timer = 0;
        // Stops within two step lengths of the target or after 0.3 s, then snaps to the target so
        // it is never left short.
        while (Vector3.Distance(transform.localPosition, target) > Vector3.Distance(Vector3.zero ,tmpVec) * 2)
        {
            yield return 0;
            //deltaTime掛けた０.3秒後に目標値になるように訂正
            tmpVec = vec * Time.deltaTime / 0.3f;
            transform.localPosition += tmpVec;

            timer += Time.deltaTime;
            if(timer > 0.3f)
            {
                break;
            }
        }

        transform.localPosition = target;
        // A null handle tells the next call that no move is running.
        myCoroutine = null;
        isMoveFinished = true;

        yield break;
    }

    /// <summary>
    /// リベロでシーソーが起きた時の制御(とりあえず指定位置にいけ)
    /// </summary>
    /// <param name="_teamType"></param>
    /// <param name="_targetPos"></param>
    public void setRotationChangeLibero(
        BattleDef.TeamType _teamType,
        BattleDef.StandCharaPosType _targetPos)
    {
        // Unlike setRotationCourse, this interrupts a running move in any phase.
        if( myCoroutine != null )
        {
            StopCoroutine(myCoroutine);
            //止めた時に座標を確定してやらないといけないから
            transform.localPosition = targetPos;
        }

        myCoroutine = StartCoroutine(movePosCourtOut(	_teamType, _targetPos));
    }


    /// <summary>
    /// コートの内と外と内外移動のコルーチン(指定の位置へ行けと言われてます)
    /// シーソー時だけ呼ばれることを想定しています
    /// </summary>
    private IEnumerator movePosCourtOut(
        BattleDef.TeamType _teamType,
        BattleDef.StandCharaPosType _targetPosision
    )
    {
        Vector3 nowPos = transform.localPosition;

        // The exit point keeps the current Y and Z and takes X from the team's court-out entry.
        Vector3 outPos = new Vector3( BattleDef.COURT_OUT_POS[(int)_teamType], nowPos.y, nowPos.z );

        Vector3 vec = outPos - nowPos;
        Vector3 tmpVec = vec * Time.deltaTime / 0.15f;

        // The destination comes from the team's stand-slot table; other team types end the
        // coroutine without moving.
        switch( _teamType )
        {
            case BattleDef.TeamType.MY_TEAM :
                targetPos = BattleDef.STANDING_CHARA_POS[(int)_targetPosision];
            break;

            case BattleDef.TeamType.ENEMY_TEAM :
                targetPos = BattleDef.STANDING_CHARA_POS_ENEMY[(int)_targetPosision];
                break;
            
            default : yield break;
        }

        // 場外へ退場
        float timer = 0;
        // Moves along X only while X is above the court-out X, at a rate covering the offset in
        // 0.15 s, capped at 0.3 s.
        while( BattleDef.COURT_OUT_POS[(int)_teamType] < transform.localPosition.x )
        {
            tmpVec = vec * Time.deltaTime / 0.15f;
            transform.localPosition = new Vector3( transform.localPosition.x + tmpVec.x, transform.localPosition.y, transform.localPosition.z );
            timer += Time.deltaTime;
            
            if( timer > 0.3f )
            {
                break;
            }
            
            yield return 0;
        }

        // 正確な目標Yに上書き
        transform.localPosition = new Vector3( transform.localPosition.x, targetPos.y, transform.localPosition.z );
        // Y is set to the destination's before the return leg, so only X changes in the second
        // loop.
        nowPos = transform.localPosition;

        timer = 0;
        vec = targetPos - nowPos;

        // 場外から指定位置に移動
        tmpVec = vec * Time.deltaTime / 0.15f;
        while( targetPos.x > transform.localPosition.x )
        {
            tmpVec = vec * Time.deltaTime / 0.15f;
            // A step that would reach or pass the target X ends the loop, and the assignment after
            // it places the character exactly.
            if( transform.localPosition.x + tmpVec.x >= targetPos.x) { break; }
            transform.localPosition = new Vector3( transform.localPosition.x + tmpVec.x, transform.localPosition.y, transform.localPosition.z );
            timer += Time.deltaTime;
            
            if( timer > 0.3f )
            {
                break;
            }
            
            yield return 0;
        }

        // 正確な目標座標に上書き
        transform.localPosition = targetPos;
        myCoroutine = null;

        yield break;
    }
}
