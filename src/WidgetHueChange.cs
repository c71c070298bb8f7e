using UnityEngine;

/// <summary>
/// 色相変化させるクラス
/// </summary>
public class WidgetHueChange : MonoBehaviour
{
	/// <summary>
	/// シェーダー
	/// </summary>
	public Shader m_Shader;
	
	/// <summary>
	/// 色相値
	/// </summary>
	[Range( 0, 360 )]
	public int m_Hue;
	
	/// <summary>
	/// アウェイク処理
	/// </summary>
	private void Awake()	
	{
		UIWidget widget = GetComponent<UIWidget>();
		// This replaces any onRender handler already on the widget, and it throws if there is no
		// UIWidget.
		widget.onRender = setMaterial;
	}

	/// <summary>
	/// 実マテリアル化処理
	/// </summary>
	/// <param name="mat">マテリアル</param>
	private void setMaterial( Material mat )	
	{
		int renderQueue = mat.renderQueue;
		mat.shader = m_Shader;
		// Setting the shader resets renderQueue, so the old value is put back to keep NGUI draw
		// order.
		mat.renderQueue = renderQueue;
		mat.SetInt("_Hue", this.m_Hue);
	}
}
