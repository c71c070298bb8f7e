using UnityEngine;

/// <summary>
/// Single draw result card with rarity stars, an optional rarity 6 effect and a skip that jumps all
/// tweens to their end.
/// </summary>
public class GashaResult : MonoBehaviour
{
    public GameObject[] m_SkipHides;

    public UITexture textureImage;

    public UIGrid rarityGrid;

    public UISprite raritySprite;

    public GameObject MemoryScaleObj;

    GameObject addtionEffectRarity6;



    public MemoryDef.MemoryDirection direction = MemoryDef.MemoryDirection.HORIZONTAL;

    public void Start()
    {
    }

    void Update()
    {
        // Re-applied every frame so the texture always matches the current direction.
        textureImage.transform.localScale = MemoryDef.MEMORY_DIRECTION_SIZE[(int)direction];
    }

    public void setRarity(int rarity)
    {
        // The prefab sprite is the first star, so rarity n adds n-1 copies. Stars from index
        // RARITY_MAX-1 onward use the "rarity_1" sprite.
        for (int i = 1; i < rarity; i++)
        {
            var obj = Instantiate<UISprite>(raritySprite);
            obj.transform.parent = raritySprite.transform.parent;
            if (i >= SurfDef.RARITY_MAX - 1)
            {
                obj.spriteName = "rarity_1";
            }
        }
        rarityGrid.Reposition();
    }
    public void setRarity6AdditionEffect()
    {
        addtionEffectRarity6 = Instantiate(Resources.Load("Prefab/Common/Dynamic/AdditionEffectRarity6L")) as GameObject;
        addtionEffectRarity6.transform.parent = MemoryScaleObj.transform;
        addtionEffectRarity6.transform.localPosition = new Vector3(0, 0, 0);
        addtionEffectRarity6.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        if (direction == MemoryDef.MemoryDirection.HORIZONTAL)
        {
            addtionEffectRarity6.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            // Vertical cards rotate the effect 90 degrees to match the turned texture.
            addtionEffectRarity6.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90f));
        }
    }

    public void Skip()
    {
        //アニメーションしていなくてハイドしたら切りたいのをスキップにするとき用
        SkipTweens(transform);
        foreach (GameObject pHideObj in m_SkipHides)
        {
            pHideObj.SetActive(false);
        }
    }

    /// <summary>
    /// Sets every UITweener under tra, at any depth, to its end state. tra itself is not included.
    /// </summary>
    public void SkipTweens(Transform tra)
    {
        foreach (Transform t in tra)
        {
            var tweens = t.GetComponents<UITweener>();
            foreach (UITweener tweener in tweens)
            {
                //後ろまで飛ばす
                tweener.tweenFactor = 1f;
            }
            //再帰的に探索
            SkipTweens(t);
        }
    }
}
