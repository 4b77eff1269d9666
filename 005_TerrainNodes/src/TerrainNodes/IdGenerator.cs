using Microsoft.VisualBasic.Devices;

namespace TerrainNodes
{
	/// <summary>
	/// The memory the engine's grids draw on, in megabytes: UInt32_0 the machine's physical memory,
	/// UInt32_1 what is free now. GeometryReclaimer frees grids while too little is left.
	/// </summary>
	public sealed class IdGenerator
	{
		private readonly ComputerInfo info = new ComputerInfo();

		public uint UInt32_0 => (uint)(info.TotalPhysicalMemory / (1024 * 1024));

		public uint UInt32_1 => (uint)(info.AvailablePhysicalMemory / (1024 * 1024));
	}
}
