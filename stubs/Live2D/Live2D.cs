// Stand-in for the Live2D Cubism 2 SDK's motions (live2d.AMotion, live2d.MotionQueueManager): nothing is drawn;
// a motion runs for its length on the frame clock and is then finished.
using UnityEngine;

namespace live2d
{
	public class AMotion
	{
		public readonly string name;
		public readonly float seconds;
		public int fadeInMsec, fadeOutMsec;

		public AMotion(string name, float seconds) { this.name = name; this.seconds = seconds; }
	}

	public class MotionQueueManager
	{
		AMotion m_Motion;
		float m_Start;

		public int startMotion(AMotion motion, bool isDelete)
		{
			m_Motion = motion;
			m_Start = Time.time;
			return 0;
		}

		public bool isFinished() { return m_Motion == null || Time.time - m_Start >= m_Motion.seconds; }
		public void stopAllMotions() { m_Motion = null; }
	}
}
