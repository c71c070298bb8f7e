// Service stand-in for the Partytrack ad-tracking SDK: logs the events and payments it is sent.
using UnityEngine;

public static class Partytrack
{
	public static void sendEvent(int eventId) { Debug.Log("[Partytrack] sendEvent " + eventId); }

	public static void sendPayment(string itemName, int itemNum, string currency, int price)
	{
		Debug.Log("[Partytrack] sendPayment " + itemName + " x" + itemNum + " " + price + " " + currency);
	}
}
