/*
 * Builds and edits one user's memory board window. Parse turns the server JSON list into Data
 * records, choosing the element record subclass by element_type. Create instantiates each record,
 * links children to parents by element id and orders siblings by saved depth. UpdateElementDepth
 * and GetNowElementDataList read the live BoardElement instances back into depths and records.
 * Renaming runs ChangeNameEdit to strip characters, SubmitNameEdit to post the name, and
 * webCallBackNameEdit to confirm or roll back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class MemoryBoard : TweenWindow
{
	/// <summary>
	/// Same factor as the literal 4 in Parse that multiplies the server scale values.
	/// </summary>
	public const float SERVER_SCALE_OFFSET = 4f;

	/// <summary>
	/// Same step as the literal 4 in UpdateElementDepth.
	/// </summary>
	private const int ELEMENT_DEPTH = 4;

	public const string NAME_CHANGE_POPUP = "ボード名を変更しました。";

	public const string NAME_CHANGE_ERR_POPUP = "ボード名の変更に失敗しました。";

	public Transform elementParent;

	public UILabel boardNameLabel;

	public UIInput boardNameInput;

	/// <summary>
	/// Last name the server accepted; webCallBackNameEdit restores the input to it when a rename
	/// fails.
	/// </summary>
	private string boardName;

	public UIButton boardNameEditButton;

	public TweenPosition boardNameEditButtonTween;

	public UILabel nameLabel;

	public UILabel nameLabelShadow;

	public ABSprite backGround;

	public long id;

	public List<UIDragDropContainer> Containers;

	/// <summary>
	/// The background is only set when bgItemId exists in the item master data. Name editing is
	/// enabled or hidden together for the input and its button.
	/// </summary>
	public static MemoryBoard Create(Transform parent, MemoryBoard.Data boardData, bool isNameEdit = false)
	{
		MemoryBoard memoryBoard = UnityEngine.Object.Instantiate<MemoryBoard>(UnityEngine.Resources.Load<MemoryBoard>("Prefab/Board/Dynamic/MemoryBoard"));
		memoryBoard.transform.parent = parent;
		memoryBoard.transform.localScale = Vector3.one;
		memoryBoard.transform.localPosition = Vector3.zero;
		memoryBoard.id = boardData.id;
		memoryBoard.nameLabel.text = boardData.userName;
		memoryBoard.nameLabelShadow.text = boardData.userName;
		memoryBoard.boardNameInput.value = boardData.boardName;
		if (AppMgr.itemMasterDataDictionary.ContainsKey(boardData.bgItemId))
		{
			memoryBoard.backGround.m_AtlasName = AppMgr.itemMasterDataDictionary[boardData.bgItemId].atlasName;
			memoryBoard.backGround.spriteName = AppMgr.itemMasterDataDictionary[boardData.bgItemId].spriteName;
		}
		memoryBoard.boardNameInput.enabled = isNameEdit;
		memoryBoard.boardNameEditButton.gameObject.SetActive(isNameEdit);
		memoryBoard.boardName = boardData.boardName;
		Dictionary<long, BoardElement> dictionary = new Dictionary<long, BoardElement>();
		SortedList<int, List<BoardElement>> sortedList = new SortedList<int, List<BoardElement>>();
		// First pass: instantiate each element, map element id to instance and group instances by
		// saved depth. Dictionary.Add throws if two elements share an id.
		foreach (MemoryBoard.ElementData elementData in boardData.elementList)
		{
			BoardElement item = elementData.CreateInstance(memoryBoard.elementParent);
			dictionary.Add(elementData.id, elementData.obj);
			if (!sortedList.ContainsKey(elementData.depth))
			{
				sortedList.Add(elementData.depth, new List<BoardElement>
				{
					item
				});
			}
			else
			{
				sortedList[elementData.depth].Add(item);
			}
		}
		// Second pass, after all instances exist, so a parent listed after its child can still be
		// found. A parentId of 0 means top level; a nonzero id with no matching element deletes
		// the child.
		foreach (MemoryBoard.ElementData elementData2 in boardData.elementList)
		{
			if (dictionary.ContainsKey(elementData2.parentId))
			{
				elementData2.obj.SetParent(dictionary[elementData2.parentId]);
			}
			else if (elementData2.parentId != 0L)
			{
				elementData2.obj.Delete(false);
			}
		}
		// Sibling order follows ascending depth, and elements with equal depth keep list order.
		// For depths 8, 0, 8 the second element gets index 0, the first 1 and the third 2.
		int num = 0;
		using (IEnumerator<List<BoardElement>> enumerator3 = sortedList.Values.GetEnumerator())
		{
			while (enumerator3.MoveNext())
			{
				foreach (BoardElement boardElement in enumerator3.Current)
				{
					boardElement.transform.SetSiblingIndex(num++);
				}
			}
		}
		return memoryBoard;
	}

	/// <summary>
	/// Collects records for every live BoardElement except those in NONE or LAYOUT_LIST mode. As a
	/// side effect, top-level elements are reparented to elementParent first, so their recorded
	/// position is relative to it.
	/// </summary>
	public List<MemoryBoard.ElementData> GetNowElementDataList()
	{
		List<MemoryBoard.ElementData> list = new List<MemoryBoard.ElementData>();
		foreach (BoardElement boardElement in BoardElement.insList)
		{
			if (boardElement.GetMode() != BoardElement.MODE.NONE && boardElement.GetMode() != BoardElement.MODE.LAYOUT_LIST)
			{
				if (boardElement.parentElement == null)
				{
					boardElement.transform.parent = this.elementParent;
				}
				list.Add(boardElement.GetData());
			}
		}
		return list;
	}

	/// <summary>
	/// Same filter as GetNowElementDataList but without reparenting or building records.
	/// </summary>
	public List<BoardElement> GetNowElementList()
	{
		List<BoardElement> list = new List<BoardElement>();
		foreach (BoardElement boardElement in BoardElement.insList)
		{
			if (boardElement.GetMode() != BoardElement.MODE.NONE && boardElement.GetMode() != BoardElement.MODE.LAYOUT_LIST)
			{
				list.Add(boardElement);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns int.MinValue when elementParent has no BoardElement children.
	/// </summary>
	public int GetMaxDepth()
	{
		int num = int.MinValue;
		foreach (Transform child in this.elementParent)
		{
			BoardElement component = child.GetComponent<BoardElement>();
			if (component && num < component.GetDepth())
			{
				num = component.GetDepth();
			}
		}
		return num;
	}

	/// <summary>
	/// Rewrites depths from sibling order: index 0, 1, 2 become depth 0, 4, 8, leaving each element
	/// room for its own sub-layers. The selected element's colder widget is then placed 2 above the
	/// highest depth.
	/// </summary>
	public void UpdateElementDepth()
	{
		if (this.elementParent == null)
		{
			return;
		}
		foreach (Transform child in this.elementParent)
		{
			BoardElement component = child.GetComponent<BoardElement>();
			if (component)
			{
				component.SetDepth(child.GetSiblingIndex() * 4);
			}
		}
		if (BoardElement.selected != null && BoardElement.selected.colder != null)
		{
			BoardElement.selected.colder.depth = this.GetMaxDepth() + 2;
		}
	}

	/// <summary>
	/// Expects a top-level "list" array of boards, each with an "elements" array. Boards are keyed
	/// by user_board_id converted to int, and a duplicate id makes Add throw.
	/// </summary>
	public static Dictionary<int, MemoryBoard.Data> Parse(string text)
	{
		Dictionary<int, MemoryBoard.Data> dictionary = new Dictionary<int, MemoryBoard.Data>();
		foreach (object obj in ((IList)(Json.Deserialize(text) as Dictionary<string, object>)["list"]))
		{
			IDictionary dictionary2 = (IDictionary)obj;
			MemoryBoard.Data data = new MemoryBoard.Data();
			data.id = Convert.ToInt64(dictionary2["user_board_id"]);
			data.bgItemId = Convert.ToInt32(dictionary2["board_item_id"]);
			data.boardName = Convert.ToString(dictionary2["board_name"]);
			data.userName = Convert.ToString(dictionary2["user_name"]);
			data.rank = Convert.ToInt32(dictionary2["weekly_like_rank"]);
			data.likeCount = Convert.ToInt32(dictionary2["weekly_like_count"]);
			data.dailyUseLike = Convert.ToInt32(dictionary2["daily_use_like"]);
			data.elementList = new List<MemoryBoard.ElementData>();
			foreach (object obj2 in ((IList)dictionary2["elements"]))
			{
				IDictionary dictionary3 = (IDictionary)obj2;
				MemoryBoard.ElementData elementData;
				// Type 4 becomes a memory record and 6 a frame record; every other code, including
				// 5, is read as an atlas element.
				switch (Convert.ToInt32(dictionary3["element_type"]))
				{
				case 1:
				case 2:
				case 3:
				default:
					elementData = new MemoryBoard.AtlasElementData
					{
						masterItemId = Convert.ToInt32(dictionary3["master_item_id"]),
						atlasName = Convert.ToString(dictionary3["board_atlas_name"]),
						spriteName = Convert.ToString(dictionary3["board_sprite_name"]),
						dockAtlasName = Convert.ToString(dictionary3["board_dock_atlas_name"]),
						dockSpriteName = Convert.ToString(dictionary3["board_dock_sprite_name"])
					};
					break;
				case 4:
					elementData = new MemoryBoard.MemoryElemenData
					{
						masterMemoryid = Convert.ToInt32(dictionary3["master_memory_id"]),
						userMemoryId = Convert.ToInt32(dictionary3["user_memory_id"]),
						direction = Convert.ToInt32(dictionary3["direction"]),
						rarity = Convert.ToInt32(dictionary3["rarity"]),
						additionLv = Convert.ToInt32(dictionary3["addition_lv"])
					};
					break;
				case 6:
					elementData = new MemoryBoard.MemoryFrameElementData();
					break;
				}
				elementData.pos = new Vector3((float)Convert.ToDouble(dictionary3["pos_x"]), (float)Convert.ToDouble(dictionary3["pos_y"]), 0f);
				// Server scale is multiplied by 4, and z is fixed at 0 for both position and
				// scale.
				elementData.scl = new Vector3((float)Convert.ToDouble(dictionary3["scl_x"]) * 4f, (float)Convert.ToDouble(dictionary3["scl_y"]) * 4f, 0f);
				elementData.rotZ = (float)Convert.ToDouble(dictionary3["rot_z"]);
				elementData.depth = Convert.ToInt32(dictionary3["depth"]);
				elementData.type = (MemoryBoard.ElementData.Type)Convert.ToInt32(dictionary3["element_type"]);
				elementData.id = Convert.ToInt64(dictionary3["user_board_element_id"]);
				elementData.parentId = Convert.ToInt64(dictionary3["parent_user_board_element_id"]);
				elementData.num = Convert.ToInt32(dictionary3["element_num"]);
				// Every parsed element is marked CHANGE, so it counts as existing on the server
				// rather than NEW.
				elementData.opType = MemoryBoard.ElementData.OPTYPE.CHANGE;
				data.elementList.Add(elementData);
			}
			dictionary.Add(Convert.ToInt32(dictionary2["user_board_id"]), data);
		}
		return dictionary;
	}

	public void TapNameEditButton()
	{
		this.boardNameInput.isSelected = true;
	}

	/// <summary>
	/// Runs on input changes. It drops UTF-16 surrogate characters, so characters outside the Basic
	/// Multilingual Plane are lost, and then removes line breaks, ASCII spaces and full-width
	/// spaces. For example, "My Board\n" becomes "MyBoard".
	/// </summary>
	public void ChangeNameEdit()
	{
		string str = this.boardNameInput.value;
		string text = string.Empty;
		foreach (char c in this.boardNameInput.value)
		{
			if (!char.IsSurrogate(c))
			{
				text += c;
			}
		}
		str = text;
		str = str.Replace("\n", string.Empty);
		str = str.Replace("\r", string.Empty);
		str = str.Replace(" ", string.Empty);
		str = str.Replace("　", string.Empty);
		this.boardNameInput.value = str;
	}

	/// <summary>
	/// Posts the board id and the label text to the rename API and shows the loading overlay, which
	/// webCallBackNameEdit hides.
	/// </summary>
	public void SubmitNameEdit()
	{
		SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
		WWWForm wwwform = new WWWForm();
		wwwform.AddField("user_board_id", this.id.ToString());
		wwwform.AddField("board_name", this.boardNameLabel.text);
		sceneBaseManager.webClient.callWebApi(AppMgr.GetWebServerApiAddr() + "board/list/nameedit", new WebClient.CallBackMethod(this.webCallBackNameEdit), wwwform);
		sceneBaseManager.openCircleLoading(0.502f);
	}

	/// <summary>
	/// A null check_info means success, and the input's value becomes the new saved name. Otherwise
	/// the server's check_info is appended to the failure message and the input reverts to the last
	/// saved name.
	/// </summary>
	public void webCallBackNameEdit(string text)
	{
		SceneMgr sceneBaseManager = AppMgr.getSceneBaseManager();
		Dictionary<string, object> dictionary = Json.Deserialize(text) as Dictionary<string, object>;
		if (dictionary["check_info"] == null)
		{
			MessageBox messageBox = MessageBox.Create(sceneBaseManager.objNGUIRoot.transform, MessageBoxDef.MessageBoxType.OK, "ボード名を変更しました。", "確認", true);
			messageBox.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
			{
				messageBox.hideAnimation();
			});
			this.boardName = this.boardNameInput.value;
		}
		else
		{
			MessageBox messageBox2 = MessageBox.Create(sceneBaseManager.objNGUIRoot.transform, MessageBoxDef.MessageBoxType.OK, "ボード名の変更に失敗しました。\n" + (string)dictionary["check_info"], "確認", true);
			messageBox2.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, delegate
			{
				messageBox2.hideAnimation();
			});
			this.boardNameInput.value = this.boardName;
		}
		sceneBaseManager.hideCircleLoading();
	}

	public class Data
	{
		public long id;

		public string boardName;

		public string userName;

		public int bgItemId;

		public int rank;

		public int likeCount;

		public int dailyUseLike;

		public List<MemoryBoard.ElementData> elementList;
	}

	/// <summary>
	/// Common record for one board element; obj is filled by CreateInstance, and num becomes the
	/// element's value.
	/// </summary>
	public abstract class ElementData
	{
		public BoardElement obj;

		public long id;

		/// <summary>
		/// Zero marks a top-level element when MemoryBoard.Create links parents.
		/// </summary>
		public long parentId;

		public int num;

		public MemoryBoard.ElementData.Type type;

		public MemoryBoard.ElementData.OPTYPE opType = MemoryBoard.ElementData.OPTYPE.NONE;

		public Vector3 pos;

		public Vector3 scl;

		public float rotZ;

		/// <summary>
		/// Used by MemoryBoard.Create to order siblings, and by ElementMemory to pick its depth
		/// band.
		/// </summary>
		public int depth;

		public abstract BoardElement CreateInstance(Transform Parent);

		public enum OPTYPE
		{
			NONE,
			NEW,
			CHANGE,
			DELETE
		}

		/// <summary>
		/// Values match the server's element_type codes 1 to 6.
		/// </summary>
		public enum Type
		{
			PIN = 1,
			STICKER,
			BG,
			MEMORY,
			TALK,
			MEMORY_FRAME
		}
	}

	public class MemoryElemenData : MemoryBoard.ElementData
	{
		/// <summary>
		/// Passes num as the card's value and maxValue, and stores the new card in obj so that
		/// Create can link parents.
		/// </summary>
		public override BoardElement CreateInstance(Transform Parent)
		{
			this.obj = ElementMemory.Create(Parent, this, BoardElement.MODE.NON_EDITTABLE, this.num);
			return this.obj;
		}

		public int masterMemoryid;

		public int userMemoryId;

		public int direction;

		public int rarity;

		public int additionLv;
	}

	public class AtlasElementData : MemoryBoard.ElementData
	{
		/// <summary>
		/// Builds an atlas element with num as its value and keeps it in obj.
		/// </summary>
		public override BoardElement CreateInstance(Transform Parent)
		{
			this.obj = ElementAtlas.Create(Parent, this, BoardElement.MODE.NON_EDITTABLE, this.num);
			return this.obj;
		}

		public int masterItemId;

		public string atlasName;

		public string spriteName;

		public string dockAtlasName;

		public string dockSpriteName;
	}

	public class MemoryFrameElementData : MemoryBoard.ElementData
	{
		/// <summary>
		/// Frames take no extra fields; ElementMemoryFrame.Create reads only the shared ones.
		/// </summary>
		public override BoardElement CreateInstance(Transform Parent)
		{
			this.obj = ElementMemoryFrame.Create(Parent, this);
			return this.obj;
		}
	}
}
