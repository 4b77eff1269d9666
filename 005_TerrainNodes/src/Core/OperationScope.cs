using System;
using TerrainInterop;

namespace Core
{
	/// <summary>
	/// A named section of the engine's CPU profile, open for the scope's lifetime.
	/// </summary>
	public sealed class OperationScope : IDisposable
	{
		public OperationScope(string name)
		{
			ProfilerNative.ProfilerStart(name);
		}

		public void Dispose()
		{
			ProfilerNative.ProfilerStop();
		}
	}
}
