/*
 * Queues mask loads and callbacks, and runs them all in LoadAll. In Immediate mode a request loads
 * by the name IMaskNamer gives for its id. Otherwise the mask's bytes are read from the DataReader
 * at queue time and loaded from memory later. Each loaded handle is stored by id, locked if valid
 * and handed to the request's OnLoaded; failures become error messages. Queued callbacks then
 * receive a locked copy of the stored mask for their id.
 */
using System;
using System.Collections.Generic;
using Core;
using GridNative;

namespace TerrainNodes
{
	public sealed class MaskLoader : ICacheStore, IMaskLoader
	{
		private bool isReady;
		private LoadMode mode;
		private readonly List<MaskLoader.MaskRequest> requests = new List<MaskLoader.MaskRequest>();
		private readonly List<MaskLoader.PendingCallback> callbacks = new List<MaskLoader.PendingCallback>();
		private readonly Dictionary<int, GridHandle> loadedMasks = new Dictionary<int, GridHandle>();

		public void Reset()
		{
			// Clears only queued requests; queued callbacks and loaded masks stay.
			this.requests.Clear();
		}

		public void QueueMask(int maskId, DataReader reader, Action<GridHandle> onLoaded)
		{
			// Immediate requests are loaded by name later, so nothing is read from the reader.
			// Mode must stay the same until LoadAll, because an Immediate request carries no
			// bytes.
			if (this.Mode == LoadMode.Immediate)
			{
				this.requests.Add(new MaskLoader.MaskRequest(maskId, onLoaded));
				return;
			}
			// Otherwise the mask is a length-prefixed block (an Int32 count, then that many bytes)
			// consumed from the reader now.
			int count = reader.ReadInt32();
			byte[] bytes = reader.ReadBytes(count);
			this.requests.Add(new MaskLoader.MaskRequest(maskId, bytes, onLoaded));
		}

		public void QueueCallback(int maskId, Action<GridHandle> callback)
		{
			this.callbacks.Add(new MaskLoader.PendingCallback(maskId, callback));
		}

		public IEnumerable<string> LoadAll()
		{
			List<string> list = new List<string>();
			foreach (MaskLoader.MaskRequest current in this.requests)
			{
				if (this.LoadRequest(current) == MaskLoader.LoadResult.Failed)
				{
					// A failed load becomes a formatted message with the mask's name, and loading
					// continues with the next request.
					string maskName = ServiceLocator.Resolve<IMaskNamer>().GetMaskName(current.MaskId);
					string item = string.Format(ErrorMessages.UnableToReadMaskFile, maskName);
					list.Add(item);
				}
			}
			// Callbacks run after every request has loaded. Since loadedMasks is never cleared, a
			// callback can also get a mask from an earlier batch.
			foreach (MaskLoader.PendingCallback current2 in this.callbacks)
			{
				GridHandle mask = GridHandle.GStruct0_0;
				// For a missing id, TryGetValue sets mask to default(GridHandle), replacing
				// GStruct0_0. A valid mask is copied and the copy locked, so each callback gets
				// its own grid; an invalid one is passed as is.
				if (this.loadedMasks.TryGetValue(current2.MaskId, out mask) && mask.IsValid)
				{
					mask = GridOperations.CopyMask(mask);
					GridOperations.LockGrid(mask);
				}
				if (current2.Callback != null)
				{
					current2.Callback(mask);
				}
			}
			// Both queues are emptied, so each request and callback runs once.
			this.requests.Clear();
			this.callbacks.Clear();
			return list;
		}

		public bool IsReady
		{
			get
			{
				return this.isReady;
			}
			set
			{
				this.isReady = value;
			}
		}

		public LoadMode Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		private MaskLoader.LoadResult LoadRequest(MaskLoader.MaskRequest request)
		{
			GridHandle mask;
			if (this.Mode == LoadMode.Immediate)
			{
				mask = GridOperations.LoadMask(ServiceLocator.Resolve<IMaskNamer>().GetMaskName(request.MaskId));
			}
			else
			{
				mask = GridOperations.LoadMaskFromMemory(request.MaskBytes, request.MaskBytes.Length);
			}
			if (mask.IsValid)
			{
				GridOperations.LockGrid(mask);
			}
			// Stored even when invalid; a later request with the same id replaces it.
			this.loadedMasks[request.MaskId] = mask;
			if (request.OnLoaded != null)
			{
				// OnLoaded gets the stored handle itself, while queued callbacks get a copy.
				request.OnLoaded(mask);
			}
			if (!mask.IsValid)
			{
				return MaskLoader.LoadResult.Failed;
			}
			return MaskLoader.LoadResult.Succeeded;
		}

		private struct MaskRequest
		{
			private int maskId;
			private byte[] maskBytes;
			private Action<GridHandle> onLoaded;

			public MaskRequest(int maskId, Action<GridHandle> onLoaded) : this()
			{
				this.MaskId = maskId;
				this.MaskBytes = null;
				this.OnLoaded = onLoaded;
			}

			public MaskRequest(int maskId, byte[] maskBytes, Action<GridHandle> onLoaded) : this()
			{
				this.MaskId = maskId;
				this.MaskBytes = maskBytes;
				this.OnLoaded = onLoaded;
			}

			public int MaskId
			{
				readonly get
				{
					return this.maskId;
				}
				private set
				{
					this.maskId = value;
				}
			}

			public byte[] MaskBytes
			{
				readonly get
				{
					return this.maskBytes;
				}
				private set
				{
					this.maskBytes = value;
				}
			}

			public Action<GridHandle> OnLoaded
			{
				readonly get
				{
					return this.onLoaded;
				}
				private set
				{
					this.onLoaded = value;
				}
			}
		}

		private struct PendingCallback
		{
			public int MaskId;

			public Action<GridHandle> Callback;

			public PendingCallback(int maskId, Action<GridHandle> callback)
			{
				this.MaskId = maskId;
				this.Callback = callback;
			}
		}

		private enum LoadResult
		{
			Failed,
			Succeeded
		}
	}
}
