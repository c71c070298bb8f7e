/*
 * Implements a draggable board piece that is cloned out of a dock, then either placed freely or
 * nested into a matching container, while counting how many copies are left. Counts move between
 * clones and the root dock entry reached through copyParent. Cloning takes from the source,
 * merging adds to an equal child, and deleting with return-to-dock gives the count back. The mode
 * field decides in OnValidate which colliders, labels and buttons are live, so each mode change is
 * followed by OnValidate. All instances sit in a static registry used for exclusive selection,
 * depth ordering and the placed-element limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoardElement : UIDragDropItem
{
    /// <summary>
    /// Scale checks these against the x component only; for example 2.8 scaled by 0.1 gives 3.08,
    /// which snaps all axes to 3.
    /// </summary>
    public const float SCALE_MAX = 3.0f;
    public const float SCALE_MIN = 0.5f;
    /// <summary>
    /// Parent for free-position elements dropped where no container accepts them.
    /// </summary>
    public static Transform freeElementParent;
    /// <summary>
    /// Holder used while dragging, and also where deleted, deactivated elements are moved.
    /// </summary>
    public static Transform draggingParent;
    /// <summary>
    /// Set by select; for an element in LAYOUT_LIST mode it points at the element that row was
    /// cloned from.
    /// </summary>
    public static BoardElement selected;

    [Header("BoardElement")]
    public UIWidget colder;
    public UIWidget widget;
    public UIWidget colorTarget;
    public UIWidget selectObject;
    public UILabel valueLabel;
    public UILabel valueLabelAmount;
    public UIWidget valueBtns;
    public UISprite plusButton;
    public UISprite minusButton;
    /// <summary>
    /// Copies this element stands for; on a dock entry it is the stock still available, and
    /// OnValidate forces a pin to 1.
    /// </summary>
    public int value;
    /// <summary>
    /// Read from the root element reached through copyParent to build the value/max counter.
    /// </summary>
    public int maxValue;
    [HideInInspector]
    public BoardElement parentElement;
    [SerializeField]
    protected MODE mode;
    public Transform childsParent;
    public long id;
    public MemoryBoard.ElementData.Type type;
    public Color glayColor = Color.gray;
    public MemoryBoard.ElementData.OPTYPE opType = MemoryBoard.ElementData.OPTYPE.CHANGE;

    /// <summary>
    /// When set, a drag from the dock takes the whole remaining stock instead of selectNum copies.
    /// </summary>
    public static bool allMoveFlag = false;
    /// <summary>
    /// Copies a single drag takes from a dock entry; OnClone caps this at the stock and keeps it at
    /// least 1.
    /// </summary>
    public static int selectNum = 1;
    private bool isDraggable = true;
    private Vector3 prevPos;
    private Quaternion prevRot;
    private int draggingSib;
    /// <summary>
    /// Element this one was cloned from; following the chain leads to the dock entry that owns the
    /// shared stock.
    /// </summary>
    public BoardElement copyParent;

    /// <summary>
    /// Deleted elements stay listed because Delete only deactivates them, so every scan here
    /// filters on opType.
    /// </summary>
    public static List<BoardElement> insList = new List<BoardElement>();
    /// <summary>
    /// Run whenever a placement or deletion changes the board.
    /// </summary>
    public static List<EventDelegate> onChangeBoard = new List<EventDelegate>();
    public static List<EventDelegate> onSelect = new List<EventDelegate>();

    /// <summary>
    /// Drag modes are entered only in OnDragDropStart, and OnDragDropRelease leaves them for
    /// EDITTABLE.
    /// </summary>
    public enum MODE
    {
        EDITOR_DOCK = 0,
        LAYOUT_LIST = 1,
        DRAG_DOCK = 2,
        DRAG_BOARD = 3,
        EDITTABLE = 4,
        NON_EDITTABLE = 5,
        NONE = EDITOR_DOCK,         // 未配置（ドック内）の別名
        NOT_PLACING = EDITOR_DOCK,  // 未配置（ドック内）の別名
    }
    
    public static int GetMaxDepth()
    {
        // Only placed, free-position, not deleted elements count. The result stays int.MinValue
        // when none qualify, and with the base GetDepth every element reports 0.
        var depth = int.MinValue;
                
        foreach (var element in insList.ToArray())
        {
            if( element.GetMode() != MODE.EDITOR_DOCK
                && element.GetMode() != MODE.LAYOUT_LIST
                && element.isFreePosType()
                && element.opType != MemoryBoard.ElementData.OPTYPE.DELETE 
                && depth < element.GetDepth())
            {
                depth = element.GetDepth();
            }
        }

        return depth;
    }

    public void tapSelect()
    {
        // Dock entries are not selectable by tap; only free-position elements outside the dock
        // are.
        if(isFreePosType() && GetMode() != MODE.EDITOR_DOCK)
        {
            select();
        }
    }

    public void select()
    {
        if(isFreePosType())
        {
            // Hides highlights and +/- buttons on every registered element first; valueBtns must
            // be assigned wherever selectObject is.
            foreach (var element in insList)
            {
                if (element.selectObject != null)
                {
                    element.selectObject.gameObject.SetActive(false);
                    element.valueBtns.gameObject.SetActive(false);
                }
            }

            var depth = GetMaxDepth();

            // A layout list row selects the placed element it was cloned from and shows its own
            // +/- buttons, so the row and the placed copy highlight together.
            if (mode == MODE.LAYOUT_LIST)
            {
                selected = this.copyParent;
                this.valueBtns.gameObject.SetActive(true);
                this.selectObject.gameObject.SetActive(true);
                selected.selectObject.gameObject.SetActive(true);
                selected.selectObject.depth = depth + 1;
            }
            else
            {
                selected = this;
                selectObject.gameObject.SetActive(true);
                // A placed element's highlight goes one above the topmost placed element.
                selectObject.depth = GetMaxDepth() + 1;
            }

            if (selected.colder != null)
            {
                selected.colder.depth = depth + 1;
            }

            // Listeners run after selected is updated, so they can read it.
            EventDelegate.Execute(onSelect);
        }
    }

    public void PlusNum()
    {
        AddNum(1);
    }

    public void MinusNum()
    {
        AddNum(-1);
    }

    /// <summary>
    /// Moves add copies out of the root stock into copyParent and this row, or back for a negative
    /// add; copyParent must be set. The move is refused if the stock would go negative or
    /// copyParent would drop below 1. With stock 2 and copyParent 1, add 1 gives stock 1 and
    /// copyParent 2, while add -1 is refused.
    /// </summary>
    public void AddNum(int add)
    {
        if (GetTopParent(this).value - add >= 0 && copyParent.value + add >= 1)
        {
            GetTopParent(this).value -= add;
            copyParent.value += add;
            this.value += add;
            GetTopParent(this).OnValidate();
            copyParent.OnValidate();
            this.OnValidate();
        }
        
        // Every layout list row is refreshed even when the move was refused, since each row's
        // counter and plus button read the shared root stock.
        foreach (var obj in insList)
        {
            if(obj.mode == MODE.LAYOUT_LIST)
            {
                obj.OnValidate();
            }
        }
    }

    public void Scale(float value)
    {
        // Scaling multiplies the current scale, so repeated small steps compound.
        transform.localScale *= 1.0f + value;

        if (transform.localScale.x >= SCALE_MAX)
        {
            transform.localScale = Vector3.one * SCALE_MAX;
        }
        else if (transform.localScale.x <= SCALE_MIN)
        {
            transform.localScale = Vector3.one * SCALE_MIN;
        }
    }

    public void Rotate(float value)
    {
        // Turns about the local Z axis by value degrees.
        transform.Rotate(new Vector3(0, 0, value));
    }

    public void SetMode(MODE to)
    {
        mode = to;
        // Refreshes colliders, labels and buttons so they match the new mode at once.
        OnValidate();
    }

    public MODE GetMode()
    {
        return mode;
    }

    public virtual void SetParent(BoardElement parent)
    {
        // A null parent leaves the element where it is.
        if (parent == null)
        {
            return;
        }

        // Assigning transform.parent keeps the world pose, so the local pose is saved and restored
        // to keep the same offset under the new parent.
        var localPos = transform.localPosition;
        var localScale = transform.localScale;
        var localRot = transform.localRotation;

        transform.parent = parent.childsParent;
        // Draws one level above the new parent.
        SetDepth(parent.GetDepth() + 1);

        parentElement = parent;

        transform.localPosition = localPos;
        transform.localScale = localScale;
        transform.localRotation = localRot;
    }

    public virtual void SetDepth(int d)
    {
        if (this.colder != null)
        {
            colder.depth = d;
        }
    }

    /// <summary>
    /// GetMaxDepth and SetParent read this value.
    /// </summary>
    public virtual int GetDepth()
    {
        return 0;
    }

    public virtual MemoryBoard.ElementData GetData()
    {
        return null;
    }

    /// <summary>
    /// FindChild treats two elements with equal strings here as the same item when merging drops.
    /// </summary>
    public virtual string GetCompId()
    {
        return id.ToString();
    }

    /// <summary>
    /// Called by SetOpTypeChilds; this version keeps the current id.
    /// </summary>
    public virtual long GetNewId()
    {
        return this.id;
    }
    
    /// <summary>
    /// The dock greys out entries once this count reaches 18.
    /// </summary>
    public int GetBoardElementNum()
    {
        int num = 0;
        foreach (var element in insList.ToArray())
        {
            if (element.GetMode() != MODE.EDITOR_DOCK
                && element.GetMode() != MODE.LAYOUT_LIST 
                && element.isFreePosType()
                && element.opType != MemoryBoard.ElementData.OPTYPE.DELETE)
            {
                num++;
            }
        }
        return num;
    }

    public virtual void OnValidate()
    {
        // A pin always stands for exactly one copy.
        if (type == MemoryBoard.ElementData.Type.PIN)
        {
            this.value = 1;
        }

        switch (mode)
        {
            case MODE.EDITOR_DOCK:
                // Dock entries clone on drag so the entry itself stays in the vertically scrolling
                // list.
                cloneOnDrag = true;
                GetComponent<UIDragScrollView>().enabled = true;
                GetComponent<BoxCollider>().enabled = true;
                this.restriction = Restriction.Vertical;

                if (valueLabel != null)
                {
                    valueLabel.gameObject.SetActive(true);
                }
                if (valueLabelAmount != null)
                {
                    valueLabelAmount.gameObject.SetActive(false);
                }
                if (valueBtns != null)
                {
                    valueBtns.gameObject.SetActive(false);
                }

                if (colorTarget != null)
                {
                    colorTarget.color = Color.white;
                }

                isDraggable = true;

                // Non-pin dock entries turn grey and undraggable when 18 or more elements are
                // placed or no stock is left; StartDragging checks isDraggable.
                if (type != MemoryBoard.ElementData.Type.PIN)
                {
                    if (GetBoardElementNum() >= 18 || value < 1)
                    {
                        if (colorTarget != null)
                        {
                            colorTarget.color = glayColor;
                        }
                        isDraggable = false;
                    }
                }

                break;
            case MODE.LAYOUT_LIST:
                // Layout list rows scroll but never start a drag, and show the value/max counter
                // instead of the +N badge.
                cloneOnDrag = false;
                GetComponent<UIDragScrollView>().enabled = true;
                GetComponent<BoxCollider>().enabled = true;
                restriction =Restriction.Vertical;

                
                if (valueLabel != null)
                {
                    valueLabel.gameObject.SetActive(false);
                }
                if (valueLabelAmount != null)
                {
                    valueLabelAmount.gameObject.SetActive(true);
                }

                if (colorTarget != null)
                {
                    colorTarget.color = Color.white;
                }

                isDraggable = false;
                
                break;
            case MODE.EDITTABLE:
                // Both branches turn cloning off, so a placed element always moves itself rather
                // than a copy.
                if (value <= selectNum)
                {
                    cloneOnDrag = false;
                }
                else if (value > selectNum)
                {
                    cloneOnDrag = false;
                }
                
                // A count of zero or below removes the element; the rest of this case still runs
                // on the now inactive object.
                if(value <= 0)
                {
                    Delete();
                }

                GetComponent<UIDragScrollView>().enabled = false;
                GetComponent<BoxCollider>().enabled = true;
                restriction = Restriction.None;
                

                if (valueLabel != null)
                {
                    valueLabel.gameObject.SetActive(true);
                }
                if (valueLabelAmount != null)
                {
                    valueLabelAmount.gameObject.SetActive(false);
                }
                if (colorTarget != null)
                {
                    colorTarget.color = Color.white;
                }if (valueBtns != null)
                {
                    valueBtns.gameObject.SetActive(false);
                }
                
                break;
            case MODE.NON_EDITTABLE:
                // With the collider off, the element ignores taps and drags.
                cloneOnDrag = false;
                GetComponent<UIDragScrollView>().enabled = false;
                GetComponent<BoxCollider>().enabled = false;

                if (valueLabel != null)
                {
                    valueLabel.gameObject.SetActive(true);
                }
                if (valueLabelAmount != null)
                {
                    valueLabelAmount.gameObject.SetActive(false);
                }
                if (colorTarget != null)
                {
                    colorTarget.color = Color.white;
                }if (valueBtns != null)
                {
                    valueBtns.gameObject.SetActive(false);
                }
                break;
            case MODE.DRAG_DOCK:
            case MODE.DRAG_BOARD:
                // While an element is dragged its collider and scroll handling stay off and its
                // labels are hidden; OnDragDropRelease turns input back on.
                cloneOnDrag = false;
                GetComponent<UIDragScrollView>().enabled = false;
                GetComponent<BoxCollider>().enabled = false;

                if (valueLabel != null)
                {
                    valueLabel.gameObject.SetActive(false);
                }
                if (valueLabelAmount != null)
                {
                    valueLabelAmount.gameObject.SetActive(false);
                }
                if (colorTarget != null)
                {
                    colorTarget.color = Color.white;
                }if (valueBtns != null)
                {
                    valueBtns.gameObject.SetActive(false);
                }
                break;
        }

        // The minus button greys at one copy or for a pin, and the +N badge is hidden since there
        // is no extra copy to show.
        if (value <= 1 || type == MemoryBoard.ElementData.Type.PIN)
        {
            if (minusButton != null)
            {
                minusButton.color = glayColor;
            }
            if (valueLabel != null)
            {
                valueLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            if (minusButton != null)
            {
                minusButton.color = Color.white;
            }
        }

        if (valueLabel != null)
        {
            // Shows copies beyond the first: a value of 3 reads +2.
            valueLabel.text ="+" + (value - 1).ToString();
        }

        if(valueLabelAmount != null)
        {
            // The plus button follows the shared root stock; plusButton must be assigned wherever
            // valueLabelAmount is. With value 2 and a root maxValue of 5 the text reads 2/5, and
            // when the stock is empty NGUI colour tags show the value in red.
            if(GetTopParent(this).value > 0)
            {
                plusButton.color = Color.white;
                valueLabelAmount.text = value + "/" + GetTopParent(this).maxValue;
            }
            else
            {
                plusButton.color = glayColor;
                valueLabelAmount.text = "[ff0000]"+value + "[-]/" + GetTopParent(this).maxValue;
            }
        }
    }

    protected override void OnClone(GameObject original)
    {
        // Runs on the new copy with the dragged source; the copy is selected before its count is
        // set.
        select();

        var element = original.GetComponent<BoardElement>();
        if (element)
        {
            // With selectNum 1 and a source holding 4, the copy gets 1 and 3 stay; with
            // allMoveFlag the copy takes all 4 and the source drops to 0, which greys it in the
            // dock.
            var moveCount = selectNum;
            if(allMoveFlag)
            {
                moveCount = int.MaxValue;
            }
            
            if( moveCount > element.value)
            {
                moveCount = element.value;
            }

            if(moveCount < 1)
            {
                moveCount = 1;
            }
            
            value = moveCount;
            OnValidate();
            element.value -= value;
            element.OnValidate();
            // The copy and all nested children are marked NEW and take ids from GetNewId.
            SetOpTypeChilds(this, MemoryBoard.ElementData.OPTYPE.NEW);
            // Links the copy to the root of the source's chain so later returns and AddNum act on
            // the dock's stock.
            copyParent = GetTopParent(element);
        }
    }

    public static void SetOpTypeChilds(BoardElement element, MemoryBoard.ElementData.OPTYPE optype )
    {
        // Recurses through childsParent, so a whole nested subtree gets the same operation type.
        element.opType = optype;
        element.id = element.GetNewId();
        if (element.childsParent != null && element.childsParent.childCount > 0)
        {
            foreach (Transform child in element.childsParent)
            {
                var childElement = child.GetComponent<BoardElement>();
                if (childElement != null)
                {
                    SetOpTypeChilds(childElement, optype);
                }
            }
        }
    }

    /// <summary>
    /// Follows copyParent links to an element without one; an element never cloned is its own top.
    /// </summary>
    public static BoardElement GetTopParent(BoardElement element)
    {
        if (element.copyParent != null)
        {
            return GetTopParent(element.copyParent);
        }

        return element;
    }

    public void Awake()
    {
        base.Awake();
        insList.Add(this);
    }

    public void OnDestroy()
    {
        insList.Remove(this);
    }

    public override void StartDragging()
    {
        // Only one item may be dragged at a time, and greyed dock entries cannot start a drag.
        if (UIDragDropItem.draggedItems.Count <= 0)
        {
            if (isDraggable)
                {
                    base.StartDragging();
                }
        }
    }

    protected override void OnDragDropStart()
    {
        prevPos = this.transform.localPosition;
        prevRot = this.transform.localRotation;

        // The sibling index is saved so an element dropped back on free space returns to its old
        // place among its siblings.
        if (draggingParent != null)
        {
            this.draggingSib = this.transform.GetSiblingIndex();
            this.transform.parent = draggingParent;
        }

        // Only dock and editable elements switch to a drag mode; other modes keep theirs.
        switch (mode)
        {
            case MODE.EDITOR_DOCK:
                mode = MODE.DRAG_DOCK;
                transform.localScale = transform.localScale * 1.0f;
                OnValidate();
                break;
            case MODE.EDITTABLE:
                mode = MODE.DRAG_BOARD;
                OnValidate();
                break;
        }
        base.OnDragDropStart();
    }

    /// <summary>
    /// Returns the first not deleted child whose GetCompId matches; childsParent must be assigned.
    /// </summary>
    public bool FindChild(BoardElement element, out BoardElement outElement)
    {
        outElement = null;
        foreach (Transform child in childsParent)
        {
            var childElement = child.GetComponent<BoardElement>();
            if (childElement != null )
            {
                if (childElement.opType != MemoryBoard.ElementData.OPTYPE.DELETE)
                {
                    if (childElement.GetCompId() == element.GetCompId())
                    {
                        outElement = childElement;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void ReplaceChilds(BoardElement b)
    {
        // b's children are listed before anything moves, so children sent into b are not carried
        // back by the second loop.
        List<Transform> myChilds = new List<Transform>();
        foreach (Transform child in b.childsParent)
        {
            myChilds.Add(child);
        }

        foreach (Transform child in childsParent)
        {
            var childElement = child.GetComponent<BoardElement>();
            if (childElement != null)
            {
                childElement.SetParent(b);
            }
            else
            {
                child.transform.parent = b.childsParent;
            }
        }

        foreach (Transform child in myChilds)
        {
            var childElement = child.GetComponent<BoardElement>();
            if (childElement != null)
            {
                childElement.SetParent(this);
            }
            else
            {
                child.transform.parent = this.childsParent;
            }
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // Turns input back on for the first of button, collider or 2D collider that exists.
        if (mButton != null)
        {
            mButton.isEnabled = true;
        }
        else if (mCollider != null)
        {
            mCollider.enabled = true;
        }
        else if (mCollider2D != null)
        {
            mCollider2D.enabled = true;
        }

        // The target is the nearest container above the hit surface, and it counts only if it also
        // has a BoardElement.
        UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        BoardElement boardElement = null;
        if (container!= null)
        {
            boardElement = container.GetComponent<BoardElement>();
        }

        // isCorrectContainer admits only pins onto ElementMemory containers, and the target must
        // be in neither EDITOR_DOCK nor DRAG_DOCK.
        if (container != null && isCorrectContainer(container) && boardElement != null && boardElement.mode != MODE.EDITOR_DOCK && boardElement.mode != MODE.DRAG_DOCK)
        {
            // If the target already has children, an equal child absorbs this count and this
            // element is removed. Otherwise, if the old parent has nothing left, the two swap
            // children. Otherwise the target's children are deleted and their counts go back to
            // the dock.
            if (boardElement.childsParent.childCount > 0)
            {
                BoardElement outElement = null;
                if (boardElement.FindChild(this, out outElement) == true)
                {
                    if (outElement != null)
                    {
                        outElement.value += value;
                        outElement.OnValidate();
                    }
                    Delete(false);
                }
                else if(parentElement != null && parentElement.GetChilds().Count <= 0)
                {
                    parentElement.ReplaceChilds(boardElement);
                }
                else
                {
                    foreach (Transform child in ChildList(boardElement.childsParent))
                    {
                        var childElement = child.GetComponent<BoardElement>();
                        if (childElement != null)
                        {
                            if (childElement.opType != MemoryBoard.ElementData.OPTYPE.DELETE)
                            {
                                childElement.Delete(true);
                            }
                        }
                    }
                }
            }

            this.SetParent(boardElement);
            // Only a new piece from the dock changes the set of placed elements, so only then is
            // onChangeBoard fired here.
            if(mode == MODE.DRAG_DOCK)
            {
                EventDelegate.Execute(onChangeBoard);
            }
            mode = MODE.EDITTABLE;
            transform.localScale = Vector3.one;
            OnValidate();

            // The final parent is the container's reparent target when set, with the element
            // centred at z -10 and no rotation.
            mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
            mTrans.localPosition = new Vector3(0, 0, -10);
            mTrans.localRotation = Quaternion.identity;
        }
        else if (isFreePosType())
        {
            // New pieces go last among their siblings, while moved pieces return to their saved
            // index.
            mTrans.parent = freeElementParent;
            parentElement = null;
            if (mode == MODE.DRAG_DOCK)
            {
                transform.SetSiblingIndex(transform.parent.childCount);
                EventDelegate.Execute(onChangeBoard);
            }
            else
            {
                transform.SetSiblingIndex(draggingSib);
            }
            mode = MODE.EDITTABLE;
            OnValidate();
        }
        else
        {
            // A drop anywhere else gives the count back to the source and removes the element.
            if (copyParent != null)
            {
                copyParent.value +=  this.value;
                copyParent.OnValidate();
            }
            Delete(false);
            mTrans.parent = mParent;
        }

        // Cached parent, grid and table are refreshed from the new position so the enclosing
        // layout repositions.
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);

        NGUITools.MarkParentAsChanged(gameObject);

        // Notify the table and grid that something has changed
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
        OnDragDropEnd();
    }

    public List<BoardElement> GetChilds()
    {
        // Never null: an element without childsParent gets an empty list, and deleted children are
        // skipped.
        var childs = new List<BoardElement>();
        if (childsParent == null)
        {
            return childs;
        }
        foreach (Transform child in childsParent)
        {
            var childElement = child.GetComponent<BoardElement>();
            if (childElement != null)
            {
                if (childElement.opType != MemoryBoard.ElementData.OPTYPE.DELETE)
                {
                    childs.Add(childElement);
                }
            }
        }

        return childs;
    }

    /// <summary>
    /// Deletion only marks the element, moves it under draggingParent and deactivates it, so it
    /// stays registered and DELETE checks filter it out. With isBackDock the count goes back to
    /// copyParent.
    /// </summary>
    public void Delete(bool isBackDock=false)
    {
        opType = MemoryBoard.ElementData.OPTYPE.DELETE;

        this.transform.parent = draggingParent;
        this.gameObject.SetActive(false);

        if (isBackDock && copyParent != null)
        {
            copyParent.value += this.value;
            copyParent.OnValidate();
        }

        if (childsParent != null)
        {
            // Walks a copy because reparenting children changes childsParent; each child is
            // deleted with the same isBackDock.
            foreach (Transform child in ChildList(childsParent))
            {
                var childElement = child.GetComponent<BoardElement>();
                child.transform.parent = draggingParent;
                child.gameObject.SetActive(false);
                if (childElement != null)
                {
                    childElement.Delete(isBackDock);
                }
            }
        }

        // Fires once per deleted element, so a parent with two childless children notifies three
        // times.
        EventDelegate.Execute(onChangeBoard);
    }

    protected bool isCorrectContainer(UIDragDropContainer obj)
    {
        // Every type except pin returns false.
        switch (type)
        {
            case MemoryBoard.ElementData.Type.PIN:
                return (obj.GetComponent<ElementMemory>() != null);
        }
        return false;
    }

    public bool isFreePosType()
    {
        // Stickers and memories may rest anywhere on the board; other types need a container.
        switch (type)
        {
            case MemoryBoard.ElementData.Type.STICKER:
            case MemoryBoard.ElementData.Type.MEMORY:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Snapshot of the children, so callers can reparent them while walking the list.
    /// </summary>
    private static List<Transform> ChildList(Transform parent)
    {
        var list = new List<Transform>();
        foreach (Transform child in parent)
        {
            list.Add(child);
        }
        return list;
    }
}
