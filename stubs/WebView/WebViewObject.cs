// Service stand-in for the web view plugin (WebViewObject): a MonoBehaviour that records the page's URL, margins and
// visibility and logs them; nothing is shown. CallFromJS is the native side's way in (a page's message).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> m_Callback;
	public string url { get; private set; }
	public int left, top, right, bottom;
	public bool visibility { get; private set; }

	public void Init(Action<string> cb) { m_Callback = cb; }

	public void SetMargins(int left, int top, int right, int bottom)
	{
		this.left = left; this.top = top; this.right = right; this.bottom = bottom;
		Debug.Log("[WebView] margins " + left + "," + top + "," + right + "," + bottom);
	}

	public void LoadURL(string url)
	{
		this.url = url;
		Debug.Log("[WebView] load " + url);
	}

	public void SetVisibility(bool v)
	{
		visibility = v;
		Debug.Log("[WebView] " + (v ? "shown " + url : "hidden"));
	}

	public void CallFromJS(string message)
	{
		if (m_Callback != null) m_Callback(message);
	}
}
