using System;

namespace TerrainNodes
{
	/// <summary>
	/// Numbers the nodes of a session share, each by index (1 the seed the noise generators add to
	/// their own, 2 the export options): Flush moves every number on and tells those listening, so
	/// the generators draw new variants.
	/// </summary>
	public sealed class SessionEvents : IEventBus
	{
		private readonly uint[] ids = new uint[4];

		public event Action EventRaised;

		public uint GetEventId(int index) => ids[index];

		public void Flush()
		{
			for (int i = 0; i < ids.Length; i++)
			{
				ids[i]++;
			}
			EventRaised?.Invoke();
		}
	}
}
