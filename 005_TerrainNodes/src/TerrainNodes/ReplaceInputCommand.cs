using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Core;

namespace TerrainNodes
{
	/// <summary>
	/// Undoable rename of the formula node's input at an index: the formulas that use the old
	/// name (in any case, as the formulas read names) use the new one.
	/// </summary>
	public sealed class ReplaceInputCommand : ListCommandBase
	{
		private readonly int index;

		private readonly string oldName;

		private readonly string newName;

		private List<string> oldItems;

		public ReplaceInputCommand(ActivatedNode<StringListData> node, int index, string oldName, string newName) : base(node, ChangeKind.Normal)
		{
			this.index = index;
			this.oldName = oldName;
			this.newName = newName;
		}

		public override IAction CloneFor(object target)
		{
			return new ReplaceInputCommand((ActivatedNode<StringListData>)target, this.index, this.oldName, this.newName);
		}

		public override void Apply()
		{
			List<string> items = this.ListNode.Instance.Items;
			this.oldItems = new List<string>(items);
			Regex name = new Regex("(?<!\\w)" + Regex.Escape(this.oldName) + "(?!\\w)", RegexOptions.IgnoreCase);
			this.ListNode.Instance.Items = items.Select(item => name.Replace(item, this.newName.Replace("$", "$$"))).ToList();
			this.ListNode.GetConnector(ConnectorRanges.FirstGroupConnectorFromOffset(this.index)).Name = this.newName;
			base.Apply();
		}

		public override void Undo()
		{
			this.ListNode.Instance.Items = new List<string>(this.oldItems);
			this.ListNode.GetConnector(ConnectorRanges.FirstGroupConnectorFromOffset(this.index)).Name = this.oldName;
			base.Undo();
		}
	}
}
