/*
 * Plays a tween on an effect object that takes the target's exact place. The effect copies the
 * target's parent and local transform. The target then moves under the first entry of
 * targetParents, and a fresh clone of it goes under each later entry, each reset to a zero local
 * transform. After the delay the tween runs forward or in reverse. When it finishes, endTween
 * moves the first parent's children back beside the effect and destroys the effect object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OverlapEffect : TweenEffect
{
    public List<Transform> targetParents;
    
    public override IEnumerator playTarget(MonoBehaviour target, float delay, bool reverseFlag = false, Dictionary<string, object> other = null)
    {
        // The target's local values are read before anything moves, because the effect must land
        // where the target was, not where it gets reparented.
        var tempPos = target.transform.localPosition;
        var tempScl = target.transform.localScale;
        var tempRot = target.transform.localRotation;

        // An optional "value" entry is converted to float and passed to setDurationVol before the
        // tween starts. With no other, or no key, no duration call is made.
        if (other != null && other.ContainsKey("value"))
        {
            setDurationVol(System.Convert.ToSingle(other["value"]));
        }

        transform.parent = target.transform.parent;
        transform.localPosition = tempPos;
        transform.localScale = tempScl;
        transform.localRotation = tempRot;

        // With an empty targetParents the target is not moved and no clones are made.
        for (int i = 0; i < targetParents.Count; i++)
        {
            if (i == 0)
            {
                target.transform.parent = targetParents[i];
                target.transform.localPosition = Vector3.zero;
                target.transform.localScale = Vector3.one;
                target.transform.localRotation = Quaternion.identity;
            }
            else
            {
                MonoBehaviour clone = Instantiate(target) as MonoBehaviour;
                clone.transform.parent = targetParents[i];
                clone.transform.localPosition = Vector3.zero;
                clone.transform.localScale = Vector3.one;
                clone.transform.localRotation = Quaternion.identity;
            }

        }

        yield return new WaitForSeconds(delay);

        if (reverseFlag == true)
        {
            var tween = playReverse();
            // Both branches register the same finish handler, so endTween runs once the tween ends
            // in either direction.
            EventDelegate.Add(tween.onFinished, () => {
                StartCoroutine(endTween());
            });
        }
        else
        {
            var tween = playForward();
            EventDelegate.Add(tween.onFinished, () => {
                StartCoroutine(endTween());
            });
        }


    }

    public IEnumerator endTween()
    {
        yield return new WaitForEndOfFrame();

        foreach (Transform target in targetParents)
        {
            // GetChild(0) is read on every pass because each reparent removes that child from the
            // list, until childCount reaches zero.
            while (target.childCount > 0)
            {
                Transform child = target.GetChild(0);
                child.transform.parent = transform.parent;
            }
            break; // 一番上以外の子孫は先にデストロイされる場合があるし、見えてないので、放っとく
        }
        // Children moved out above survive. Anything still under this object's hierarchy is
        // destroyed with it.
        Destroy(gameObject);
        yield return null;
    }
}
