/*
 * Fills an announcement popup's title and message, resetting its scroll bar to 0, and destroys the
 * popup on close.
 */
using UnityEngine;

public class ImportantAnnounce : MonoBehaviour {

	public UILabel TitleLabel;
	public UILabel MessageLabel;
    public UIScrollBar scrollBar;

    public void setData(string title, string message)
    {
        scrollBar.value = 0;
		TitleLabel.text = title;
		MessageLabel.text = message;
    }

    public void close()
    {
		Destroy (gameObject);
    }
}
