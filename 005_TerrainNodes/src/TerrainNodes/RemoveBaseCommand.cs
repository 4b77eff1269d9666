using System.Collections.Generic;
using Core;

namespace TerrainNodes
{
	/// <summary>
	/// The base of a list edit that takes out the formula at an index: its output goes with it,
	/// and Undo puts the output back at its place with its name and links.
	/// </summary>
	public abstract class RemoveBaseCommand : ListCommandBase
	{
		protected readonly int index;

		private ConnectorDefinition removed;

		private List<ConnectorLink> removedLinks;

		protected RemoveBaseCommand(ActivatedNode<StringListData> node, int index, ChangeKind changeKind) : base(node, changeKind)
		{
			this.index = index;
		}

		public override void Apply()
		{
			int last = this.OutputCount - 1;
			for (int i = this.index; i < last; i++)
			{
				this.SwapOutputs(i, i + 1);
			}
			this.removed = null;
			if (last >= this.index)
			{
				int id = OutputId(last);
				this.removed = new ConnectorDefinition(this.ListNode.GetConnector(id));
				this.removedLinks = this.RemoveConnector(id);
			}
			base.Apply();
		}

		public override void Undo()
		{
			if (this.removed != null)
			{
				this.AddConnector(new ConnectorDefinition(this.removed), this.removedLinks);
				for (int i = this.OutputCount - 1; i > this.index; i--)
				{
					this.SwapOutputs(i - 1, i);
				}
			}
			base.Undo();
		}
	}
}
