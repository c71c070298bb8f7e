using UnityEngine;

public class HomeTutorialMgr : SceneMgr
{
	protected override void Start()
	{
		base.Start();
		// シーンに置かれたチュートリアル
		Instantiate(Resources.Load<HomeTutorial>("Prefab/Tutorial/HomeTutorial")).m_SceneMgr = this;
		// This is set after base.Start so that it is the final value.
		isNextLoading = false;
	}
    // Update is called once per frame
    void Update()
    {

    }
}
