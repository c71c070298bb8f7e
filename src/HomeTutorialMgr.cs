using UnityEngine;

public class HomeTutorialMgr : SceneMgr
{
	protected override void Start()
	{
		base.Start();
		// This is set after base.Start so that it is the final value.
		isNextLoading = false;
	}
    // Update is called once per frame
    void Update()
    {

    }
}
