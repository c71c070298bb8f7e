/*
 * On click, opens any URL embedded in the label text at the last touched world position.
 */
using UnityEngine;

public class ImportantAnnounceLabel : MonoBehaviour {

	public void OnClick()
	{
		//urlからサイト移行
		UILabel label = GetComponent<UILabel>();

        // url検出
        string url = label.GetUrlAtPosition (UICamera.lastWorldPosition);
        if (url != null)
            Application.OpenURL(url);
	}

}
