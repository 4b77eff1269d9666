/*
 * Records a node's data as it was before and after a change, so that the change can be applied,
 * undone and redone. The constructor stores copies rather than the given objects. Execute, Redo
 * and Undo write one of these copies back into the node's live data.
 */
using System;
using Core;
using Graph;
using TerrainNodes;

namespace TerrainNodes
{
	public class NodeToggle : IDescribedCommand, IAction
	{
		public NodeToggle(NodeBase targetNode, IGraphNode previousData, IGraphNode currentData)
		{
			this.node = targetNode;
			// Each data type needs a public parameterless constructor and must implement
			// ICopyable. Otherwise the casts or the instance creation throw.
			this.oldData = (IGraphNode)Activator.CreateInstance(previousData.GetType());
			this.newData = (IGraphNode)Activator.CreateInstance(currentData.GetType());
			((ICopyable)this.oldData).CopyFrom((ICopyable)previousData);
			((ICopyable)this.newData).CopyFrom((ICopyable)currentData);
		}

		public virtual string Description
		{
			get
			{
				return string.Format(CommandStrings.UpdateNode, this.node.Definition.Name);
			}
		}

		/// <summary>
		/// Builds the same command for another node. The constructor copies both snapshots again,
		/// so the new command shares no data object with this one.
		/// </summary>
		public virtual IAction Rebind(object target)
		{
			return new NodeToggle((NodeBase)target, this.oldData, this.newData);
		}

		public virtual void Execute()
		{
			((ICopyable)this.node.Data).CopyFrom((ICopyable)this.newData);
		}

		public virtual void Redo()
		{
			((ICopyable)this.node.Data).CopyFrom((ICopyable)this.newData);
		}

		public virtual void Undo()
		{
			((ICopyable)this.node.Data).CopyFrom((ICopyable)this.oldData);
		}

		protected NodeBase node;

		protected IGraphNode oldData;

		protected IGraphNode newData;
	}
}
