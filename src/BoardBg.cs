/*
 * Keeps a set of background choices where tapping one makes it the only selected entry and copies
 * its atlas and sprite name onto the edited board's background. Every live instance adds itself to
 * a shared static list in Awake and leaves it in OnDestroy. A tap walks that list to clear the
 * highlight on all the others.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardBg : MonoBehaviour
{
    public static MemoryBoardEditor boardEditor;
    public static BoardBg selected;

    public bool isSelected;
    public int masterItemid;
    public ABSprite selectedSprite;
    public ABSprite sprite;
    private static List<BoardBg> insList = new List<BoardBg>();

    public static BoardBg Create(Transform Parent, int MasterItemid, string atlasName, string spriteName)
    {
        // Builds a fresh copy from the prefab, resets its local pose under Parent and stores the
        // master item id and the sprite to show.
        BoardBg obj = Instantiate(Resources.Load<BoardBg>("Prefab/Board/Dynamic/BoardBg"));
        obj.transform.parent = Parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.masterItemid = MasterItemid;
        obj.sprite.m_AtlasName = atlasName;
        obj.sprite.spriteName = spriteName;

        return obj;
    }

    void Awake()
    {
        insList.Add(this);
    }

    void OnDestroy()
    {
        insList.Remove(this);
    }

    public void TapButton()
    {
        // Every registered entry is cleared first, so at most one highlight shows after the tap.
        foreach (var obj in insList)
        {
            obj.isSelected = false;
            obj.OnValidate();
        }

        selected = this;
        isSelected = true;
        
        // The background is copied only when an editor and its board are assigned; otherwise only
        // the highlight changes.
        if(boardEditor != null && boardEditor.editBoard != null)
        {
            boardEditor.editBoard.backGround.m_AtlasName = this.sprite.m_AtlasName;
            boardEditor.editBoard.backGround.spriteName = this.sprite.spriteName;
        }
        
        OnValidate();
    }

    void OnValidate()
    {
        selectedSprite.gameObject.SetActive(isSelected);

    }
}
