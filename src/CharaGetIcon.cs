/*
 * Shows an icon by naming its UISprite after the id padded to three digits, e.g. 7 gives 007.
 */
using UnityEngine;

public class CharaGetIcon : MonoBehaviour
{
    private UISprite iconSprite;

    void Awake()
    {
        iconSprite = gameObject.transform.GetComponent<UISprite>();
    }

    public void setSpriteName(int _id)
    {
        iconSprite.spriteName = _id.ToString("d3");
    }
}
