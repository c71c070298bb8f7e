using UnityEngine;

/// <summary>
/// Holds inspector references only and has no behaviour of its own.
/// </summary>
public partial class MemoryAutoMixWindow {

	//基底画像
	[SerializeField]
	public CharacterFace memoryFace;
	//メダルオブジェクト格納用
	public GameObject medalUpObj;
	
}
