/*
 * Shows a window announcing that a character voice was unlocked at a given level. Create
 * instantiates the prefab, stores the id, name and level, fills the label and icon, and shows the
 * window.
 */
using UnityEngine;

public class VoiceReleaseWindow : TweenWindow
{
	/// <summary>
	/// 表示の文字
	/// </summary>
	public UILabel Label;
    public UISprite Icon;

	public int CharaId;
	public string CharaName;
	public int Level;

	void OnValidate()
	{
		// The text has two lines: the level on the first, and the name followed by the unlock
		// message on the second.
		Label.text = "LV " + Level + "\n" +
			CharaName + "のボイスが解放されました";
        // The icon sprite is the id padded to three digits; for example, 7 gives "007".
        Icon.spriteName = CharaId.ToString("000");
	}
	public static VoiceReleaseWindow Create(Transform Parent,int CharaId,string Name,int Level)
	{
		var obj = Instantiate(Resources.Load("Prefab/Training/Dynamic/VoiceReleaseWindow")) as GameObject;
		obj.transform.parent = Parent;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;

		obj.transform.localRotation = Quaternion.Euler(0, 0, 0);

		var Window = obj.GetComponent<VoiceReleaseWindow>();
		Window.Level = Level;
		Window.CharaId = CharaId;
		Window.CharaName = Name;
		// OnValidate is called directly so that the values just assigned reach the label and icon
		// at runtime.
		Window.OnValidate();
		Window.Show(null);

		return Window;
	}

	void Start () 
	{

		
	}
	
	void Update () {
	
	}
}
