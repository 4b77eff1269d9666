using System;
using System.Collections.Generic;
using GraphAssembly;

namespace TerrainNodes
{
	/// <summary>
	/// Queues masks by index from a DataReader, each with a callback that receives the loaded grid
	/// handle; LoadAll returns strings, and IsReady and Mode are settable.
	/// </summary>
	public interface IMaskLoader : Core.ICacheStore
	{
		void Reset();

		void QueueMask(int index, Core.DataReader reader, Action<GridNative.GridHandle> onLoaded);

		void QueueCallback(int index, Action<GridNative.GridHandle> callback);

		IEnumerable<string> LoadAll();

		bool IsReady
		{
			get;
			set;
		}

		LoadMode Mode
		{
			get;
			set;
		}
	}
}
