/*
 * Undoable action that holds a mask grid for a node. Execute deletes the node's current mask, Undo
 * installs the held mask and Redo does nothing. Rebind gives another node a locked copy, owned by
 * the new action. Dispose deletes an owned mask only if Undo never handed it to the node.
 */
using GridNative;
using Core;
using System;
namespace TerrainNodes
{
	internal sealed class RestoreMaskAction : IDisposable, IDescribedCommand, IAction
	{
		private readonly ActivatedNode<MaskReference> node;
		private readonly GridHandle mask;
		private readonly bool ownsMask;
		/// <summary>
		/// Set by Undo once the node holds the mask, so Dispose no longer deletes it.
		/// </summary>
		private bool restored;
		public RestoreMaskAction(ActivatedNode<MaskReference> node, GridHandle mask, bool ownsMask = false)
		{
			this.node = node;
			this.mask = mask;
			this.ownsMask = ownsMask;
		}
		public void Dispose()
		{
			if (this.ownsMask && !this.restored)
			{
				GridOperations.DeleteGrid(this.mask);
			}
		}
		public IAction Rebind(object target)
		{
			ActivatedNode<MaskReference> instance = (ActivatedNode<MaskReference>)target;
			// Each rebound action gets its own copy, so the two never share a grid.
			GridHandle copy = GridOperations.CopyMask(this.mask);
			GridOperations.LockGrid(copy);
			return new RestoreMaskAction(instance, copy, true);
		}
		public void Execute()
		{
			// Deletes the node's current mask, not the one held here; it runs before
			// Undo, which replaces it.
			GridOperations.DeleteGrid(this.node.Instance.Mask);
		}
		public void Undo()
		{
			this.node.Instance.Mask = this.mask;
			this.restored = true;
		}
		public void Redo()
		{
		}
		public string Description
		{
			get
			{
				return "Restore mask (internal action)";
			}
		}
	}
}
