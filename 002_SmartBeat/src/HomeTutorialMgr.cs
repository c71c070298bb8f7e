using UnityEngine;

public class HomeTutorialMgr : SceneMgr
{
	protected override void Awake()
	{
		// シーン上の名前（AppMgr.getSceneBaseManager はこの名前で探す）
		name = "HomeMgr";
		base.Awake();
	}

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
