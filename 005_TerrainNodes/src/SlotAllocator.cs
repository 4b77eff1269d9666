/*
 * Tracks which integer slots are in use as a list of flags. Acquire takes the lowest free index or
 * appends a new one. Reserve marks a given index used, padding with free slots. Release frees an
 * index and trims trailing free slots.
 */
using System;
using System.Collections.Generic;
using Core;

namespace TerrainNodes
{
	public sealed class SlotAllocator : ICacheStore, IMaskCache
	{
		private List<bool> slots = new List<bool>();

		public int Acquire()
		{
			int index = this.slots.FindIndex((bool used) => !used);
			if (index != -1)
			{
				this.slots[index] = true;
			}
			else
			{
				index = this.slots.Count;
				this.slots.Add(true);
			}
			return index;
		}

		public void Reserve(int index)
		{
			if (index < this.slots.Count)
			{
				this.slots[index] = true;
				return;
			}
			while (index > this.slots.Count)
			{
				this.slots.Add(false);
			}
			this.slots.Add(true);
		}

		public void Release(int index)
		{
			this.slots[index] = false;
			// For example, [used, free, used] after Release(2) shrinks to [used], so the next
			// appended index is 1.
			while (this.slots.Count > 0 && !this.slots[this.slots.Count - 1])
			{
				this.slots.RemoveAt(this.slots.Count - 1);
			}
		}
	}
}
