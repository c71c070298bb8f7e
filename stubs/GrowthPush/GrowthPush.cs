// Service stand-in for the Growth Push SDK (push notifications): logs what it was asked; the device token is made
// once per run.
using System;
using UnityEngine;

public class GrowthPush
{
	public enum Environment { Development, Production }

	static readonly GrowthPush s_Instance = new GrowthPush();
	string m_Token;

	public static GrowthPush GetInstance() { return s_Instance; }

	public void Initialize(string applicationId, string credentialId, Environment environment)
	{
		Debug.Log("[GrowthPush] Initialize applicationId=" + applicationId + " environment=" + environment);
	}

	public void RequestDeviceToken(string senderId)
	{
		if (m_Token == null) m_Token = Guid.NewGuid().ToString("N");
		Debug.Log("[GrowthPush] RequestDeviceToken senderId=" + senderId);
	}

	public string GetDeviceToken() { return m_Token; }
	public void ClearBadge() { Debug.Log("[GrowthPush] ClearBadge"); }
	public void TrackEvent(string name) { Debug.Log("[GrowthPush] TrackEvent " + name); }
	public void SetDeviceTags() { Debug.Log("[GrowthPush] SetDeviceTags"); }
	public void RenderMessage(string uuid) { Debug.Log("[GrowthPush] RenderMessage " + uuid); }
}
