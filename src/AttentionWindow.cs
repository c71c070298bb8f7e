/*
 * Creates an attention popup from a Resources prefab under a given parent and sizes its background
 * to fit its label text.
 */
using UnityEngine;

public class AttentionWindow : MonoBehaviour
{
    public ABSprite bgSprite;
    public UILabel attentionLabel;

    public static AttentionWindow createInstance( Transform _parent)
    {
        AttentionWindow attentionWindow = Instantiate<AttentionWindow>(Resources.Load<AttentionWindow>("Prefab/Common/Dynamic/AttentionWindow"));
        attentionWindow.gameObject.transform.parent = _parent;
        attentionWindow.gameObject.transform.localPosition = Vector3.zero;
        attentionWindow.gameObject.transform.localScale = Vector3.one;

        return attentionWindow;
    }

    public void setBGAdjustHeight(float height)
    {
        Vector3 topPos = new Vector3();
        topPos = bgSprite.transform.localPosition;
        topPos.y = height;
        bgSprite.transform.localPosition = topPos;
        // The background's new position is added to the label's current position, so each call
        // shifts the label again.
        attentionLabel.transform.localPosition = topPos + attentionLabel.transform.localPosition;
    }

    public void setText(string text)
    {
        attentionLabel.text = text;
        // Example: a label 60 high with font size 20 gives a background 80 high.
        bgSprite.height = attentionLabel.height + attentionLabel.fontSize;
    }
}
