/*
 * Shared event source with indexed event ids, an EventRaised notice and a Flush call.
 */
using System;
using GraphAssembly;

namespace TerrainNodes
{
	public interface IEventBus : Core.ICacheStore
	{
		uint GetEventId(int index);

		event Action EventRaised;

		void Flush();
	}
}
