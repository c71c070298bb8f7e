/*
 * Static shared state with no locking or reset logic; each field keeps its value until some caller
 * reassigns or clears it.
 */
using System.Collections.Generic;

public class GashaAnimData
{
	public static System.Collections.Generic.List<GashaDef.GashaMemoryData> dropMemoryList = new System.Collections.Generic.List<GashaDef.GashaMemoryData>();

	public static System.Collections.Generic.Dictionary<int, int> pileupGetPointList = new System.Collections.Generic.Dictionary<int, int> ();

	public static bool onceFlag = false;

	public static int gashaPage = 0;

	public static long pileupPullId = 0;
}
