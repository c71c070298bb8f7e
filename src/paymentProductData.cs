/*
 * Fields describing one purchasable product, its prices and its item ID.
 */
using UnityEngine;

public class paymentProductData{
	public int id;
	public string product_id;
	public string name;
	public int real_money;
	public int display_price;
	public int item_id;
}
