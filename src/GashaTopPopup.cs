using UnityEngine;

public class GashaTopPopup : TweenWindow
{
	public UITable table;

	public UIScrollView scrollView;

	void Start()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// Repositions after showing so the table layout and scroll start at the top with the current
	/// content.
	/// </summary>
	public void Show()
	{
		this.Show(null);
		table.Reposition();
		scrollView.ResetPosition();
	}

	/// <summary>
	/// Replaces the contents with one image block and one text block. Destroy takes effect at the
	/// end of the frame, so old children are detached before the Reposition call here.
	/// </summary>
	public void SetData(string ImageCaption, string SpriteName, string TextCaption,string Text)
	{
		// Destroy every child
		foreach (Transform t in table.transform)
		{
			Destroy(t.gameObject);
		}
		table.transform.DetachChildren();

		// Create
		GashaContent.CreateImageContent(table.transform, ImageCaption, SpriteName);
		GashaContent.CreateTextContent(table.transform, TextCaption, Text);
		table.Reposition();

	}
}
