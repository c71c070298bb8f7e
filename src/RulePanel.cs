/*
 * Shows one of three rule texts in a scrolling label and makes its links tappable. The setData
 * coroutine sets the title and waits frame by frame until AppMgr.ruleData and the chosen text are
 * loaded. It then hands over to settingURLCollision, which rebuilds the label piece by piece and
 * measures where each link starts and ends. createollider covers each link with one to three
 * box-collider buttons named by link index. TapURL reads that index back and opens the stored URL.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RulePanel : MonoBehaviour
{
	private const float POS_X			= -365f;

	private const string URL_TITLE		= "公式ＨＰ";

	public	UILabel		titleLabel;
	public	UILabel		mainTxtLabel;

	public	UILabel		sizeCheckLabel;
	public	BoxCollider mainTxtCollide;
	public	UIScrollView	scrollView;
	public	UIScrollBar		scrollBar;

	private	string	textAll;

	private List<Vector2> startPositionList = new List<Vector2>();
	private List<Vector2> endPositionList = new List<Vector2>();
	private List<string>  rulTextList = new List<string>();

	private string[] URL_LINK = new string[] {"<<URL>>","<</URL>>"};
	private string[] INSTEAD_TEXT = new string[] {"<<INSTEAD>>","<</INSTEAD>>"};
	public enum RuleType{
		USE					= 0,		//利用規約
		TRANSACTION			= 1,		//特定商取引法
		SETTLEMENT			= 2,		//資金決済法
	};

	public static string[] RULE_TITLE_NAME = new string[]
	{
		"『ハイキュー!!ドンピシャマッチ!!』利用規約",
		"特定商取引に関する法律に基づく表示",
		"資金決済に関する法律に基づく表示"
	};

	void Start()
	{
		if(titleLabel != null) return;

	}

	public System.Collections.IEnumerator setData( RuleType type ){
		if(titleLabel == null) Start();

		titleLabel.text		= string.Empty;
		this.scrollBar.value = 0;
		if ( type == RuleType.USE ) {
			titleLabel.text	= "Android";
		}
		titleLabel.text += RULE_TITLE_NAME[ (int)type ];

		textAll = string.Empty;
		mainTxtLabel.text = string.Empty;

		while(AppMgr.ruleData == null) yield return 0;
		
		switch(type){
		case RuleType.USE:
			while(AppMgr.ruleData.useRuleTxt == null) yield return 0;
			textAll	= AppMgr.ruleData.useRuleTxt;
			break;
		case RuleType.TRANSACTION:
			while(AppMgr.ruleData.transactionRuleTxt == null) yield return 0;
			textAll		= AppMgr.ruleData.transactionRuleTxt;
			break;
		case RuleType.SETTLEMENT:
			while(AppMgr.ruleData.settlementRuleTxt == null) yield return 0;
			textAll		= AppMgr.ruleData.settlementRuleTxt;
			break;
		}
		this.settingURLCollision();
		yield return 0;
	}

	/// <summary>
	/// URLのTextをタップで開くようにする処理
	/// </summary>
	private void settingURLCollision(){
		bool isStart = true;
		int lineHeight = mainTxtLabel.fontSize + mainTxtLabel.spacingY;

		//URLの文字列を分割
		string[] splitString = textAll.Split(URL_LINK, StringSplitOptions.None);
		// After the split on the open and close markers, odd indices hold link text and even
		// indices hold the plain text around it; for example a<<URL>>x<</URL>>b gives a, x, b.
		for (int i = 0; i < splitString.Length; i++)
		{
			if (i % 2 == 1)
			{
				//当り判定設置する為の文字の割り出し
				//代行文言を使用する時は<<INSTEAD>>代行文言<</INSTEAD>>を使用する
				//代行文言にURLが入るのでURL部分と置き換える
				string ruleText = splitString[i];
				// A link written with an INSTEAD pair splits into three parts. The label shows
				// part 1 and part 2, the URL after the closing pair, is stored. Otherwise the link
				// text is both shown and stored. rulTextList gains one entry per link in text
				// order, which matches the collider ids.
				string[] inString = ruleText.Split(INSTEAD_TEXT, StringSplitOptions.None);
				if (inString.Length == 3 ) {
					ruleText = inString[1];
					rulTextList.Add(inString[2]);
				} else {
					rulTextList.Add(ruleText);
				}

				mainTxtLabel.text += ruleText;
			}
			else
			{
				mainTxtLabel.text += splitString[i];
			}
			string checkText = mainTxtLabel.text;
			string checkOutString = string.Empty;
			// Wrap breaks the text built so far as the label would. The width of the last wrapped
			// line gives the x where the next piece begins, and the line count gives the y.
			if (mainTxtLabel.Wrap(checkText, out checkOutString))
			{
				string[] breakStrings = checkOutString.Split('\n');
				for (int j = 0; j < breakStrings.Length; j++)
				{
					string endCheck = breakStrings[j];
					sizeCheckLabel.text = endCheck;
				}
				sizeCheckLabel.text = breakStrings[breakStrings.Length - 1];
				float centerX = sizeCheckLabel.width;
				float centerY = 0;
				// isStart flips after each measured piece, so successive pieces take y from
				// lineCount - 1 and then lineCount lines; with lineHeight 30 and 3 wrapped lines
				// that is -60 or -90.
				if (isStart)
				{
					centerY =  - (lineHeight * (breakStrings.Length - 1));
					isStart = false; 
				}
				else
				{
					centerY = -(lineHeight * breakStrings.Length);
					isStart = true;
				}
				Vector3 center = new Vector3(centerX, centerY, 0);
				// A point measured after link text is where that link ends, and one measured after
				// plain text is where the next link begins, so index j of both lists belongs to
				// link j.
				if (i % 2 == 1)
				{
					endPositionList.Add(center);
				}
				else
				{
					startPositionList.Add(center);
				}
			}
		}
		for (int j = 0; j < endPositionList.Count; j++)
		{
			createollider(startPositionList[j], endPositionList[j], j);
		}
	}

	/// <summary>
	/// URLのTextがタップされたら使う当り判定を作成する
	/// </summary>
	/// <param name="startPos">開始座標</param>
	/// <param name="endPos">終了座標</param>
	/// <param name="id">当り判定ID</param>
	private void createollider(Vector3 startPos, Vector3 endPos, int id)
	{
		int lineHeight = mainTxtLabel.fontSize + mainTxtLabel.spacingY;
		float width = 0;
		// countLine is the vertical distance from start to end in lines. With lineHeight 30, start
		// y -30 and end y -120 it is 3, giving a start box, a middle box one line tall and an end
		// box. Below 2, only the end box is made, running from the left edge to endPos.x.
		int countLine = (int)(startPos.y - endPos.y) / lineHeight;
		if (countLine >= 2)
		{
			GameObject startColObj = createCollisionObject(id);
			BoxCollider startCol = startColObj.AddComponent<BoxCollider>();
			AddWidget(ref startColObj, startCol, mainTxtLabel);
			width = mainTxtLabel.width - startPos.x;
			startCol.size = new Vector2(width, mainTxtLabel.fontSize);
			startCol.transform.localPosition = new Vector3(mainTxtLabel.transform.localPosition.x + (startPos.x + width / 2), startPos.y - mainTxtLabel.fontSize / 2 + mainTxtLabel.transform.localPosition.y, 0);
			if (countLine > 2)
			{
				GameObject centerColObj = createCollisionObject(id);
				BoxCollider centerCol = centerColObj.AddComponent<BoxCollider>();
				AddWidget(ref centerColObj, centerCol, mainTxtLabel);
				centerCol.size = new Vector2(mainTxtLabel.width, lineHeight * (countLine - 2) + mainTxtLabel.spacingY);
				centerCol.transform.localPosition = new Vector3(mainTxtLabel.transform.localPosition.x + mainTxtLabel.width / 2, startPos.y - (centerCol.size.y / 2 + mainTxtLabel.fontSize) + mainTxtLabel.transform.localPosition.y, 0);
			}
		}
		GameObject endColObj = createCollisionObject(id);
		BoxCollider endCol = endColObj.AddComponent<BoxCollider>();
		AddWidget(ref endColObj, endCol, mainTxtLabel);
		width = endPos.x; 
		endCol.size = new Vector2(width, mainTxtLabel.fontSize);
		endCol.transform.localPosition = new Vector3(mainTxtLabel.transform.localPosition.x + (endPos.x - width / 2), endPos.y + (mainTxtLabel.fontSize / 2 + mainTxtLabel.spacingY) + mainTxtLabel.transform.localPosition.y, 0);
		sizeCheckLabel.text = string.Empty;
	}

	private GameObject createCollisionObject(int id)
	{
		// The id in the name is the only link between a collider and its URL, and TapURL parses it
		// back.
		string objName = "Collision" + id.ToString();
		GameObject collisionObj = new GameObject(objName);
		collisionObj.layer = LayerMask.NameToLayer("2DUI");
		collisionObj.transform.parent	   = scrollView.transform;;
		collisionObj.transform.localPosition = Vector3.zero;
		collisionObj.transform.localScale    = Vector3.one;
		UIButton btn = collisionObj.AddComponent<UIButton>();
		EventDelegate.Set(btn.onClick, TapURL);
		return collisionObj;
	}

	private void AddWidget(ref GameObject obj, BoxCollider coll, UILabel label)
	{
		UIWidget widget = obj.AddComponent<UIWidget>();
		widget.width	= (int)coll.size.x;
		widget.height	= (int)coll.size.y;
		widget.depth	= label.depth + 1;
	}
	/// <summary>
	/// 当り判定がタップされたら保持しているURLを開く
	/// </summary>
	private void TapURL()
	{
		// For example a button named Collision2 gives index 2 into rulTextList.
		int checkId = int.Parse(UIButton.current.name.Replace("Collision", string.Empty));
		string launchUrl = rulTextList[checkId];
		Application.OpenURL(launchUrl);
		AppMgr.DebugLog( SurfDef.DebugLogType.INFO, "URL："+ launchUrl);
	}

	public void close(){
		Destroy(this.gameObject);
	}
}
