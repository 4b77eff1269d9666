/*
 * Undoable command that appends an empty string to a node's string list. CloneFor keeps this
 * command's change kind and command kind.
 */
using Core;

namespace TerrainNodes
{
	public sealed class AppendEntryCommand : ListCommandBase
	{
		public AppendEntryCommand(ActivatedNode<StringListData> node, ChangeKind changeKind = ChangeKind.Normal) : base(node, changeKind)
		{
			this.node = node;
		}

		public override IAction CloneFor(object target)
		{
			return new AppendEntryCommand((ActivatedNode<StringListData>)target, this.changeKind)
			{
				CommandKind = this.CommandKind
			};
		}

		public override void Apply()
		{
			this.node.Instance.Items.Add("");
			base.Apply();
		}

		public override void Redo()
		{
			this.Apply();
		}

		public override void Undo()
		{
			int count = this.node.Instance.Items.Count;
			this.node.Instance.Items.RemoveAt(count - 1);
			base.Undo();
		}

		private ActivatedNode<StringListData> node;
	}
}
