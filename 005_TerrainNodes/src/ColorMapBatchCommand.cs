/*
 * Undoable batch update of several graph nodes, where each node maps to an INodeEditor snapshot.
 * Applying one side copies each snapshot into its node's Data through ICopyable.CopyFrom. Execute
 * applies the new snapshots and refreshes only when refreshOnDo is set, while Undo applies the old
 * ones and Redo the new ones, refreshing each time. A refresh publishes a NodeChanged command on
 * the message bus for every node keyed in the new snapshots.
 */
using Core;
using Graph;
using MoreLinq;
using System.Collections.Generic;
namespace TerrainNodes
{
	public sealed class ColorMapBatchCommand : IDescribedCommand, IAction
	{
		private readonly Dictionary<NodeBase, INodeEditor> oldParameters;

		private readonly Dictionary<NodeBase, INodeEditor> newParameters;

		private readonly string name;

		private readonly bool refreshOnDo;

		public string Description
		{
			get
			{
				return string.Format(CommandStrings.UpdateNode, this.name);
			}
		}

		public ColorMapBatchCommand(Dictionary<NodeBase, INodeEditor> oldParameters, Dictionary<NodeBase, INodeEditor> newParameters, string name, bool refreshOnDo)
		{
			// New dictionaries are built so that later adds or removes in the caller's
			// dictionaries do not change this command; the editor values themselves are shared.
			this.oldParameters = new Dictionary<NodeBase, INodeEditor>(oldParameters);
			this.newParameters = new Dictionary<NodeBase, INodeEditor>(newParameters);
			this.name = name;
			this.refreshOnDo = refreshOnDo;
		}

		public IAction Rebind(object mapping)
		{
			// The mapping must be a Dictionary from old to new nodes. A key absent from it throws
			// KeyNotFoundException, and two keys mapped to the same node make Add throw.
			Dictionary<NodeBase, NodeBase> nodeMap = (Dictionary<NodeBase, NodeBase>)mapping;
			Dictionary<NodeBase, INodeEditor> reboundOld = new Dictionary<NodeBase, INodeEditor>();
			Dictionary<NodeBase, INodeEditor> reboundNew = new Dictionary<NodeBase, INodeEditor>();
			this.oldParameters.ForEach(delegate(KeyValuePair<NodeBase, INodeEditor> pair)
			{
				reboundOld.Add(nodeMap[pair.Key], pair.Value);
			});
			this.newParameters.ForEach(delegate(KeyValuePair<NodeBase, INodeEditor> pair)
			{
				reboundNew.Add(nodeMap[pair.Key], pair.Value);
			});
			// The rebound command always refreshes on Execute, whatever this command's refreshOnDo
			// was.
			return new ColorMapBatchCommand(reboundOld, reboundNew, this.name, true);
		}

		public void Execute()
		{
			this.newParameters.ForEach(delegate(KeyValuePair<NodeBase, INodeEditor> pair)
			{
				((ICopyable)pair.Key.Data).CopyFrom((ICopyable)pair.Value);
			});
			if (this.refreshOnDo)
			{
				this.RequestRefresh();
			}
		}

		public void Undo()
		{
			this.oldParameters.ForEach(delegate(KeyValuePair<NodeBase, INodeEditor> pair)
			{
				((ICopyable)pair.Key.Data).CopyFrom((ICopyable)pair.Value);
			});
			this.RequestRefresh();
		}

		public void Redo()
		{
			this.newParameters.ForEach(delegate(KeyValuePair<NodeBase, INodeEditor> pair)
			{
				((ICopyable)pair.Key.Data).CopyFrom((ICopyable)pair.Value);
			});
			this.RequestRefresh();
		}

		protected void RequestRefresh()
		{
			IMessageBus messageBus = ServiceLocator.Resolve<IMessageBus>();
			this.newParameters.Keys.ForEach(delegate(NodeBase node)
			{
				messageBus.Publish(new NodeCommand(CommandKind.NodeChanged, node));
			});
		}
	}
}
