/*
 * Runs the editing overlay for a memory board. Create builds the memory, pin and background docks
 * from the data it is given, links each element already on the board to its dock original and
 * deducts the count it uses, then shows the editor and hides the board. While the editor is open,
 * Update and FixedUpdate handle the layout tab that follows a finger, the placement feedback for
 * the selected element, and two-finger scaling and rotation. UI buttons call tapBtn, tapTab and
 * tapSchoolButton. The editor and the elements share state through static fields on BoardElement,
 * such as selected, insList and allMoveFlag. SaveBoardElements posts the board's element list as a
 * form, and ReloadMemoryList rebuilds the docks in place without discarding edits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MemoryBoardEditor : TweenWindow {
    /// <summary>
    /// Filter label text meaning no school filter. It is shown at start and whenever the school
    /// cycle reaches a key that has no school master entry.
    /// </summary>
    private const string FILLTER_ALL = "すべて";

    /// <summary>
    /// Local x offset of the layout panel. Update adds it after moving the panel to the finger, and
    /// layoutTabRelease compares the panel's local x against it to choose the slide direction.
    /// </summary>
    private const float LAYOUTTAB_CENTER = 350.0f;
    /// <summary>
    /// Per-press step for the scale buttons. The _TAP pair below is applied per pixel or degree of
    /// two-finger movement instead.
    /// </summary>
    private const float SCALE_SPEED = 0.05f;
    private const float ROTATE_SPEED = 2.0f;
    private const float SCALE_SPEED_TAP = 0.005f;
    private const float ROTATE_SPEED_TAP = 2.0f;
    public const int ELEMENT_MAX = 18;
	/// <summary>
	/// World-space bounds used by isCorrectPos. X is symmetric, ±0.55, while Y runs from -0.3 up to
	/// 0.8.
	/// </summary>
	private const float MAX_X = 0.55f;
	private const float MIN_X = -0.55f;
	private const float MAX_Y = 0.8f;
	private const float MIN_Y = -0.3f;	
	private const float SCROLL_OFFSET = 40.0f;
	
    /// <summary>
    /// Board being edited. Create assigns it, and Start, Show, Hide and saving all read it, so
    /// Create must run before the editor is used.
    /// </summary>
    public MemoryBoard editBoard;

    public UIPanel dragPanel;               // 当たり判定用の透明なパネル
    public UILabel selectNumLabel;
    public UILabel schoolFillterLabel;      // 学校表示フィルター文字列
    public UILabel elementMaxNumLabel;    // 配置可能な思い出の数
    public UILabel elementNowNumLabel;   // 現在ボードに設置中の思い出の数

    [Space]
    public UIButton memoryTab;
    public GameObject memoryPanel;
    public UIGrid memoryGrid;
    public UIScrollView memoryScroll;

    [Space]
    public UIButton pinTab;
    public GameObject pinPanel;
    public UIGrid pinGrid;
    public UIScrollView pinScroll;

    [Space]
    public UIButton bgTab;
    public GameObject bgPanel;
    public UIGrid bgGrid;
    public UIScrollView bgScroll;

    [Space]
    public TweenTogglePos layoutPanelTween;
    public UIGrid layoutGrid;
    public UIScrollView layoutScroll;
    public UIScrollBar layoutScrollBar;

    [Space]
    public UIPanel FillterBtnPanel;

    /// <summary>
    /// Counts memories per school id, one count per set character, so a memory with two characters
    /// from one school adds 2. Because the list is sorted, the int.MinValue entry added after
    /// building always sits at index 0.
    /// </summary>
    public SortedList<int, int> schoolList = new SortedList<int, int>();
    /// <summary>
    /// Horizontal scroll bar position remembered per filter key, with -1 standing for the
    /// unfiltered view, so each filter reopens where it was left.
    /// </summary>
    public Dictionary<int, float> schoolScrollValue = new Dictionary<int, float>();
    /// <summary>
    /// Index into schoolList.Keys that the next tap on the school button selects. It starts at 1 so
    /// the first tap skips the int.MinValue entry at index 0.
    /// </summary>
    private int nowSelectedSchoolNo = 1;
    private int prevSelectedSchoolId = 1;
    
    /// <summary>
    /// Memory dock items only. dockList below holds these same objects plus the pin dock items.
    /// </summary>
    private List<ElementMemory> dockMemoryList = new List<ElementMemory>();
    private List<BoardElement> dockList = new List<BoardElement>();

    /// <summary>
    /// True between layoutTabPress and layoutTabRelease. While it is set, Update moves the layout
    /// panel with the first touch.
    /// </summary>
    private bool layoutFollow = false;
    /// <summary>
    /// Panel world x recorded each frame before the follow move, so on release the difference to
    /// the current x shows which way the panel last moved.
    /// </summary>
    private float layoutPrevPosX = 0.0f;

    /// <summary>
    /// False on the first FixedUpdate with two touches. That first step only records the baseline
    /// distance and angle, so the selected element does not jump by the gap from an earlier
    /// gesture.
    /// </summary>
    private bool onMulTap = false;
    private float prevTapDistance = 0.0f;
    private float prevTapAngle = 0.0f;

    // 設置を許可する範囲(おいては駄目な場所)を算出する個所
    public static bool isCorrectPos(BoardElement element, bool bRepos)
    {
      // Clamps a copy of the element's world position into the MAX/MIN box and tints the element
      // grey when any axis was out of range, or white otherwise. The clamped position is written
      // back only when bRepos is true. Example: with position (0.7, 0.1), pos becomes (0.55, 0.1),
      // the element turns grey and false is returned. A null element returns false without any
      // tinting.
      if (element == null)
      {
        return false;
      }

      bool isCorrect = true;
      Vector3 pos = element.transform.position;
      
      // X座標が右端左端を超えていないか
      if( element.transform.position.x > MAX_X )
      {
        pos.Set(MAX_X, pos.y, pos.z);
        isCorrect = false;
      }
      if( element.transform.position.x < MIN_X )
      {
        pos.Set(MIN_X, pos.y, pos.z);
        isCorrect = false;
      }

      // Y座標のチェック
      if( element.transform.position.y > MAX_Y )
      {
        pos.Set(pos.x, MAX_Y, pos.z);
        isCorrect = false;
      }
      if( element.transform.position.y < MIN_Y )
      {
        pos.Set(pos.x, MIN_Y, pos.z);
        isCorrect = false;
      }

      if( isCorrect == false )
      {
        // The grey colour is read from BoardElement.selected, not from the element passed in, so a
        // selected element must exist whenever an out-of-range element is checked.
        element.colorTarget.color = BoardElement.selected.glayColor;
      }
      else
      {
        element.colorTarget.color = Color.white;
      }
      
      // 座標を置き換える必要がある場合は置き換えておく
      if( bRepos ) element.transform.position = pos;
      return isCorrect;
    }

    /// <summary>
    /// Instantiates the editor prefab beside the board, then builds the three docks. It then walks
    /// the board's current elements, counts the free-position ones toward ELEMENT_MAX and subtracts
    /// each element's value from its dock original. Finally it shows itself and resets
    /// multi-select. The memory and pin loops index into dictionaries, so every pin's itemID must
    /// be present in AppMgr.userData.itemValueList, or the indexer throws.
    /// </summary>
    public static MemoryBoardEditor Create(MemoryBoard board
                                            , Dictionary<int, MemoryData> memoryList
                                            , List<MasterDataItem> pinList
                                            , List<MasterDataItem> bgList)
    {
		// 生成
		MemoryBoardEditor editor = Instantiate(Resources.Load<MemoryBoardEditor>("Prefab/Board/Dynamic/MemoryBoardEditor"));
		// The editor is placed as a sibling of the board under the same parent, with unit scale
		// and zero offset.
		editor.transform.parent = board.transform.parent;
		editor.transform.localScale = Vector3.one;
		editor.transform.localPosition = Vector3.zero;

        editor.editBoard = board;

        editor.elementMaxNumLabel.text = "/" + ELEMENT_MAX;

        // Static parents used by every BoardElement: dragged items are moved under the transparent
        // drag panel, and freely placed items go under the board's element parent.
        BoardElement.draggingParent = editor.dragPanel.transform;
        BoardElement.freeElementParent = editor.editBoard.elementParent;

        // キャラステータスの参照を逆転
        Dictionary<int, CharaData> charaDic = new Dictionary<int, CharaData>();
        foreach (CharaData charaData in AppMgr.charaDataList.Values)
        {
            if (!charaDic.ContainsKey(charaData.masterCharaId))
            {
                charaDic.Add(charaData.masterCharaId, charaData);
            }
        }

		// 思い出アイテムの内部データ、表示UIを作成
		foreach( MemoryData data in memoryList.Values)
		{
            MemoryBoard.MemoryElemenData element = new MemoryBoard.MemoryElemenData();

			element.masterMemoryid = data.masterMemoryID;
			element.userMemoryId = data.userMemoryID;
			element.direction	= (int)data.direction;
			element.type = MemoryBoard.ElementData.Type.MEMORY;
			element.opType = MemoryBoard.ElementData.OPTYPE.NEW;
			element.scl = Vector3.one;
			// Near-maximum depth, so dock memories draw above other widgets.
			element.depth = int.MaxValue - 5;
			element.id = data.userMemoryID;

            ElementMemory memory = ElementMemory.Create(editor.memoryGrid.transform
                                                        , element
                                                        , BoardElement.MODE.EDITOR_DOCK
                                                        , data.addition + 1);

            // Each of the six character slots counts only when it is non-zero and the character is
            // known; unknown ids are skipped silently.
            if(data.setCharaId1 != 0 && charaDic.ContainsKey(data.setCharaId1))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId1].schoolType);
            }
            if(data.setCharaId2 != 0 && charaDic.ContainsKey(data.setCharaId2))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId2].schoolType);
            }
            if(data.setCharaId3 != 0 && charaDic.ContainsKey(data.setCharaId3))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId3].schoolType);
            }
            if(data.setCharaId4 != 0 && charaDic.ContainsKey(data.setCharaId4))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId4].schoolType);
            }
            if(data.setCharaId5 != 0 && charaDic.ContainsKey(data.setCharaId5))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId5].schoolType);
            }
            if(data.setCharaId6 != 0 && charaDic.ContainsKey(data.setCharaId6))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId6].schoolType);
            }

            // Memories go into both lists: dockList is used for count deduction and destruction,
            // and dockMemoryList for filtering and the effect toggle in Update.
            editor.dockList.Add(memory);
            editor.dockMemoryList.Add(memory);

            foreach (int schoolId in memory.schoolIds)
            {
                if (editor.schoolList.ContainsKey(schoolId))
                {
                    editor.schoolList[schoolId]++;
                }
                else
                {
                    editor.schoolList.Add(schoolId, 1);
                }
            }
        }
        editor.schoolFillterLabel.text = FILLTER_ALL;
        // Sentinel key at index 0 of the sorted list. Cycling the school button wraps onto it, and
        // when it has no school master entry the view falls back to all memories.
        editor.schoolList.Add(int.MinValue, 0);

        // ボードのピン(小物)の内部データ、表示UIを作成
        foreach(MasterDataItem item in pinList)
        {
            MemoryBoard.AtlasElementData element = new MemoryBoard.AtlasElementData();
            
            element.masterItemId = item.itemID;
            element.atlasName = item.atlasName;
            element.spriteName = item.spriteName;
            // The dock shows the item icon from AtlasItemIcon. The ToString("000") format
            // zero-pads the icon id to three digits, so icon 7 becomes item_007, while the placed
            // element uses atlasName and spriteName.
            element.dockAtlasName = "AtlasItemIcon";
            element.dockSpriteName = "item_" + item.iconID.ToString("000");

            element.type = MemoryBoard.ElementData.Type.PIN;
            element.opType = MemoryBoard.ElementData.OPTYPE.NEW;
            element.scl = new Vector3(1.0f, 1.0f);
            element.depth = 7;
            element.id = item.itemID;

            int value = AppMgr.userData.itemValueList[item.itemID];

            ElementAtlas atlas = ElementAtlas.Create(editor.pinGrid.transform
                                                    , element
                                                    , BoardElement.MODE.EDITOR_DOCK
                                                    , value);
            editor.dockList.Add(atlas);
        }

        // ボードの背景素材の内部データ、表示UIを作成
        foreach(MasterDataItem item in bgList)
        {
           // Backgrounds are created straight under bgGrid and are not added to dockList, so they
           // take no part in count deduction.
           BoardBg.Create(editor.bgGrid.transform
                            , item.itemID
                            , item.atlasName
                            , item.spriteName);
        }
        BoardBg.boardEditor = editor;
        
        // ボードに設置してあるOBJから数値を控除
        int nowNum = 0;
        // Every board element whose GetCompId matches a dock item is linked to it through
        // copyParent and reduces that dock item's value. Example: a pin with value 5 and two
        // placed copies of value 1 each ends at 3. OnValidate is then called so the dock refreshes
        // its display.
        foreach(BoardElement element in editor.editBoard.GetNowElementList())
        {
            // Only free-position elements count toward the ELEMENT_MAX total shown in the label.
            if(element.isFreePosType())
            {
                ++nowNum;
            }
            foreach(BoardElement origin in editor.dockList)
            {
                if(element.GetCompId() == origin.GetCompId())
                {
                    element.copyParent = origin;
                    origin.value -= element.value;
                    origin.OnValidate();
                }
            }
        }
        // At 18 or more placed elements, the NGUI colour tag [ff0000] renders the count in red;
        // the tag does not block further placement.
        if(nowNum >= ELEMENT_MAX)
        {
            editor.elementNowNumLabel.text = "[ff0000]" + nowNum.ToString();
        }
        else
        {
            editor.elementNowNumLabel.text = nowNum.ToString();
        }

		// 直近に獲得した思い出を前に表示
		editor.memoryGrid.onCustomSort = sortComparison;

        editor.memoryScroll.ResetPosition();
        editor.pinScroll.ResetPosition();

		editor.Show ();

        // Scroll views and grids are reset again after half a second, in addition to the immediate
        // reset above.
        editor.Invoke("ResetScrollPos", 0.5f);

        // 複数選択を折って表示を更新
        BoardElement.allMoveFlag = false;
        editor.selectNumLabel.text = "OFF";
        foreach(BoardElement element in BoardElement.insList)
        {
            element.OnValidate();
        }

        return editor;
    }

    // Use this for initialization
    void Start()
    {
        // Dock memories start out deletable; layoutTabRelease turns this off while the layout list
        // is open.
        ElementMemory.isDeletable = true;

        // ボードの配置物の状態が更新された場合はレイアウトも更新する
        EventDelegate.Add(BoardElement.onChangeBoard, layoutListUpdate);
        // 選択した思い出を前面に表示する
        EventDelegate.Add(BoardElement.onSelect, editBoard.UpdateElementDepth);

        layoutPrevPosX = layoutPanelTween.transform.position.x;
    }

    // Update is called once per frame
    void Update ()
    {
        // 思い出が一定以上左にあったら演出を消す
        foreach (ElementMemory memory in dockMemoryList)
        {
            // Shows the addition effect only while its memory is within world x -1 to 1, so
            // effects scrolled out of view are hidden. Example: a memory at x -1.2 has its effect
            // deactivated.
            if (memory == null || memory.additionEffect == null)
            {
                continue;
            }
            if (memory.transform.position.x < -1.0f)
            {
                memory.additionEffect.gameObject.SetActive(false);
            }
            else if (memory.transform.position.x > 1.0f)
            {
                memory.additionEffect.gameObject.SetActive(false);
            }
            else
            {
                memory.additionEffect.gameObject.SetActive(true);
            }
        }

        // Recorded before the follow move, so after this frame the difference reflects only the
        // movement applied by the finger.
        layoutPrevPosX = layoutPanelTween.transform.position.x;
        
        // ボタンのタッチでパネルをスライドさせる処理
		if (layoutFollow && Input.touchCount > 0)
        {
			Touch touch = Input.GetTouch (0);
			// Puts the panel's world x under the first touch, then shifts it right by
			// LAYOUTTAB_CENTER in local units so the panel keeps that offset from the finger.
			Vector3 vec = UICamera.currentCamera.ScreenToWorldPoint (touch.position);
			layoutPanelTween.transform.position = new Vector3 (vec.x, layoutPanelTween.transform.position.y, layoutPanelTween.transform.position.z);
            layoutPanelTween.transform.localPosition += new Vector3(LAYOUTTAB_CENTER, 0.0f, 0.0f);
        }

        // 選択しているものが配置可能な状態か更新
        isCorrectPos(BoardElement.selected, false);
    }

    /// <summary>
    /// Toggles moving all selected elements at once. selectNum becomes int.MaxValue when on and 1
    /// when off, and every element revalidates to show the new state.
    /// </summary>
    public void tapChangeMoveNumButton()
    {
        BoardElement.allMoveFlag = !BoardElement.allMoveFlag;
        if(BoardElement.allMoveFlag)
        {
            selectNumLabel.text = "ON";
            BoardElement.selectNum = int.MaxValue;
        }
        else
        {
            selectNumLabel.text = "OFF";
            BoardElement.selectNum = 1;
        }
        foreach(BoardElement element in BoardElement.insList)
        {
            element.OnValidate();
        }
    }

    // 2本指で回転と拡大
    public void FixedUpdate()
    {
        // Any ongoing drags are dropped onto the board first, so the pinch does not also drag.
        // Touch 0 and touch 1 then give a distance and an angle whose change since the previous
        // step drives the element.
        if (Input.touchCount >= 2 && BoardElement.selected != null)
        {
            DragElementDrop();
            var touchPos0 = Input.touches.Length > 0 ? Input.touches[0].position : Vector2.zero;
            var touchPos1 = Input.touches.Length > 1 ? Input.touches[1].position : Vector2.zero;
            float distance = (touchPos0 - touchPos1).magnitude;
            float addDist = prevTapDistance - distance;
            prevTapDistance = distance;

            float angle = Utility.GetAngle(touchPos0 - touchPos1, Vector3.up);
            float addAngle = prevTapAngle - angle;
            prevTapAngle = angle;
            
            if (onMulTap)
            {
                // Spreading the fingers from 100 to 120 pixels gives addDist -20, so Scale
                // receives 20 × 0.005 = 0.1. Pinching in scales down.
                BoardElement.selected.Scale(-addDist * SCALE_SPEED_TAP);
                // The change in the angle between the two touches, in degrees, rotates the element
                // about z at a 1:2 ratio.
                BoardElement.selected.transform.Rotate(new Vector3(0.0f, 0.0f, -addAngle * ROTATE_SPEED_TAP));
            }

            // Set after the first two-finger step so the following steps apply deltas. Dropping
            // below two touches clears it and forces a new baseline.
            onMulTap = true;
        }
        else
        {
            onMulTap = false;
        }
    }

    // ドックの装飾品を並び替えるメソッド
    private static int sortComparison(Transform _a, Transform _b)
    {
        // Grid comparator for the memory dock. Higher rarity comes first. Within the same rarity,
        // an earlier getDay sorts before a later one, and on equal days the higher masterMemoryId
        // comes first. Items without an ElementMemory or its data compare as equal.
        ElementMemory a = _a.gameObject.GetComponent<ElementMemory>();
        ElementMemory b = _b.gameObject.GetComponent<ElementMemory>();

        if (a != null && b != null && a.data != null && b.data != null)
        {
            if (b.data.rarity == a.data.rarity)
            {
                if ((a.data.getDay - b.data.getDay).Ticks == 0)
                {
                    return b.masterMemoryId - a.masterMemoryId;
                }
                // Only the sign of the tick difference is used, so spans too large for an int
                // cannot overflow the comparer's result.
                return (a.data.getDay - b.data.getDay).Ticks > 0 ? 1 : -1;
            }
            return b.data.rarity - a.data.rarity;
        }
        return 0;
    }

    /// <summary>
    /// Advances through schoolList keys in ascending order and wraps to index 0. Example: with
    /// schools 2 and 5, keys are [MinValue, 2, 5]; taps select 2, then 5, then index 3 reaches
    /// Count and wraps to MinValue. Only a key found in the school master data filters; any other
    /// key shows all and records -1 as the previous id.
    /// </summary>
    public void tapSchoolButton()
    {
        if(schoolList.Count <= nowSelectedSchoolNo)
        {
            nowSelectedSchoolNo = 0;
        }
        int schoolId = schoolList.Keys[nowSelectedSchoolNo];
        if (AppMgr.schoolMasterDataList.ContainsKey(schoolId))
        {
            string schoolName = AppMgr.schoolMasterDataList[schoolId].shortName;
            schoolFillterLabel.text = schoolName;

            // prevSelectedSchoolId is passed so MemoryFilter can store the scroll position of the
            // view being left.
            MemoryFilter(prevSelectedSchoolId, schoolId);
        }
        else
        {
            // データが存在しなかったら全表示
            schoolFillterLabel.text = FILLTER_ALL;
            MemoryFilter(prevSelectedSchoolId, -1);
            schoolId = -1;
        }
        prevSelectedSchoolId = schoolId;
        ++nowSelectedSchoolNo;
    }

    /// <summary>
    /// Stores the scroll bar value of the filter being left under prevId. It then moves every
    /// memory in dockMemoryList either into the grid (matching, or every memory when schoolId is
    /// not positive) or out to the grid's grandparent at zero scale, so Reposition lays out only
    /// the matches. Finally it restores any position saved for the new filter.
    /// </summary>
    public void MemoryFilter(int prevId, int schoolId)
    {
        // 現在のスクロールバーの位置を記憶
        if(memoryScroll.horizontalScrollBar != null)
        {
            if (schoolScrollValue.ContainsKey(prevId))
            {
                schoolScrollValue[prevId] = memoryScroll.horizontalScrollBar.value;
            }
            else
            {
                schoolScrollValue.Add(prevId, memoryScroll.horizontalScrollBar.value);
            }
        }

        if (schoolId > 0)
        {
            foreach (ElementMemory memory in dockMemoryList)
            {
                if (memory.schoolIds.Contains(schoolId))
                {
                    memory.transform.parent = memoryGrid.transform;
                    memory.transform.localScale = Vector3.one;
                    // Parenting the memory back into the grid re-points its drag script at the
                    // memory scroll view, so dragging it scrolls the dock again.
                    var dragScrollView = memory.GetComponent<UIDragScrollView>();
                    if (dragScrollView != null)
                    {
                        dragScrollView.scrollView = memoryScroll;
                    }
                    if (memory.widget != null)
                    {
                        // The widget is turned off and on again to refresh it after the reparent.
                        memory.widget.gameObject.SetActive(false);
                        memory.widget.gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Non-matching memories leave the grid entirely, so they take no slot, and
                    // zero scale hides them without deactivating them.
                    memory.transform.parent = memoryGrid.transform.parent.parent;
                    memory.transform.localScale = Vector3.zero;
                }
            }
        }
        else
        {
            foreach (ElementMemory memory in dockMemoryList)
            {
                memory.transform.parent = memoryGrid.transform;
                memory.transform.localScale = Vector3.one;
                var dragScrollView = memory.GetComponent<UIDragScrollView>();
                if (dragScrollView != null)
                {
                    dragScrollView.scrollView = memoryScroll;
                }
                if (memory.widget != null)
                {
                    memory.widget.gameObject.SetActive(false);
                    memory.widget.gameObject.SetActive(true);
                }
            }
        }
        memoryGrid.Reposition();
        // ResetPosition runs before the saved value is applied, so a view with no saved entry
        // starts from the reset position.
        memoryScroll.ResetPosition();

        // スクロールバーの位置を更新
        if(memoryScroll.horizontalScrollBar != null && schoolScrollValue.ContainsKey(schoolId))
        {
            memoryScroll.horizontalScrollBar.value = schoolScrollValue[schoolId];
        }
    }

    /// <summary>
    /// Opening the editor hides the board view and its name button, turns on the masks around
    /// memories and makes every placed element editable.
    /// </summary>
    public override void Show(EventDelegate.Callback onFinished = null)
    {
        base.Show(onFinished);
        editBoard.Hide();

        editBoard.boardNameEditButton.gameObject.SetActive(false);

        // 思い出をマスクで囲む
        foreach(ElementMemoryFrame frame in ElementMemoryFrame.frameList)
        {
            frame.sprite.gameObject.SetActive(true);
        }
        // ボードの配置物の編集を許可する
        foreach (BoardElement element in editBoard.GetNowElementList())
        {
            element.SetMode(BoardElement.MODE.EDITTABLE);
        }
    }
    public override void Hide(EventDelegate.Callback onFinished = null)
    {
        // Closing is refused while any drag is in progress; the editor stays open and nothing
        // changes.
        if(UIDragDropItem.draggedItems.Count > 0)
        {
            return;
        }
        base.Hide(onFinished);
        editBoard.Show();

        editBoard.boardNameEditButton.gameObject.SetActive(true);

        // 思い出のマスクを解除
        foreach (ElementMemoryFrame frame in ElementMemoryFrame.frameList)
        {
            frame.sprite.gameObject.SetActive(false);
        }
        // ボードの配置物の編集をキャンセルする
        foreach (BoardElement element in editBoard.GetNowElementList())
        {
            element.SetMode(BoardElement.MODE.NON_EDITTABLE);
        }
        // Clears the selection and hides each instance's selection marker, so the next open starts
        // with nothing selected.
        BoardElement.selected = null;
        foreach (BoardElement element in BoardElement.insList)
        {
            if (element.selectObject != null)
            {
                element.selectObject.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Scroll views and grids are reset and repositioned in that order; Create and ReloadMemoryList
    /// call this through Invoke after a delay.
    /// </summary>
    public void ResetScrollPos()
    {
        memoryScroll.ResetPosition();
        memoryGrid.Reposition();

        pinScroll.ResetPosition();
        pinGrid.Reposition();
    }

    /// <summary>
    /// Leaves for the board scene without posting anything.
    /// </summary>
    public void SaveBoardElementsBtn()
    {
		// 編集をキャンセルしてボードに戻る
		AppMgr.getSceneBaseManager().changeScene(SurfDef.Scene.SCENE_MEMORY_BOARD);
    }

    /// <summary>
    /// OnApplicationFocus(false) first ends all drags without a drop target, so no element is
    /// posted mid-drag. An empty element list returns before anything is sent. Each element gets
    /// fields suffixed with its 1-based index: type, id, count, position, rotation, scale divided
    /// by 4, and depth. Example: scale 2 is sent as 0.5.
    /// </summary>
    public void SaveBoardElements(bool reload = true)
    {
		SceneMgr sceneMgr = AppMgr.getSceneBaseManager();
        // Ends drags the same way losing application focus does.
        OnApplicationFocus(false);

        List<MemoryBoard.ElementData> postList = editBoard.GetNowElementDataList();
        if (postList.Count <= 0)
        {
			return;
        }
        WWWForm form = new WWWForm();

        form.AddField("user_board_id", editBoard.id.ToString ());
        if(BoardBg.selected != null)
        {
            // The background field is sent only when a background is currently selected.
            form.AddField("board_item_id", BoardBg.selected.masterItemid);
        }

        // オブジェクトの親子関係を作成するのに使用
        Dictionary<int, int> indexDic = new Dictionary<int, int>();
        int i = 1;
        foreach (MemoryBoard.ElementData data in postList)
        {
            // Maps each element object's instance id to its form index, so the second pass can
            // find where a parent was written.
            indexDic.Add(data.obj.GetInstanceID(), i);
            switch(data.opType)
            {
                case MemoryBoard.ElementData.OPTYPE.CHANGE:
                    // CHANGE posts type 0 and DELETE posts -1; only NEW sends the element's actual
                    // type value.
                    form.AddField("element_type_" + i, 0);
                    form.AddField("element_id_" + i, data.id.ToString());
                    break;
                case MemoryBoard.ElementData.OPTYPE.NEW:
                    form.AddField("element_type_" + i, (int)data.type);
                    form.AddField("element_id_" + i, data.id.ToString());
                    break;
                case MemoryBoard.ElementData.OPTYPE.DELETE:
                    form.AddField("element_type_" + i, -1);
                    form.AddField("element_id_" + i, data.id.ToString());
                    break;
            }
            form.AddField("element_num_" + i, data.num.ToString());

            form.AddField("pos_x_" + i, data.pos.x.ToString());
            form.AddField("pos_y_" + i, data.pos.y.ToString());

            form.AddField("rot_z_" + i, data.rotZ.ToString());

            form.AddField("scl_x_" + i, (data.scl.x / 4.0f).ToString());
            form.AddField("scl_y_" + i, (data.scl.y / 4.0f).ToString());

            form.AddField("depth_" + i, data.depth.ToString());

            ++i;
        }
        // A second pass is needed because a parent may appear later in the list than its child, so
        // all indices must exist first.
        foreach (MemoryBoard.ElementData data in postList)
        {
            i = indexDic[data.obj.GetInstanceID()];

            if (data.obj.parentElement != null)
            {
                if (data.obj.parentElement.opType == MemoryBoard.ElementData.OPTYPE.NEW)
                {
                    // A parent that is itself NEW has no server id yet, so its negated form index
                    // is sent. Example: a parent written as element 3 is sent as -3. This lookup
                    // requires the parent to be in postList.
                    int index = indexDic[data.obj.parentElement.GetInstanceID()];
                    form.AddField("parent_user_board_element_id_" + i, (index * -1).ToString());
                }
                else
                {
                    // userBoardElementIdに依存するので注意
                    form.AddField("parent_user_board_element_id_" + i, data.obj.parentElement.id.ToString());
                }
            }
            else
            {
                // Zero means the element has no parent.
                form.AddField("parent_user_board_element_id_" + i, 0);
            }
        }
        sceneMgr.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "board/list/edit", webCallBackMemoryBoard, form);
		// A loading indicator stays up until webCallBackMemoryBoard hides it.
		sceneMgr.openCircleLoading (0.502f);
	}

    // ボードとアイテム設置の切り替え
    public void tapTab ()
    {
		// Exactly one of the three dock panels is active after a tab press; a press from any other
		// button changes nothing.
		if (UIButton.current == memoryTab)
        {
			memoryPanel.SetActive (true);
			pinPanel.SetActive (false);
			bgPanel.SetActive (false);
		}
        else if (UIButton.current == pinTab)
        {
			memoryPanel.SetActive (false);
			pinPanel.SetActive (true);
			bgPanel.SetActive (false);
		}
        else if (UIButton.current == bgTab)
        {
			memoryPanel.SetActive (false);
			pinPanel.SetActive (false);
			bgPanel.SetActive (true);
		}
	}

    // 各種操作ボタンの処理
    public void tapBtn()
    {
        // Acts on the selected element according to the name of the repeat button pressed. Unknown
        // names do nothing, and with no selection nothing happens.
        if(BoardElement.selected == null)
        {
            return;
        }

        switch (RepeatButton.current.name)
        {
            case "Reset":
                BoardElement.selected.transform.localScale = Vector3.one;
                BoardElement.selected.transform.localRotation = Quaternion.identity;
                BoardElement.selected.transform.localPosition = Vector3.zero;
                // Reset also moves the element to the last sibling slot, then recomputes depths so
                // it draws on top.
                BoardElement.selected.transform.SetSiblingIndex(editBoard.elementParent.childCount);
                editBoard.UpdateElementDepth();
                break;
            case "ScaleUp":
                BoardElement.selected.Scale(SCALE_SPEED);
                break;
            case "ScaleDown":
                BoardElement.selected.Scale(-SCALE_SPEED);
                break;
            case "RotateLeft":
                BoardElement.selected.transform.Rotate(new Vector3(0.0f, 0.0f, ROTATE_SPEED));
                break;
            case "RotateRight":
                BoardElement.selected.transform.Rotate(new Vector3(0.0f, 0.0f, -ROTATE_SPEED));
                break;
            case "MemoryFront":
                BoardElement.selected.transform.SetSiblingIndex(editBoard.elementParent.childCount);
                // The selected element is moved first and its parent element after it, and each
                // one goes to the last sibling slot.
                if (BoardElement.selected.parentElement != null)
                {
                    BoardElement.selected.parentElement.transform.SetSiblingIndex(editBoard.elementParent.childCount);
                }
                editBoard.UpdateElementDepth();
                break;
            case "MemoryBack":
                // MemoryBack mirrors MemoryFront, but uses slot 0, which puts the parent before
                // the selected element.
                BoardElement.selected.transform.SetSiblingIndex(0);
                if (BoardElement.selected.parentElement != null)
                {
                    BoardElement.selected.parentElement.transform.SetSiblingIndex(0);
                }
                editBoard.UpdateElementDepth();
                break;
        }
        Debug.Log(RepeatButton.current.name);
    }

    public void layoutTabPress()
    {
        layoutFollow = true;

    }
    public void layoutTabRelease()
    {
        layoutFollow = false;
        // デバイスが空中に浮いた状態でタッチを切ると、タブがずっと移動し続けるので、
        // 情報を見て次の移動方向を切り替える
        if (layoutPrevPosX - layoutPanelTween.transform.position.x == 0.0f
            && layoutPanelTween.transform.localPosition.x > LAYOUTTAB_CENTER
            || layoutPrevPosX - layoutPanelTween.transform.position.x != 0.0f
            && layoutPrevPosX - layoutPanelTween.transform.position.x > 0.0f)
        {
            // While the layout list is open, dock memories cannot be deleted, the list is rebuilt,
            // and the filter button panel drops to depth 7. The reverse branch restores deletion
            // and depth 9.
            ElementMemory.isDeletable = false;
            layoutPanelTween.PlayForward();
            layoutListUpdate();
            FillterBtnPanel.depth = 7;
        }
        else
        {
            ElementMemory.isDeletable = true;
            layoutPanelTween.PlayReverse();
            FillterBtnPanel.depth = 9;
        }
    }

    /// <summary>
    /// Rebuilds the layout list from scratch as clones of every placed, free-position element not
    /// marked DELETE. It then refreshes the count label and the NOT_PLACING elements, and
    /// recomputes board depth after the frame ends. A missing layoutGrid skips everything.
    /// </summary>
    public void layoutListUpdate()
    {
        int nowNum = 0;
        if(layoutGrid == null)
        {
            return;
        }
        if(layoutGrid.transform.childCount > 0)
        {
            NGUITools.DestroyChildren(layoutGrid.transform);
        }
        // Iterating a copy keeps instances created inside the loop from changing the collection
        // being enumerated.
        foreach(BoardElement element in BoardElement.insList.ToArray())
        {
            if ((element.GetMode() != BoardElement.MODE.NOT_PLACING) 
                && (element.GetMode() != BoardElement.MODE.LAYOUT_LIST) 
                && (element.isFreePosType()) 
                && (element.opType != MemoryBoard.ElementData.OPTYPE.DELETE))
            {
                // Each clone links back to its board element through copyParent and scrolls the
                // layout view. Its scale and rotation are reset so the list entries look uniform.
                BoardElement clone = element.GetData().CreateInstance(layoutGrid.transform);
                clone.copyParent = element;
                // The clone's prefab must carry a UIDragScrollView, or this line throws.
                clone.GetComponent<UIDragScrollView>().scrollView = layoutScroll;
                clone.transform.localScale = Vector3.one;
                clone.transform.localRotation = Quaternion.identity;

                clone.SetMode(BoardElement.MODE.LAYOUT_LIST);
                ++nowNum;
            }
        }

        layoutGrid.Reposition();
        layoutScroll.ResetPosition();
        // 表示を真ん中にズラす
        layoutGrid.transform.localPosition += (Vector3.right * SCROLL_OFFSET);
        layoutScrollBar.value = 0.0f;

        if (nowNum >= ELEMENT_MAX)
        {
            elementNowNumLabel.text = "[ff0000]" + nowNum.ToString();
        }
        else
        {
            elementNowNumLabel.text = nowNum.ToString();
        }

        // ボードに設置されているデータの数を表示する
        foreach(BoardElement element in BoardElement.insList.ToArray())
        {
            if(element.GetMode() == BoardElement.MODE.NOT_PLACING)
            {
                element.OnValidate();
            }
        }
        // Depth is recomputed at the end of the frame, after this frame's destroy and create work.
        StartCoroutine(UpdateElementDepth());
    }

    private IEnumerator UpdateElementDepth()
    {
        yield return new WaitForEndOfFrame();
        editBoard.UpdateElementDepth();
    }

	public void webCallBackMemoryBoard (string text) {
		AppMgr.getSceneBaseManager().hideCircleLoading();
		Debug.Log(text);
	}

    void OnValidate()
    {
    }

    /// <summary>
    /// Every active drag is ended without a drop target. SaveBoardElements also calls this directly
    /// with false.
    /// </summary>
    public void OnApplicationFocus(bool focus)
    {
        foreach(var dragItem in UIDragDropItem.draggedItems.ToArray())
        {
            dragItem.StopDragging(null);
        }
    }

    /// <summary>
    /// Every active drag is dropped onto the board object; FixedUpdate does this before a
    /// two-finger gesture.
    /// </summary>
    public void DragElementDrop()
    {
        foreach (var dragItem in UIDragDropItem.draggedItems.ToArray())
        {
            dragItem.StopDragging(editBoard.gameObject);
        }
    }

    /// <summary>
    /// Rebuilds the memory and pin docks on this instance from fresh data while placed elements
    /// stay as edited. Unlike Create, it does not show the editor or recreate backgrounds.
    /// DELETE-marked elements are left out of the count, inactive elements deduct nothing, and the
    /// school cycle restarts at index 1.
    /// </summary>
    public void ReloadMemoryList(Dictionary<int, MemoryData> memoryList
                                            , List<MasterDataItem> pinList
                                            , List<MasterDataItem> bgList)
    {
        var editor = this;

        editor.memoryScroll.ResetPosition();
        editor.memoryGrid.Reposition();

        editor.pinScroll.ResetPosition();
        editor.pinGrid.Reposition();

        // Memories appear in both dock lists, so both loops reach them, and both lists are then
        // cleared before rebuilding.
        foreach(var element in editor.dockList)
        {
            Destroy(element.gameObject);
        }
        editor.dockList.Clear();
        foreach(var element in editor.dockMemoryList)
        {
            Destroy(element.gameObject);
        }
        editor.dockMemoryList.Clear();
        // Cleared so the school counts and the int.MinValue entry are rebuilt below; otherwise
        // adding the sentinel again would throw a duplicate key error.
        editor.schoolList.Clear();

        BoardElement.draggingParent = editor.dragPanel.transform;
        BoardElement.freeElementParent = editor.editBoard.elementParent;

        // キャラステータスの参照を逆転
        Dictionary<int, CharaData> charaDic = new Dictionary<int, CharaData>();
        foreach (CharaData charaData in AppMgr.charaDataList.Values)
        {
            if (!charaDic.ContainsKey(charaData.masterCharaId))
            {
                charaDic.Add(charaData.masterCharaId, charaData);
            }
        }

        // 変更を覚悟して、編集した状態のまま思い出のドックを再構築
        // 思い出アイテムの内部データ、表示UIを作成
        foreach (MemoryData data in memoryList.Values)
        {
            MemoryBoard.MemoryElemenData element = new MemoryBoard.MemoryElemenData();

            element.masterMemoryid = data.masterMemoryID;
            element.userMemoryId = data.userMemoryID;
            element.direction = (int)data.direction;
            element.type = MemoryBoard.ElementData.Type.MEMORY;
            element.opType = MemoryBoard.ElementData.OPTYPE.NEW;
            element.scl = Vector3.one;
            element.depth = int.MaxValue - 5;
            element.id = data.userMemoryID;

            ElementMemory memory = ElementMemory.Create(editor.memoryGrid.transform
                                                        , element
                                                        , BoardElement.MODE.EDITOR_DOCK
                                                        , data.addition + 1);

            if (data.setCharaId1 != 0 && charaDic.ContainsKey(data.setCharaId1))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId1].schoolType);
            }
            if (data.setCharaId2 != 0 && charaDic.ContainsKey(data.setCharaId2))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId2].schoolType);
            }
            if (data.setCharaId3 != 0 && charaDic.ContainsKey(data.setCharaId3))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId3].schoolType);
            }
            if (data.setCharaId4 != 0 && charaDic.ContainsKey(data.setCharaId4))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId4].schoolType);
            }
            if (data.setCharaId5 != 0 && charaDic.ContainsKey(data.setCharaId5))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId5].schoolType);
            }
            if (data.setCharaId6 != 0 && charaDic.ContainsKey(data.setCharaId6))
            {
                memory.schoolIds.Add(charaDic[data.setCharaId6].schoolType);
            }

            foreach (int schoolId in memory.schoolIds)
            {
                if (editor.schoolList.ContainsKey(schoolId))
                {
                    editor.schoolList[schoolId]++;
                }
                else
                {
                    editor.schoolList.Add(schoolId, 1);
                }
            }

            editor.dockList.Add(memory);
            editor.dockMemoryList.Add(memory);
        }
        editor.schoolFillterLabel.text = FILLTER_ALL;
        editor.schoolList.Add(int.MinValue, 0);

        // ボードのピン(小物)の内部データ、表示UIを作成
        foreach (MasterDataItem item in pinList)
        {
            MemoryBoard.AtlasElementData element = new MemoryBoard.AtlasElementData();

            element.masterItemId = item.itemID;
            element.atlasName = item.atlasName;
            element.spriteName = item.spriteName;
            element.dockAtlasName = "AtlasItemIcon";
            element.dockSpriteName = "item_" + item.iconID.ToString("000");

            element.type = MemoryBoard.ElementData.Type.PIN;
            element.opType = MemoryBoard.ElementData.OPTYPE.NEW;
            element.scl = new Vector3(1.0f, 1.0f);
            element.depth = 7;
            element.id = item.itemID;

            int value = AppMgr.userData.itemValueList[item.itemID];

            ElementAtlas atlas = ElementAtlas.Create(editor.pinGrid.transform
                                                    , element
                                                    , BoardElement.MODE.EDITOR_DOCK
                                                    , value);
            editor.dockList.Add(atlas);
        }

        BoardBg.boardEditor = editor;

        // ボードに設置してあるオブジェクトから数値を控除
        int nowNum = 0;
        foreach (BoardElement element in editor.editBoard.GetNowElementList())
        {
            if (element.isFreePosType()
                && element.opType != MemoryBoard.ElementData.OPTYPE.DELETE)
            {
                ++nowNum;
            }
            foreach (BoardElement origin in editor.dockList)
            {
                if (element.GetCompId() == origin.GetCompId())
                {
                    // Elements not active in the hierarchy keep their link unset and leave the
                    // dock count unchanged.
                    if (!element.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    element.copyParent = origin;
                    origin.value -= element.value;
                    origin.OnValidate();
                }
            }
        }
        if (nowNum >= ELEMENT_MAX)
        {
            editor.elementNowNumLabel.text = "[ff0000]" + nowNum.ToString();
        }
        else
        {
            editor.elementNowNumLabel.text = nowNum.ToString();
        }

        // 直近に獲得した思い出を前に表示
        editor.memoryGrid.onCustomSort = sortComparison;
        editor.Invoke("ResetScrollPos", 0.5f);

        // 複数選択を折って表示を更新
        BoardElement.allMoveFlag = false;
        editor.selectNumLabel.text = "OFF";
        foreach (BoardElement element in BoardElement.insList)
        {
            element.OnValidate();
        }

        // Restarts the school cycle, but the label is reset to FILLTER_ALL above without calling
        // MemoryFilter, so the memories' grid placement is left as it was.
        nowSelectedSchoolNo = 1;
    }
}
