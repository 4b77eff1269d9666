/*
 * Undoable command that removes the list entry at a fixed index. Apply saves the removed string so
 * that Undo can insert it back at the same index.
 */
using Core;

namespace TerrainNodes
{
	internal sealed class RemoveEntryCommand : RemoveBaseCommand
	{
		public RemoveEntryCommand(ActivatedNode<StringListData> node, int index, ChangeKind changeKind = ChangeKind.Normal) : base(node, index, changeKind)
		{
			this.node = node;
		}

		public override IAction CloneFor(object target)
		{
			return new RemoveEntryCommand((ActivatedNode<StringListData>)target, this.index, ChangeKind.Normal)
			{
				CommandKind = this.CommandKind
			};
		}

		public override void Apply()
		{
			// Every Apply, Redo included, reads the entry again, so Undo restores what the latest
			// Apply removed.
			this.removedValue = this.node.Instance.Items[this.index];
			this.node.Instance.Items.RemoveAt(this.index);
			base.Apply();
		}

		public override void Redo()
		{
			this.Apply();
		}

		public override void Undo()
		{
			this.node.Instance.Items.Insert(this.index, this.removedValue);
			base.Undo();
		}

		private ActivatedNode<StringListData> node;

		private string removedValue;
	}
}
