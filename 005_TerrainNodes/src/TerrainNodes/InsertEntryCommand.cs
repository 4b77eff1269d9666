using System.Collections.Generic;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	/// <summary>
	/// Undoable command that gives the formula node one more named input, after the others
	/// ("Input 2" after "Input 1"); its name is what the formulas call its value.
	/// </summary>
	public sealed class InsertEntryCommand : ListCommandBase
	{
		private int id;

		public InsertEntryCommand(ActivatedNode<StringListData> node, ChangeKind changeKind = ChangeKind.Normal) : base(node, changeKind)
		{
		}

		public override IAction CloneFor(object target)
		{
			return new InsertEntryCommand((ActivatedNode<StringListData>)target, this.changeKind)
			{
				CommandKind = this.CommandKind
			};
		}

		public override void Apply()
		{
			int count = this.InputCount;
			this.id = (int)ConnectorRanges.FirstGroupConnectorFromOffset(count);
			this.AddConnector(new ConnectorDefinition(string.Format(ConnectorNames.InputN, count + 1), this.id, ConnectorDirection.Input, (int)ConnectorKind.Float, new Point2(), ConnectorFlags.Dynamic), new List<ConnectorLink>());
			base.Apply();
		}

		public override void Undo()
		{
			this.RemoveConnector(this.id);
			base.Undo();
		}
	}
}
