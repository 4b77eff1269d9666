using System.Collections.Generic;

namespace TerrainNodes
{
	/// <summary>
	/// The commands an edit of a node has run so far, newest last: the edit's end makes one
	/// undoable step of them, a cancel takes them back.
	/// </summary>
	public sealed class ChangeScope
	{
		private readonly List<IAction> changes = new List<IAction>();

		public void Add(IAction change)
		{
			changes.Add(change);
		}

		public List<IAction> GetChanges() => changes;

		public bool HasChanges() => changes.Count > 0;

		/// <summary>
		/// Takes the newest change back and forgets it.
		/// </summary>
		public void RevertLast()
		{
			IAction change = changes[changes.Count - 1];
			changes.RemoveAt(changes.Count - 1);
			change.Undo();
		}

		/// <summary>
		/// Forgets the changes after the first count, leaving them in place.
		/// </summary>
		public void Reset(int count)
		{
			changes.RemoveRange(count, changes.Count - count);
		}
	}
}
