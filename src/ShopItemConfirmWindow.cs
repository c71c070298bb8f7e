/*
 * Confirms a purchase. setInfo remembers the selected row and shows the remaining count, the coin
 * balance and the message. okTap sends the user to payment when coins are short; otherwise it
 * posts shop_id and price to the buy API. callBackBuy confirms success, increments buyNum, redraws
 * the row, takes the new balance from the response and hides the window. On error, closing the
 * message returns to the previous scene.
 */
using UnityEngine;

public class ShopItemConfirmWindow : TweenWindow {
	public UILabel amountLabel;
	public UILabel coinLabel;
	public UILabel contentLabel;
	public UILabel okLabel;

	ShopItem nowSelectItem;

	public void setInfo(ShopItem item){
		amountLabel.text = (item.data.limitNum - item.data.buyNum).ToString();
		if(item.data.limitNum == 0){
			// A limitNum of 0 is shown as unlimited.
			amountLabel.text = "無制限";
		}
		coinLabel.text = AppMgr.userData.getTotalStone().ToString();
		contentLabel.text = string.Format("[565656FF]飛翔コインを{0}消費して{1}を購入します。[-]",item.data.price,item.data.name);
		// A price equal to the balance is still affordable, e.g. price 100 with 100 coins.
		if(item.data.price <= AppMgr.userData.getTotalStone()){
			okLabel.text = "OK";
		}else{
			okLabel.text = "購買部へ";
			contentLabel.text += "\n\n[C41F00FF]飛翔コインが足りません。";
		}
		nowSelectItem = item;
	}

	public override void Hide (EventDelegate.Callback onFinished=null)
	{
		// Clears the selection; okTap and callBackBuy both read nowSelectItem, so they only work
		// between setInfo and Hide.
		nowSelectItem = null;
		base.Hide (onFinished);
	}


	public void okTap(){
		var currentScene = AppMgr.getSceneBaseManager();

		if(nowSelectItem.data.price > AppMgr.userData.getTotalStone()){
			currentScene.changeScene(SurfDef.Scene.SCENE_PAYMENT);
			return;
		}


		// The loading overlay stays up until callBackBuy hides it.
		currentScene.openCircleLoading(0.502f);
		var client = WebClient.GetComponent();
		var form = new WWWForm();
		form.AddField("shop_id",nowSelectItem.data.shopId);
		form.AddField("price",nowSelectItem.data.price);

		client.callWebApi(AppMgr.GetWebServerApiAddr() + "Shop/itemshop/buy",callBackBuy,form);
	}

	public void callBackBuy(string text){

		var json = MiniJSON.Json.Deserialize(text) as System.Collections.Generic.Dictionary<string,object>;

		var currentScene = AppMgr.getSceneBaseManager();

		currentScene.hideCircleLoading();

		// Success is detected only by the absence of an error_message key.
		if(!json.ContainsKey("error_message")){
			
			var mb = MessageBox.Create(UIRoot.list[0].transform,MessageBoxDef.MessageBoxType.OK,nowSelectItem.data.name+"を購入しました。\nアイテムはプレゼントボックスに送られます。", "確認",true);
			mb.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, ()=>mb.hideAnimation());

			nowSelectItem.data.buyNum ++;
			nowSelectItem.OnValidate();

			// The balance is replaced with the server's paid and free stone counts instead of
			// subtracting the price locally.
			AppMgr.userData.stoneValueUpdate(System.Convert.ToInt32(json["result_stone_pay_num"]),System.Convert.ToInt32(json["result_stone_free_num"]));
			
			currentScene.header.updateStatus();

			Hide();
			
		}else{
			var mb = MessageBox.Create(UIRoot.list[0].transform,MessageBoxDef.MessageBoxType.OK,System.Convert.ToString(json["error_message"]), "確認",true);
			mb.SetButtonEvent(MessageBoxDef.MessageBoxButtonType.OK, ()=>currentScene.backScene(false));
		}
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
