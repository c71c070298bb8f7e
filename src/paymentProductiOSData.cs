/*
 * Same fields as paymentProductData, held as a separate type.
 */
using UnityEngine;

public class paymentProductiOSData{
	public int id;
	public string product_id;
	public string name;
	public int real_money;
	public int display_price;
	public int item_id;
}
