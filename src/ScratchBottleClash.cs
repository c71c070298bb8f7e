/*
 * play starts every listed tween forward and queues the SPIKE_C sound effect 0.22 seconds later
 * through the scene manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScratchBottleClash : MonoBehaviour
{
	public List<UITweener> tweens = new List<UITweener>();
	
	public void play()
	{
        Utility.playForward(this.tweens);

        AppMgr.getSceneBaseManager().objSound.DelayPlaySE(SurfDef.SE.SPIKE_C, 0.22f);
    }

	void Start()
	{
	}

	void Update()
	{
	}
}
