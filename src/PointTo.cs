/*
 * Before a position tween effect plays, it overwrites the tween's "to" and "from" endpoints and
 * its style from optional parameters, then hands playback to the base effect.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PointTo : TweenEffect
{
    public TweenPosition tweenPos;

    /// <summary>
    /// A null dictionary or a missing key leaves that setting unchanged. A "to" or "from" string
    /// that Utility.ToVector turns into null is also ignored.
    /// </summary>
    public override IEnumerator playTarget(MonoBehaviour target, float delay, bool reverseFlag = false, Dictionary<string, object> other = null)
    {
        if (other != null && other.ContainsKey("to"))
        {
            Vector3? to = Utility.ToVector(Convert.ToString(other["to"]));
            if (to != null)
            {
                tweenPos.to = (Vector3)to;
            }
        }

        if (other != null && other.ContainsKey("from"))
        {
            Vector3? from = Utility.ToVector(Convert.ToString(other["from"]));
            if (from != null)
            {
                tweenPos.from = (Vector3)from;
            }
        }

        if (other != null && other.ContainsKey("style"))
        {
            // The style value is read as an integer and cast directly to UITweener.Style.
            tweenPos.style = (UITweener.Style)(Convert.ToInt32(other["style"]));
        }

        yield return base.playTarget(target, delay, reverseFlag, other);
    }
}
