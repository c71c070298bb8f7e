/*
 * Stores a reward id and the shuffle, placement and break tweens of one scratch bottle; it plays
 * none itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScratchBottle : MonoBehaviour
{
    public int rewardId;

    public List<UITweener> shuffleTweens = new List<UITweener>();

    public List<UITweener> setPosTweens = new List<UITweener>();

    public List<UITweener> clashTweens = new List<UITweener>();

    void Start()
    {
    }

    void Update()
    {
    }
}
