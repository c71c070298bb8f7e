/*
 * On each primary mouse or touch press it destroys the previous effect and spawns the effect
 * prefab at the press point, converted to world space through the NGUI main camera, so at most one
 * effect from this component exists at a time.
 */
using UnityEngine;

/// <summary>
/// タップエフェクト生成
/// </summary>
public class TapEffecter : MonoBehaviour
{
	public const string PREFAB_NAME = "Totch00";

	Camera m_Camera					= null;

	GameObject m_Effect				= null;


	void Update()
	{
		// タッチされたら
		if( Input.GetMouseButtonDown( 0 ) )
		{
			//前回生成分があれば削除
			if (m_Effect) {
				Destroy (m_Effect);
			}

			// The camera is cached on first use; while UICamera.mainCamera is null, presses spawn
			// nothing and the lookup is tried again.
			if( m_Camera == null )
			{
				m_Camera = UICamera.mainCamera;
			}

			if( m_Camera )
			{
				Vector3 worldMousePos	= m_Camera.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y, 0 ) );
				//nGUIのカメラの距離の問題で生成時のポジションがおかしくなるので
				//Effectプレファブに子のオブジェクトを入れています
				m_Effect = (GameObject) Instantiate(Resources.Load("Prefab/EFFECT/" + PREFAB_NAME), worldMousePos, Quaternion.identity);
			}
		}
	}
}
