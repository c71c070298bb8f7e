#if UNITY_IPHONE
namespace SmartBeat
{
	public class SmartBeatIOSBinding
	{
	}
}
#endif
