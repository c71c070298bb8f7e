// Stand-in for Unity 5's UnityEngine.Profiler memory figures, taken from this process's GC.
using System;

namespace UnityEngine
{
	public static class Profiler
	{
		static uint Clamp(long bytes) { return (uint)Math.Min(bytes, uint.MaxValue); }

		public static uint GetMonoUsedSize() { return Clamp(GC.GetTotalMemory(false)); }
		public static uint GetMonoHeapSize() { return Clamp(GC.GetGCMemoryInfo().HeapSizeBytes); }
		public static uint GetTotalAllocatedMemory() { return Clamp(Environment.WorkingSet); }
		public static uint GetTotalReservedMemory() { return Clamp(Math.Max(Environment.WorkingSet, GC.GetGCMemoryInfo().TotalCommittedBytes)); }
	}
}
