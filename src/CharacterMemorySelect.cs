/*
 * Runs a scrollable window of a character's memories in which the player picks one for a tapped
 * equipment slot or, in dress mode, for the dress slot. initOrganizeScene must run first: it
 * caches the grid, scroll view, labels and tween, stores the manager and character data, and
 * builds a hidden back button. openWindow builds the icons from charaMgr.charaMemoryDataList while
 * isInit is false, filters and marks them for the target character, sorts the grid and slides the
 * window in. Taps go to onTapMemoryIcon, which edits targetCharaData.MemoryIDList after a
 * confirmation window, or to onTapDressMemoryIcon, which sets DressMemory at once; both then call
 * charaMgr.equipMemory and charaMgr.backKey. The static Compare methods order grid children by the
 * sort type picked in a sort popup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Needs memorySelectBackBtnPrefab assigned in the inspector, since initOrganizeScene instantiates
/// it directly.
/// </summary>
public class CharacterMemorySelect : MonoBehaviour
{
    /// <summary>
    /// Character whose slots are edited; its MemoryIDList and DressMemory are written by the tap
    /// handlers, and its masterCharaId decides which icons openWindow shows.
    /// </summary>
    private CharaData targetCharaData;

    public GameObject memorySelectBackBtnPrefab;

    private UIScrollView scrollView;
    private MyGrid memoryListGrid;
    /// <summary>
    /// Icons made by createMemoryIcon, in creation order; createMemoryIcons clears and refills it,
    /// and openWindow, UpdateLockIcon and DispChange walk it.
    /// </summary>
    private List<MemoryIcon> memoryIconList = new List<MemoryIcon>();
    /// <summary>
    /// Back button made from memorySelectBackBtnPrefab; createMemoryIcons keeps it when it clears
    /// the grid, and its onClick is switched to the current mode's handler each time an icon is
    /// created.
    /// </summary>
    private GameObject backBtn;

    private bool displayMemoryConfirmWindow = false;

    private TweenPosition tweenPosition;

    /// <summary>
    /// Prefix given to every icon's name; the comparators treat any grid child whose name lacks it
    /// as a non-icon and put it first.
    /// </summary>
    private static string sortDefaultName = "MemoryIcon";
    /// <summary>
    /// Sort used by openWindow and after a popup choice; it also picks the text shown on the sort
    /// button.
    /// </summary>
    public SortDef.SortType sortType = SortDef.SortType.LV;

    private UILabel memoryCountLabel;

    private UILabel sortBtnLabel;
    public BoxCollider sortBtnCollision;

    private CharacterDetailMgr charaMgr;

    /// <summary>
    /// While this is false, each openWindow call reparents the back button into the grid and starts
    /// coroutineInit.
    /// </summary>
    private bool isInit = false;

	/// <summary>
	/// Index into targetCharaData.MemoryIDList of the slot being edited; -1 until openWindow sets
	/// it.
	/// </summary>
	int tapIconNum	= -1;
	/// <summary>
	/// User memory id found in the tapped slot by openWindow, or 0 when the slot is past the list's
	/// end or holds 0; onTapMemoryIcon treats nonzero as replace and zero as append.
	/// </summary>
	int selUserMemoryId = 0;

    /// <summary>
    /// Icon last tapped in normal mode; the OK callback reads this field when OK is pressed, not
    /// when the callback was added.
    /// </summary>
    private MemoryIcon  currentIcon;
    /// <summary>
    /// Empty record shown as the current side of the confirmation window when the slot holds no
    /// memory.
    /// </summary>
    private MemoryData  before = new MemoryData();
    private MemoryData  after;

    /// <summary>
    /// Created by the first OnSortBtn call while null and reused afterwards.
    /// </summary>
    private PopUpSort popupSort;

    /// <summary>
    /// Must run before the other methods, since they all use the references found here. The window
    /// starts inactive, and the back button starts hidden and outside the grid until openWindow
    /// moves it in. The sort label is set from the current sortType so it is right before the first
    /// sort.
    /// </summary>
    public void initOrganizeScene(CharacterDetailMgr _charaMgr, CharaData charaData)
    {
		Transform thisTransform = gameObject.transform;
        memoryListGrid = thisTransform.FindChild("MemorySelectWindow/ScrollView/Grid").GetComponent<MyGrid>();
        scrollView = thisTransform.FindChild("MemorySelectWindow/ScrollView").GetComponent<UIScrollView>();

        memoryCountLabel = thisTransform.transform.FindChild("MemorySelectWindow/MemoryCount/Value").GetComponent<UILabel>();
        sortBtnLabel = thisTransform.FindChild("MemorySelectWindow/SortBtn/Label").GetComponent<UILabel>();
        tweenPosition = thisTransform.FindChild("MemorySelectWindow").GetComponent<TweenPosition>();

        gameObject.SetActive(false);

        charaMgr = _charaMgr;
        targetCharaData = charaData;

        backBtn = (GameObject)Instantiate(memorySelectBackBtnPrefab, Vector3.zero, Quaternion.identity);
        backBtn.SetActive(false);
        UIButton      memoryBackBtnBtn = backBtn.gameObject.GetComponent<UIButton>();
		// This handler is swapped by EventDelegate.Set in createMemoryIcon once icons are made.
		EventDelegate.Add( memoryBackBtnBtn.onClick , onTapMemoryIcon );

        sortBtnLabel.text = string.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[(int)sortType]);
    }

	/// <summary>
	/// Has no yield before its work, so StartCoroutine runs it up to the closing yield at once and
	/// the icon is already in memoryIconList when StartCoroutine returns.
	/// </summary>
	public IEnumerator createMemoryIcon ( MemoryData memoryData,int count,bool bDress=false )
	{
		// アイコン作成
		MemoryIcon memoryIcon = MemoryIcon.createInstance ( memoryListGrid.transform, Vector3.zero, Vector3.one, memoryData, MemoryIconDef.FrameType.CROSS, charaMgr );
        memoryIcon.dragScrollView.enabled = true;
        memoryIcon.updateAdditionView();

        // The name must contain sortDefaultName or the comparators sort this icon as a non-icon;
        // count 3 gives MemoryIcon3.
        memoryIcon.name = sortDefaultName+count.ToString();
        UIButton      changeMemoryBtn = memoryIcon.gameObject.GetComponent<UIButton>();
		// Dress mode routes both this icon and the back button to onTapDressMemoryIcon. Set,
		// unlike Add, replaces the back button's handler, so it keeps one handler matching the
		// latest mode.
		if( bDress ) {
			// 着せ替え使用時
			EventDelegate.Add(changeMemoryBtn.onClick, onTapDressMemoryIcon);
			EventDelegate.Set(backBtn.gameObject.GetComponent<UIButton>().onClick, onTapDressMemoryIcon);
		} else {
			// 通常時
			EventDelegate.Add ( changeMemoryBtn.onClick , onTapMemoryIcon );
			EventDelegate.Set ( backBtn.gameObject.GetComponent<UIButton>().onClick, onTapMemoryIcon );
		}
        // The texture loads in its own coroutine on this component, so the icon is listed before
        // its image arrives.
        StartCoroutine(memoryIcon.loadMemoryTexture(memoryData.userMemoryID));
        memoryIconList.Add(memoryIcon);
        yield return 0;

    }

    /// <summary>
    /// CompareByFavorite reads each lockIcon's active state, which LockUpdate refreshes on every
    /// listed icon.
    /// </summary>
    public void UpdateLockIcon()
    {
        foreach (MemoryIcon icon in memoryIconList)
        {
            icon.LockUpdate();
        }
    }
    /// <summary>
    /// Rebuilds the icons from charaMgr.charaMemoryDataList. Destroy is deferred to the end of the
    /// frame, so the old children still sit in the grid while the new icons are added.
    /// </summary>
    public IEnumerator createMemoryIcons(bool bDress=false)
    {
        memoryIconList.Clear();
        // 初期化
        foreach (Transform n in memoryListGrid.transform)
        {
            // The back button lives in the grid and has to survive the rebuild.
            if (n.gameObject != backBtn)
            {
                Destroy(n.gameObject);
            }
        }

        int count = 0;
        foreach (MemoryData memoryData in charaMgr.charaMemoryDataList)
        {
            // Entries with userMemoryID 0 get no icon and use no count, so names stay consecutive:
            // ids 5, 0, 9 give MemoryIcon0 and MemoryIcon1.
            if( memoryData.userMemoryID == 0 ) {
            } else {
            	StartCoroutine( createMemoryIcon( memoryData, count, bDress ) );
            	count++;
            }
        }

		// The one yield lets coroutineInit resume on a later frame, after the deferred Destroy
		// calls have run.
		yield return 0;
    }

	/// <summary>
	/// Waits for the rebuild, then sorts and lays out the grid a frame later so the layout covers
	/// only the new icons. Sort takes its comparator from the sortType field, so the LV passed here
	/// does not change it.
	/// </summary>
	public IEnumerator coroutineInit ( bool bDress=false )
	{
		yield return StartCoroutine ( createMemoryIcons(bDress) );

		Sort(SortDef.SortType.LV);
		memoryListGrid.RePosition();
	}

    /// <summary>
    /// Opens the window for slot _tapIconNum, in dress mode when bDress is true. Every call resets
    /// and filters the icons, sorts by sortType, slides the window in and updates the count label.
    /// </summary>
    public void openWindow(int _tapIconNum , bool bDress=false)
    {
    	tapIconNum	= _tapIconNum;
        gameObject.SetActive(true);

    	if( !isInit ) {
            // Placed in the grid so it scrolls and is laid out together with the icons.
            backBtn.transform.parent = memoryListGrid.transform;
            backBtn.transform.localScale = Vector3.one;

			StartCoroutine ( coroutineInit ( bDress ) );
        }

        if (scrollView.verticalScrollBar.value != 0)
        {
            // 初期位置に戻す
            scrollView.verticalScrollBar.value = 0;
        }

        // && binds tighter than ||, so the button shows in normal mode when the slot index is
        // inside MemoryIDList, or in dress mode when a dress memory is set; with 2 entries,
        // tapIconNum 2 in normal mode hides it.
        if( tapIconNum < targetCharaData.MemoryIDList.Count && !bDress
            || bDress == true && targetCharaData.DressMemory != null)
        {
            // 戻るボタンを表示する
            backBtn.SetActive(true);
        } else {
            // ステ通常時には戻るが必要ないので、非表示
            backBtn.SetActive(false);
        }
        
        selUserMemoryId	= 0;
		// Example with MemoryIDList [12, 0]: tapIconNum 0 gives 12, 1 gives 0, and 2 or more gives
		// 0 through this first branch.
		if(targetCharaData.MemoryIDList.Count <= tapIconNum)
        {
            selUserMemoryId = 0;
        } else if (targetCharaData.MemoryIDList != null) {
            selUserMemoryId = targetCharaData.MemoryIDList[tapIconNum];
        } else {
            // 装備が無いのでおかしい。
            selUserMemoryId = 0;
        }

        int memoryCount = 0;
        // Every icon is reset to unselected and active before this pass hides the ones that do not
        // belong.
        foreach (MemoryIcon memoryIcon in memoryIconList)
        {
			memoryIcon.setSelected(false);
			memoryIcon.gameObject.SetActive ( true );

			// In normal mode an equipped memory is drawn with changeIconView(false); all other
			// icons, and every icon in dress mode, use changeIconView(true).
			if ( memoryIcon.GetMemoryData().isEquipment && !bDress ) {
                memoryIcon.changeIconView(false);
            } else {
                // The flag is read before changeIconView(true) so that in dress mode it can be set
                // back to true afterwards, whatever that call does to it.
                bool bEquip = memoryIcon.GetMemoryData().isEquipment;
                memoryIcon.changeIconView(true);
                // 着せ替え変更動作時は、すでに着けているアイテムが外されるので
                // 元に戻す。
                if ( bDress && bEquip ) {
                    memoryIcon.GetMemoryData().isEquipment = true;
                }
            }
            // An icon belongs to the character when any of its six setCharaId fields equals
            // masterCharaId; icons that don't are hidden and not counted.
            if(memoryIcon.GetMemoryData().setCharaId1 == targetCharaData.masterCharaId 
                || memoryIcon.GetMemoryData().setCharaId2 == targetCharaData.masterCharaId
                || memoryIcon.GetMemoryData().setCharaId3 == targetCharaData.masterCharaId
                || memoryIcon.GetMemoryData().setCharaId4 == targetCharaData.masterCharaId
                || memoryIcon.GetMemoryData().setCharaId5 == targetCharaData.masterCharaId
                || memoryIcon.GetMemoryData().setCharaId6 == targetCharaData.masterCharaId)
            {
                // Counted before the dress check, so icons hidden by it still add to the label. In
                // dress mode an icon is also hidden when a matching slot k has dressIdk 0:
                // setCharaId2 equal to masterCharaId with dressId2 0 hides it, while a nonzero
                // dressId2 keeps it shown.
                memoryCount++;
                // 着せ替え使用時で、着せ替えに変更があった時に、
                // 表示から外す。
                if( bDress == true 
                    &&
                    (
                      (
                       memoryIcon.GetMemoryData().dressId1 == 0
                       &&
                       memoryIcon.GetMemoryData().setCharaId1 == targetCharaData.masterCharaId
                      )
                      ||
                      (
                       memoryIcon.GetMemoryData().dressId2 == 0
                       &&
                       memoryIcon.GetMemoryData().setCharaId2 == targetCharaData.masterCharaId
                      )
                      ||
                      (
                       memoryIcon.GetMemoryData().dressId3 == 0
                       &&
                       memoryIcon.GetMemoryData().setCharaId3 == targetCharaData.masterCharaId
                      )
                      ||
                      (
                       memoryIcon.GetMemoryData().dressId4 == 0
                       &&
                       memoryIcon.GetMemoryData().setCharaId4 == targetCharaData.masterCharaId
                      )
                      ||
                      (
                       memoryIcon.GetMemoryData().dressId5 == 0
                       &&
                       memoryIcon.GetMemoryData().setCharaId5 == targetCharaData.masterCharaId
                      )
                      ||
                      (
                       (
                        memoryIcon.GetMemoryData().dressId6 == 0 
                        &&
                        memoryIcon.GetMemoryData().setCharaId6 == targetCharaData.masterCharaId
                       )
                      )
                    )
                  )
                {
                    // 着せ替え変更可能な員数オーバー。
                    memoryIcon.gameObject.SetActive ( false );
                }
            } else {
                memoryIcon.gameObject.SetActive ( false );
            }
        }
        // Sorting after the hiding lets the grid lay out the final set of visible icons.
        Sort(sortType);
        memoryListGrid.RePosition();

        // Slides the window in with the tween found in initOrganizeScene.
        tweenPosition.PlayForward();

        // With 3 matching memories and a memoryBoxValue of 50 the label reads 3/50.
        setMemoryCount(memoryCount, AppMgr.userData.memoryBoxValue);
    }

    /// <summary>
    /// Writes the counts as now/max with a slash between them.
    /// </summary>
    public void setMemoryCount(int _nowCount, int _maxCount)
    {
        memoryCountLabel.text = _nowCount.ToString() + "/" + _maxCount.ToString();
    }

    /// <summary>
    /// Handles a normal-mode tap on an icon or the back button. It fills the confirmation window
    /// with the slot's current memory and the tapped one, then adds an OK callback that edits
    /// MemoryIDList and the equipment flags. Nothing happens while the memory detail window is
    /// open.
    /// </summary>
    public void onTapMemoryIcon()
    {
        if(charaMgr.isOpenMemoryDetailWindow == true)
        {
            return;
        }

        // UIButton.current is the button being clicked; GetComponent gives null when that button
        // carries no MemoryIcon.
        currentIcon = UIButton.current.GetComponent<MemoryIcon>();

		charaMgr.memoryConfWindow.gameObject.SetActive ( true );
		// Gives currentIcon an object so its memoryData can be passed below when the tapped button
		// had no icon.
		if ( currentIcon == null ) {
			currentIcon = new MemoryIcon();
        }
		// A nonzero selUserMemoryId means the slot already holds a memory, looked up in
		// AppMgr.memoryDataList by that id; otherwise the empty before record fills that side.
		if( selUserMemoryId != 0 ) {
            charaMgr.memoryConfWindow.setMemoryInfo(AppMgr.memoryDataList[targetCharaData.MemoryIDList[tapIconNum]], currentIcon.memoryData);
		} else {
			charaMgr.memoryConfWindow.setMemoryInfo ( before , currentIcon.memoryData );
		}
        charaMgr.memoryConfWindow.openWindow();

        charaMgr.header.collideEnableAll(true, true);

        // ok押したとき
        EventDelegate.Add(charaMgr.memoryConfWindow.OKbutton.onClick, () =>
        {
			// Replacing keeps the slot's position: MemoryIDList [12, 7], tapIconNum 1 and tapped
			// id 30 give [12] after RemoveAt, then [12, 30]; memory 7 loses isEquipment and memory
			// 30 gains it. With no memory in the slot, the id is appended to the end of the list.
			if( selUserMemoryId != 0 ) {
				// メモリソフトが装備されていたものと差し替える
                AppMgr.memoryDataList[targetCharaData.MemoryIDList[tapIconNum]].isEquipment = false;
                targetCharaData.MemoryIDList.RemoveAt(tapIconNum);
				if(currentIcon == null)
				{
					// 外すにチェックが入っていた。
					targetCharaData.MemoryIDList.Insert(tapIconNum, 0);
				} else {
					targetCharaData.MemoryIDList.Insert(tapIconNum, currentIcon.GetMemoryData().userMemoryID);
				}
			} else {
				// 装備が無いので、新規に挿入
				targetCharaData.MemoryIDList.Add(currentIcon.GetMemoryData().userMemoryID);
            }
			if( currentIcon != null ) {
				currentIcon.GetMemoryData().isEquipment = true;
			}
			// The edited list takes effect through charaMgr.equipMemory before backKey is called.
			charaMgr.equipMemory();
			charaMgr.backKey();
        });
    }

    /// <summary>
    /// Handles a dress-mode tap with no confirmation: a tapped icon's data becomes
    /// targetCharaData.DressMemory, and a button without a MemoryIcon sets it to null. The local
    /// currentIcon hides the field of the same name, so the normal-mode OK callback is untouched.
    /// </summary>
    public void onTapDressMemoryIcon()
    {
        if (charaMgr.isOpenMemoryDetailWindow == true)
        {
            return;
        }

        MemoryIcon    currentIcon = UIButton.current.GetComponent<MemoryIcon>();
        // 外すボタン？
        if( currentIcon != null ) {
            targetCharaData.DressMemory = currentIcon.GetMemoryData();
        } else {
            targetCharaData.DressMemory = null;
        }
        charaMgr.equipMemory();
        charaMgr.backKey();
    }

    /// <summary>
    /// Passes one display type to every icon in memoryIconList, hidden ones included.
    /// </summary>
    private void DispChange(MemoryMixDef.DispType dispType)
    {
        foreach (MemoryIcon memoryIcon in memoryIconList)
        {
			memoryIcon.dispChange(dispType);
        }
    }

    /// <summary>
    /// Builds the sort popup while popupSort is null and opens it on each call. The menu lists each
    /// SortType from TOTAL while its int value is below 18, except ID and SCHOOL, labelled from
    /// SortDef.SORT_NAME; the chosen entry comes back through DecisionSortBtn.
    /// </summary>
    private void OnSortBtn()
    {
        if (popupSort == null)
        {
            Dictionary<SortDef.SortType, string> sortDic = new Dictionary<SortDef.SortType, string>();
            for (SortDef.SortType i = SortDef.SortType.TOTAL; (int)i < 18; ++i)
            {
                switch (i)
                {
                    case SortDef.SortType.ID:
                    case SortDef.SortType.SCHOOL:
                        break;
                    default:
                        sortDic.Add(i, SortDef.SORT_NAME[(int)i]);
                        break;
                }
            }

            // sortDic is handed over here, so later taps reuse this popup and its entries.
            popupSort = PopUpSort.createInstance(charaMgr.objNGUIRoot.transform,
                                                  SortDef.SORT_NAME[0],
                                                  SortDef.SortType.TOTAL,
                                                  17);
            popupSort.setInfo(sortDic, DecisionSortBtn, null);
        }

        popupSort.openPopup();
    }

    // 保管庫でのソートボタン
    public void DecisionSortBtn()
    {
		// Stores the popup's static choice in sortType so later openWindow calls keep it, then
		// sorts.
		sortType = PopUpSort.nowSortType;
        Sort(sortType);
    }

	/// <summary>
	/// The switch reads the sortType field, so callers change the order by setting sortType first,
	/// as DecisionSortBtn does. A type with no case here, such as ID or SCHOOL, leaves the previous
	/// comparator on the grid.
	/// </summary>
	public void Sort (  [Optional]
						[DefaultParameterValue(SortDef.SortType.LV)]
						SortDef.SortType type )
	{
		// ソート時

		switch (sortType) {
		case SortDef.SortType.TOTAL:
			memoryListGrid.customSort = CompareByTotal;
			break;
		case SortDef.SortType.LV:
			memoryListGrid.customSort = CompareByLevel;
			break;
		case SortDef.SortType.RARITY:
			memoryListGrid.customSort = CompareByRarity;
			break;
		case SortDef.SortType.GET:
			memoryListGrid.customSort = CompareByGet;
			break;
		case SortDef.SortType.FAVORITE:
			memoryListGrid.customSort = CompareByFavorite;
			break;
        case SortDef.SortType.SERVE:
            memoryListGrid.customSort = CompareByServe;
            break;
        case SortDef.SortType.RECEIVE:
            memoryListGrid.customSort = CompareByReceive;
            break;
        case SortDef.SortType.TOSS:
            memoryListGrid.customSort = CompareByToss;
            break;
        case SortDef.SortType.SPIKE:
            memoryListGrid.customSort = CompareBySpike;
            break;
        case SortDef.SortType.BLOCK:
            memoryListGrid.customSort = CompareByBlock;
            break;
        case SortDef.SortType.POW:
            memoryListGrid.customSort = CompareByPower;
            break;
        case SortDef.SortType.SPD:
            memoryListGrid.customSort = CompareBySpeed;
            break;
        case SortDef.SortType.TEC:
            memoryListGrid.customSort = CompareByTechnique;
            break;
        case SortDef.SortType.BRN:
            memoryListGrid.customSort = CompareByBrain;
            break;
        case SortDef.SortType.STM:
            memoryListGrid.customSort = CompareByStamina;
            break;
        case SortDef.SortType.JMP:
            memoryListGrid.customSort = CompareByJump;
            break;
        default:
			break;
		}

		// RePosition applies the chosen comparator to the grid's children and lays them out.
		memoryListGrid.RePosition ();

		sortBtnLabel.text = string.Format(SortDef.CHANGE_VIEW_TEXT, SortDef.SORT_NAME[(int)sortType]);
	}

    /// <summary>
    /// Orders by totalPower high to low, then rarity high to low, then masterMemoryID low to high;
    /// a negative result puts a first. The name check puts any child without sortDefaultName in its
    /// name ahead of all icons.
    /// </summary>
    public static int CompareByTotal(Transform a, Transform b)
    {
        // 本来の場所？へ戻す
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        // b minus a gives a descending order: a total 300 against b total 250 gives -50, so the
        // 300 comes first.
        ret = bMemoryData.memoryStatus.totalPower - aMemoryData.memoryStatus.totalPower;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// Level high to low, then rarity high to low, then masterMemoryID low to high: a lv 10 rarity
    /// 3 against b lv 10 rarity 5 gives 0, then 5 - 3 = 2, so b comes first.
    /// </summary>
    public static int CompareByLevel(Transform a, Transform b)
    {
        // 本来の場所？へ戻す
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = bMemoryData.memoryStatus.lv - aMemoryData.memoryStatus.lv;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// Rarity high to low, then level high to low, then masterMemoryID low to high.
    /// </summary>
    public static int CompareByRarity(Transform a, Transform b)
    {
        // 本来の場所？へ戻す
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = bMemoryData.rarity - aMemoryData.rarity;
        if (ret == 0)
        {
            ret = bMemoryData.memoryStatus.lv - aMemoryData.memoryStatus.lv;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// masterMemoryID low to high first, so rarity and level, both high to low, only part memories
    /// sharing a masterMemoryID.
    /// </summary>
    public static int CompareByGet(Transform a, Transform b)
    {
        // 本来の場所？へ戻す
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = bMemoryData.memoryStatus.lv - aMemoryData.memoryStatus.lv;
        }
        return ret;
    }

    /// <summary>
    /// Icons with an active lockIcon come before those without, then masterMemoryID low to high;
    /// equal lock state and masterMemoryID give 0. It reads the icon's lockIcon rather than
    /// MemoryData, so the order follows what the icon currently shows.
    /// </summary>
    public static int CompareByFavorite(Transform a, Transform b)
    {
        // 本来の場所？へ戻す
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryIcon aMemoryIcon = a.GetComponent<MemoryIcon>();
        MemoryIcon bMemoryIcon = b.GetComponent<MemoryIcon>();
        if (!aMemoryIcon.lockIcon.activeSelf && bMemoryIcon.lockIcon.activeSelf)
        {
            return 1;
        }
        else if (aMemoryIcon.lockIcon.activeSelf && !bMemoryIcon.lockIcon.activeSelf)
        {
            return -1;
        }

        MemoryData aMemoryData = aMemoryIcon.GetMemoryData();
        MemoryData bMemoryData = bMemoryIcon.GetMemoryData();

        int ret = 0;
        ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        return ret;
    }


    /// <summary>
    /// Scores each memory as its serve status times the icon's m_SpecialRate, high to low, then
    /// rarity high to low and masterMemoryID low to high. The difference is cast to int, which
    /// truncates toward zero: scores 100.5 and 100 give (int)0.5 = 0, so rarity decides.
    /// </summary>
    public static int CompareByServe(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryIcon aMemoryIcon = a.GetComponent<MemoryIcon>();
        MemoryIcon bMemoryIcon = b.GetComponent<MemoryIcon>();
        MemoryData aMemoryData = aMemoryIcon.GetMemoryData();
        MemoryData bMemoryData = bMemoryIcon.GetMemoryData();

        int ret = 0;
        ret = (int)(bMemoryData.memoryStatus.getServeStatus() * bMemoryIcon.m_SpecialRate -
              aMemoryData.memoryStatus.getServeStatus() * aMemoryIcon.m_SpecialRate);
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// Same scheme as CompareByServe, scored by the receive status times m_SpecialRate.
    /// </summary>
    public static int CompareByReceive(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryIcon aMemoryIcon = a.GetComponent<MemoryIcon>();
        MemoryIcon bMemoryIcon = b.GetComponent<MemoryIcon>();
        MemoryData aMemoryData = aMemoryIcon.GetMemoryData();
        MemoryData bMemoryData = bMemoryIcon.GetMemoryData();

        int ret = 0;
        ret = (int)(bMemoryData.memoryStatus.getReceiveStatus() * bMemoryIcon.m_SpecialRate -
              aMemoryData.memoryStatus.getReceiveStatus() * aMemoryIcon.m_SpecialRate);
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// Same scheme as CompareByServe, scored by the toss status times m_SpecialRate.
    /// </summary>
    public static int CompareByToss(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryIcon aMemoryIcon = a.GetComponent<MemoryIcon>();
        MemoryIcon bMemoryIcon = b.GetComponent<MemoryIcon>();
        MemoryData aMemoryData = aMemoryIcon.GetMemoryData();
        MemoryData bMemoryData = bMemoryIcon.GetMemoryData();

        int ret = 0;
        ret = (int)(bMemoryData.memoryStatus.getTossStatus() * bMemoryIcon.m_SpecialRate -
              aMemoryData.memoryStatus.getTossStatus() * aMemoryIcon.m_SpecialRate);
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// Same scheme as CompareByServe, scored by the spike status times m_SpecialRate.
    /// </summary>
    public static int CompareBySpike(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryIcon aMemoryIcon = a.GetComponent<MemoryIcon>();
        MemoryIcon bMemoryIcon = b.GetComponent<MemoryIcon>();
        MemoryData aMemoryData = aMemoryIcon.GetMemoryData();
        MemoryData bMemoryData = bMemoryIcon.GetMemoryData();

        int ret = 0;
        ret = (int)(bMemoryData.memoryStatus.getSpikeStatus() * bMemoryIcon.m_SpecialRate -
              aMemoryData.memoryStatus.getSpikeStatus() * aMemoryIcon.m_SpecialRate);
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// Same scheme as CompareByServe, scored by the block status times m_SpecialRate.
    /// </summary>
    public static int CompareByBlock(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryIcon aMemoryIcon = a.GetComponent<MemoryIcon>();
        MemoryIcon bMemoryIcon = b.GetComponent<MemoryIcon>();
        MemoryData aMemoryData = aMemoryIcon.GetMemoryData();
        MemoryData bMemoryData = bMemoryIcon.GetMemoryData();

        int ret = 0;
        ret = (int)(bMemoryData.memoryStatus.getBlockStatus() * bMemoryIcon.m_SpecialRate -
              aMemoryData.memoryStatus.getBlockStatus() * aMemoryIcon.m_SpecialRate);
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// power high to low, then rarity high to low and masterMemoryID low to high; unlike the serve
    /// family, m_SpecialRate is not applied.
    /// </summary>
    public static int CompareByPower(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = bMemoryData.memoryStatus.power - aMemoryData.memoryStatus.power;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// speed high to low, with the same rarity and masterMemoryID tie-breaks.
    /// </summary>
    public static int CompareBySpeed(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = bMemoryData.memoryStatus.speed - aMemoryData.memoryStatus.speed;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// technique high to low, with the same rarity and masterMemoryID tie-breaks.
    /// </summary>
    public static int CompareByTechnique(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = bMemoryData.memoryStatus.technique - aMemoryData.memoryStatus.technique;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// brain high to low, with the same rarity and masterMemoryID tie-breaks.
    /// </summary>
    public static int CompareByBrain(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = bMemoryData.memoryStatus.brain - aMemoryData.memoryStatus.brain;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// staminaMax high to low, with the same rarity and masterMemoryID tie-breaks.
    /// </summary>
    public static int CompareByStamina(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = bMemoryData.memoryStatus.staminaMax - aMemoryData.memoryStatus.staminaMax;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// jump high to low, with the same rarity and masterMemoryID tie-breaks.
    /// </summary>
    public static int CompareByJump(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        int ret = 0;
        ret = bMemoryData.memoryStatus.jump - aMemoryData.memoryStatus.jump;
        if (ret == 0)
        {
            ret = bMemoryData.rarity - aMemoryData.rarity;
        }
        if (ret == 0)
        {
            ret = aMemoryData.masterMemoryID - bMemoryData.masterMemoryID;
        }
        return ret;
    }

    /// <summary>
    /// Keeps non-icon children first like the others, then leaves the order of two icons to
    /// SortCaluculation.CompareByCharacterId.
    /// </summary>
    public static int CompareByCharaId(Transform a, Transform b)
    {
        if (a.name.IndexOf(sortDefaultName) == -1)
        {
            return -1;
        }
        else if (b.name.IndexOf(sortDefaultName) == -1)
        {
            return 1;
        }

        MemoryData aMemoryData = a.GetComponent<MemoryIcon>().GetMemoryData();
        MemoryData bMemoryData = b.GetComponent<MemoryIcon>().GetMemoryData();

        return SortCaluculation.CompareByCharacterId(aMemoryData, bMemoryData);
    }

    private static Dictionary<string, int> px;

	/// <summary>
	/// Dispatches a tap by the GameObject name of UIButton.current; SortBtn opens the sort popup
	/// and any other name does nothing.
	/// </summary>
	public void tapBtn ()
	{
		switch( UIButton.current.name ) {
			case "SortBtn":
				OnSortBtn();
				break;
		}
	}

}
