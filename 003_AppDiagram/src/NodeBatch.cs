using System.Collections.Generic;
using System.Linq;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// Removes a batch of links by wrapping each pair in its own state object; undo restores them
	/// all.
	/// </summary>
	public class NodeBatch : ConnectionCommandBase, ICommand, ICommandFactory
	{
		public NodeBatch(IEnumerable<SlotPair> pairs, bool runOperations = true)
		{
			this.states = (from m in pairs
				select new NodeState(m, NodeState.PortDirection.const_0, false, false)).ToList<NodeState>();
			this.runOperations = runOperations;
		}

		public ICommand Rebind(object parameter)
		{
			NodeBatch command = new NodeBatch((List<SlotPair>)parameter, this.runOperations);
			return command;
		}

		public void Execute()
		{
			// Pairs are read before the states run, so the follow-up operation sees the links as
			// they were on entry.
			List<SlotPair> list = this.GetPairs();
			this.states.ForEach(delegate(NodeState x)
			{
				x.Execute();
			});
			if (this.runOperations)
			{
				this.RunVerticalOperation(list);
			}
		}

		public void Undo()
		{
			List<SlotPair> list = this.GetPairs();
			this.states.ForEach(delegate(NodeState x)
			{
				x.Undo();
			});
			if (this.runOperations)
			{
				this.RunHorizontalOperation(list);
			}
		}

		public void Redo()
		{
			List<SlotPair> list = this.GetPairs();
			this.states.ForEach(delegate(NodeState x)
			{
				x.Redo();
			});
			if (this.runOperations)
			{
				this.RunVerticalOperation(list);
			}
		}

		public string Description
		{
			get
			{
				// Pairs whose state yields null are left out of the description.
				return string.Format(Messages.DeleteLinks, this.BuildPairDescription(this.GetPairs()));
			}
		}

		private List<SlotPair> GetPairs()
		{
			return (from x in (from y in this.states
				select y.method_16()).ToList<SlotPair>()
				where x != null
				select x).ToList<SlotPair>();
		}

		private readonly List<NodeState> states;

		private readonly bool runOperations;
	}
}
