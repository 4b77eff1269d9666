using System.Collections.Generic;

namespace TerrainNodes
{
	/// <summary>
	/// The changes made while a node is being edited, in the order they were made; each is done
	/// when it is added and can be taken back, the last first.
	/// </summary>
	public sealed class ChangeScope
	{
		private readonly List<IAction> changes = new List<IAction>();

		public List<IAction> GetChanges() => changes;

		public bool HasChanges() => changes.Count > 0;

		public void Run(IAction change)
		{
			change.Execute();
			changes.Add(change);
		}

		public void RevertLast()
		{
			changes[changes.Count - 1].Undo();
			changes.RemoveAt(changes.Count - 1);
		}

		public void Clear() => changes.Clear();

		/// <summary>
		/// Forgets the changes after the first count, leaving them in place.
		/// </summary>
		public void Reset(int count) => changes.RemoveRange(count, changes.Count - count);
	}
}
