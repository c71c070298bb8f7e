/*
 * A reusable content block for the gacha screens that shows a title plus an image, one or two
 * texts, or just a caption. Each factory method calls Create, sets the fields, and then calls
 * OnValidate. OnValidate is the single place that copies the fields into the NGUI widgets, then
 * scales, shows and positions the parts according to type and to whether a title is set. A block
 * with nothing to show is scaled to zero rather than deactivated.
 */
using UnityEngine;

public class GashaContent : MonoBehaviour {

	public UISprite imageSprite;
	public UILabel textLabel;
	public UILabel textLabel2;
	public UILabel titleLabel;

	public GameObject content;

	/// <summary>
	/// Horizontal offset: textLabel is placed at +bg_width and textLabel2 at -bg_width, and
	/// bg_width is also subtracted from both margins when the TextBG anchors are set.
	/// </summary>
	public float bg_width;

	[Space]
	public TYPE type;
	public string titleText;
	[Multiline]	public string text;
	public string text2;
	public string spriteName;
	/// <summary>
	/// The TextBG anchors take the margin minus bg_width, truncated to int; for example, a left
	/// margin of 10 with bg_width 30 gives a left anchor of -20.
	/// </summary>
	public float bg_left_mergin;
	public float bg_right_mergin;

	public enum TYPE
	{
		IMAGE,
		TEXT,
		CAPTION
	}

	//================================================================================================================
	//	作成関数
	//================================================================================================================
	public static GashaContent CreateTextContent (Transform Parent, string Title, string Text,string Text2=null) {
		GashaContent content = Create (Parent);
		content.type = TYPE.TEXT;
		content.titleText = Title;
		content.text = Text;
		// Text2 overwrites text2 only when it is non-null, so otherwise the prefab's own text2
		// remains.
		if (Text2 != null)
			content.text2 = Text2;
		// Create has already run OnValidate with default fields; this second call applies the
		// values just set, and its result is what stays.
		content.OnValidate ();
		return content;
	}

	public static GashaContent CreateTextContent (Transform Parent, string Title, string Text, string Text2, float bg_width) {
		GashaContent content = Create (Parent);
		content.type = TYPE.TEXT;
		content.titleText = Title;
		content.text = Text;
		if (Text2 != null)
			content.text2 = Text2;
		// bg_width is set before the final OnValidate, so the label positions and anchors use it.
		content.bg_width = bg_width;
		content.OnValidate ();
		return content;
	}

	public static GashaContent CreateImageContent (Transform Parent, string Title, string SpriteName) {
		GashaContent content = Create (Parent);
		content.type = TYPE.IMAGE;
		content.titleText = Title;
		content.spriteName = SpriteName;
		content.OnValidate ();
		return content;
	}

	public static GashaContent CreateCaptionContent (Transform Parent, string Title) {
		GashaContent content = Create (Parent);
		content.type = TYPE.CAPTION;
		content.titleText = Title;
		content.OnValidate ();
		return content;
	}

	/// <summary>
	/// BgWidth defaults to 0, which places both texts at x = 0.
	/// </summary>
	public static GashaContent Create (Transform Parent, float BgWidth = 0) {
		GameObject gamob = (GameObject)MonoBehaviour.Instantiate(Resources.Load <GameObject> ("Prefab/Gasha/Dynamic/GashaContent"));
		gamob.transform.parent = Parent;
		gamob.transform.localPosition = Vector3.zero;
		gamob.transform.localScale	= Vector3.one;
		GashaContent content = gamob.GetComponent<GashaContent>();
		content.bg_width = BgWidth;
		content.OnValidate ();
		return content;
	}

	//================================================================================================================
	//	バリデータ
	//================================================================================================================
	public void OnValidate () {
		titleLabel.text		= titleText;
		imageSprite.spriteName = spriteName;

		textLabel.text = text;
		if (text2 != null) {
			textLabel2.text = text2;
		}

		// MakePixelPerfect sizes the sprite to its source image before the type switch decides
		// whether it is visible.
		imageSprite.MakePixelPerfect ();

		switch (type) {
		case TYPE.IMAGE:
			// An empty sprite name, text or title (depending on type) scales the whole block to
			// zero, so it takes no visible space.
			if (string.IsNullOrEmpty(spriteName))
				transform.localScale = Vector3.zero;
			else
				transform.localScale = Vector3.one;
			textLabel.transform.localScale = Vector3.zero;
			imageSprite.transform.localScale = Vector3.one;
			imageSprite.alpha = 1;

			content.transform.localScale = Vector3.one;
			content.transform.localPosition = new Vector3(0, -30.4f, 0);
			break;
		case TYPE.TEXT:
			if (string.IsNullOrEmpty (text))
				transform.localScale = Vector3.zero;
			else
				transform.localScale = Vector3.one;
			textLabel.transform.localScale = Vector3.one;
			imageSprite.transform.localScale = Vector3.zero;
			// In the text and caption modes the sprite is given the name "_" and alpha 0, so no
			// image shows even though a sprite name may be set.
			imageSprite.spriteName = "_";
			imageSprite.alpha = 0;

			content.transform.localScale = Vector3.one;
			content.transform.localPosition = new Vector3(0, -30.4f, 0);
			break;
		case TYPE.CAPTION:
			if (string.IsNullOrEmpty (titleText))
				transform.localScale = Vector3.zero;
			else
				transform.localScale = Vector3.one;
			
			textLabel.transform.localScale = Vector3.zero;
			imageSprite.transform.localScale = Vector3.zero;
			imageSprite.spriteName = "_";
			imageSprite.alpha = 0;

			// A caption also scales the content container to zero, so only the title remains.
			content.transform.localScale = Vector3.zero;
			content.transform.localPosition = Vector3.zero;
			break;
		}

		// With a title, both texts sit at y = -30 under it; without one, the title is deactivated
		// and the texts move up to y = 78. Each label needs a "TextBG" child, or FindChild returns
		// null and GetComponent throws.
		if (!string.IsNullOrEmpty (titleText)) {
			titleLabel.gameObject.SetActive (true);

			textLabel.transform.localPosition = new Vector3(bg_width, -30.0f, 0);
			textLabel2.transform.localPosition = new Vector3(-bg_width, -30.0f, 0);
			textLabel.transform.FindChild ("TextBG").GetComponent<UIWidget> ().leftAnchor.absolute = (int)(bg_left_mergin - bg_width);
			textLabel.transform.FindChild ("TextBG").GetComponent<UIWidget> ().rightAnchor.absolute = (int)(bg_right_mergin - bg_width);
			textLabel2.transform.FindChild ("TextBG").GetComponent<UIWidget> ().leftAnchor.absolute = (int)(bg_left_mergin - bg_width);
			textLabel2.transform.FindChild ("TextBG").GetComponent<UIWidget> ().rightAnchor.absolute = (int)(bg_right_mergin - bg_width);
		}
		else {
			titleLabel.gameObject.SetActive (false);

			textLabel.transform.localPosition = new Vector3(bg_width, 78.0f, 0);
			textLabel2.transform.localPosition = new Vector3(-bg_width, 78.0f, 0);
			textLabel.transform.FindChild ("TextBG").GetComponent<UIWidget> ().leftAnchor.absolute = (int)(bg_left_mergin - bg_width);
			textLabel.transform.FindChild ("TextBG").GetComponent<UIWidget> ().rightAnchor.absolute = (int)(bg_right_mergin - bg_width);
			textLabel2.transform.FindChild ("TextBG").GetComponent<UIWidget> ().leftAnchor.absolute = (int)(bg_left_mergin - bg_width);
			textLabel2.transform.FindChild ("TextBG").GetComponent<UIWidget> ().rightAnchor.absolute = (int)(bg_right_mergin - bg_width);
		}
	}

	//================================================================================================================
	//	MonoBehaviour コールバック
	//================================================================================================================
	void Start () {
	}
	
	void Update () {
	}

}
