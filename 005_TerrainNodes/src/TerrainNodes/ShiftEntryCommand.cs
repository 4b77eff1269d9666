using Core;

namespace TerrainNodes
{
	/// <summary>
	/// Undoable command that moves the formula at an index one place down, past the next one;
	/// the two outputs trade places with them. Doing it again moves it back, so Undo does that.
	/// </summary>
	public sealed class ShiftEntryCommand : ListCommandBase
	{
		private readonly int index;

		public ShiftEntryCommand(ActivatedNode<StringListData> node, int index, ChangeKind changeKind = ChangeKind.Normal) : base(node, changeKind)
		{
			this.index = index;
		}

		public override IAction CloneFor(object target)
		{
			return new ShiftEntryCommand((ActivatedNode<StringListData>)target, this.index, this.changeKind)
			{
				CommandKind = this.CommandKind
			};
		}

		public override void Apply()
		{
			this.Swap();
			base.Apply();
		}

		public override void Undo()
		{
			this.Swap();
			base.Undo();
		}

		private void Swap()
		{
			var items = this.ListNode.Instance.Items;
			string item = items[this.index];
			items[this.index] = items[this.index + 1];
			items[this.index + 1] = item;
			this.SwapOutputs(this.index, this.index + 1);
		}
	}
}
