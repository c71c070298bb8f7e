/*
 * Record of one past purchase: product, name, purchase time and price.
 */
using UnityEngine;
using System;

public class PaymentHistoryData
{
	public string product_id;
	public string name;
	public DateTime buyDate;
	public int price;
}
