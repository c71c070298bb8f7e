/*
 * Reads and writes the system clipboard by passing strings straight to native functions linked
 * into the app binary.
 */
using System.Runtime.InteropServices; 

public class Clipboard
{
	[DllImport("__Internal")]
	private static extern void _SetClipboard(string value);  

	[DllImport("__Internal")]
	private static extern string _GetClipboard();  

	public static void SetClipboard(string value)  
	{  
		_SetClipboard(value);  
	}  

    public static string GetClipboard()  
	{  
        return  _GetClipboard();
	}
}
