/*
 * Board element drawn from an atlas sprite, with an optional second dock sprite. Create builds it
 * from saved AtlasElementData, copying position, rotation, ids, depth and sprite names, and
 * OnValidate lays the sprites out for the current mode. GetData writes the current state into a
 * new AtlasElementData. The depth overrides work through the main sprite, and the id overrides
 * work through masterItemId.
 */
using UnityEngine;

public class ElementAtlas : BoardElement
{

    //---------------------
    [Header("ElementAtlas")]
    public ABSprite sprite;
    public ABSprite dockSprite;
    public int userItemId;
    public int masterItemId;       //itemMasterTable.id        ;レスポンス確認後に代入

    //-----------------
    // 生成
    //-----------------

    public static ElementAtlas Create(Transform Parent, MemoryBoard.AtlasElementData Data, MODE mode = MODE.NON_EDITTABLE, int value = 0)
    {
        ElementAtlas instance =
        Instantiate(Resources.Load<ElementAtlas>("Prefab/Board/Dynamic/ElementAtlas"));
        instance.transform.parent = Parent;
        instance.transform.localScale = Vector3.one;
        // Position and Z rotation come from the saved data; scale stays at one.
        instance.transform.localPosition = Data.pos;
        instance.transform.localScale = Vector3.one;
        instance.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Data.rotZ));
        instance.mode = mode;
        instance.opType = Data.opType;
        instance.id = Data.id;
        instance.type = Data.type;
        instance.masterItemId = Data.masterItemId;
        instance.sprite.depth = Data.depth;
        instance.sprite.m_AtlasName = Data.atlasName;
        instance.sprite.spriteName = Data.spriteName;
        // Without both dock names, the dock sprite is hidden and the field set to null, so every
        // dock branch in OnValidate skips it.
        if (Data.dockAtlasName != null && Data.dockSpriteName != null)
        {
            instance.dockSprite.m_AtlasName = Data.dockAtlasName;
            instance.dockSprite.spriteName = Data.dockSpriteName;
        }
        else
        {
            instance.sprite.gameObject.SetActive(true);
            instance.dockSprite.gameObject.SetActive(false);
            instance.dockSprite = null;
        }
        instance.value = value;

        var widget = instance.GetComponent<UIWidget>();
        // The root widget depth is fixed at 7, while the element's saved depth lives on the
        // sprite.
        widget.depth = 7;

        instance.OnValidate();
        return instance;
    }
    public override void SetDepth(int d)
    {
        // Keeps the base state and the sprite's depth in step; GetDepth reads only the sprite.
        base.SetDepth(d);
        this.sprite.depth = d;
    }
    public override int GetDepth()
    {
        return this.sprite.depth;
    }

    public override string GetCompId()
    {
        // Built from type and masterItemId, so elements with the same type and item get the same
        // string.
        return "atlas" + type + "_" + masterItemId;
    }
    public override long GetNewId()
    {
        // masterItemId serves as the new id.
        return masterItemId;
    }


    public override void OnValidate()
    {
        base.OnValidate();

        // MakePixelPerfect resets the sprite to its native size before the mode-specific layout
        // below.
        sprite.MakePixelPerfect();
        sprite.height = sprite.height;
        sprite.width = sprite.width;
        switch (mode)
        {
            // In the editor dock, the dock sprite replaces the main sprite when present; both sit
            // at the origin at unit scale.
            case MODE.EDITOR_DOCK:
                sprite.transform.localScale = Vector3.one;
                sprite.transform.localPosition = Vector3.zero;
                if (dockSprite != null)
                {
                    sprite.gameObject.SetActive(false);
                    dockSprite.gameObject.SetActive(true);
                    dockSprite.transform.localScale = Vector3.one;
                    dockSprite.transform.localPosition = Vector3.zero;
                }
            break;

            // On the board, the main sprite is shown at the origin at unit scale, and any dock
            // sprite is hidden.
            case MODE.EDITTABLE:
            case MODE.NON_EDITTABLE:
                sprite.transform.localScale = Vector3.one;
                sprite.transform.localPosition = Vector3.zero;
                if (dockSprite != null)
                {
                    sprite.gameObject.SetActive(true);
                    dockSprite.gameObject.SetActive(false);
                }
            break;

            case MODE.DRAG_BOARD:
                if (dockSprite != null)
                {
                    sprite.gameObject.SetActive(true);
                    dockSprite.gameObject.SetActive(false);
                }

                // ドラッグボードに配置した時には見やすくちゃんと 
                sprite.transform.localPosition = new Vector3(0, 10f, 0); // 少し上端が欠けるので調整
                break;

            // The drag dock enlarges the main sprite 2.8 times and lifts it 10 units;
            // m_PerfectAfterScale is given the same scale.
            case MODE.DRAG_DOCK:
                if (dockSprite != null)
                {
                    sprite.gameObject.SetActive(true);
                    dockSprite.gameObject.SetActive(false);
                }

                // 見やすく
                sprite.m_PerfectAfterScale= new Vector3(2.8f, 2.8f, 2.8f);
                sprite.transform.localScale = new Vector3(2.8f, 2.8f, 2.8f);
                sprite.transform.localPosition = new Vector3(0, 10, 0);
                break;
        }
    }
    public override MemoryBoard.ElementData GetData()
    {
        var data = new MemoryBoard.AtlasElementData();
        data.obj = this;
        data.id = this.id;
        data.type = this.type;
        data.opType = this.opType;
        data.pos = transform.localPosition;
        // Rotation is read from the root, where Create applies saved rotation;
        // keep both consistent when changing either.
        data.rotZ = transform.localRotation.eulerAngles.z;
        // Scale is read from the root, which Create leaves at one.
        data.scl = transform.localScale;
        data.depth = sprite.depth;
        data.num = this.value;
        data.masterItemId = this.masterItemId;
        // Only the main sprite's atlas and sprite names are saved; dock names are not written
        // here.
        data.spriteName = this.sprite.spriteName;
        data.atlasName = this.sprite.m_AtlasName;
        return data;
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
