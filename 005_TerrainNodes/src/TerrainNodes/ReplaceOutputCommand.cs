using Core;

namespace TerrainNodes
{
	/// <summary>
	/// Undoable rename of the formula node's output at an index.
	/// </summary>
	public sealed class ReplaceOutputCommand : ListCommandBase
	{
		private readonly int index;

		private readonly string oldName;

		private readonly string newName;

		public ReplaceOutputCommand(ActivatedNode<StringListData> node, int index, string oldName, string newName) : base(node, ChangeKind.Normal)
		{
			this.index = index;
			this.oldName = oldName;
			this.newName = newName;
		}

		public override IAction CloneFor(object target)
		{
			return new ReplaceOutputCommand((ActivatedNode<StringListData>)target, this.index, this.oldName, this.newName);
		}

		public override void Apply()
		{
			this.ListNode.GetConnector(ConnectorRanges.SecondGroupConnectorFromOffset(this.index)).Name = this.newName;
			base.Apply();
		}

		public override void Undo()
		{
			this.ListNode.GetConnector(ConnectorRanges.SecondGroupConnectorFromOffset(this.index)).Name = this.oldName;
			base.Undo();
		}
	}
}
