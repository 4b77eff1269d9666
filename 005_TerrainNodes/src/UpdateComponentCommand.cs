/*
 * Undoable update of a component parameter node built on GridOverrideValue. After the base step,
 * it renames the graph node and the matching connector definition in the entry model to the Title
 * of the new or old editor. It then publishes ComponentChanged on the message bus. Redo runs
 * Execute again, and Rebind returns null instead of a new command.
 */
using Core;
using Graph;
using System;
namespace TerrainNodes
{
	public sealed class UpdateComponentCommand : GridOverrideValue
	{
		private readonly ComponentEntryModel entryModel;

		public override string Description
		{
			get
			{
				return CommandStrings.UpdateComponentParameterNode;
			}
		}

		private INodeEditor OldEditor
		{
			get
			{
				return (INodeEditor)(object)this.oldData;
			}
		}

		private INodeEditor NewEditor
		{
			get
			{
				return (INodeEditor)(object)this.newData;
			}
		}

		private INodeEditor Editor
		{
			get
			{
				return (INodeEditor)(object)this.node.Data;
			}
		}

		public UpdateComponentCommand(NodeBase node, ComponentEntryModel entryModel, IGraphNode oldData, IGraphNode newData) : base(node, oldData, newData, true)
		{
			this.entryModel = entryModel;
		}

		public override void Execute()
		{
			// The base step runs first. The connector lookup then uses the editor held in
			// node.Data at that point, matched by its connector cast to int.
			base.Execute();
			this.node.Name = this.NewEditor.Title;
			this.entryModel.Connectors.Find(new Predicate<ConnectorDefinition>(this.MatchesConnector)).Name = this.NewEditor.Title;
			this.NotifyChanged();
		}

		public override void Redo()
		{
			this.Execute();
		}

		public override void Undo()
		{
			base.Undo();
			this.node.Name = this.OldEditor.Title;
			this.entryModel.Connectors.Find(new Predicate<ConnectorDefinition>(this.MatchesEditorConnector)).Name = this.OldEditor.Title;
			this.NotifyChanged();
		}

		public override IAction Rebind(object nodeMap)
		{
			return null;
		}

		private void NotifyChanged()
		{
			// Published after every Execute and Undo, so listeners see the renamed component.
			ServiceLocator.Resolve<IMessageBus>().Publish(new NodeCommand(CommandKind.ComponentChanged, this.node));
		}

		private bool MatchesConnector(ConnectorDefinition connector)
		{
			return connector.Id == (int)((IConnectorLink)this.Editor).Connector;
		}

		private bool MatchesEditorConnector(ConnectorDefinition connector)
		{
			return connector.Id == (int)((IConnectorLink)this.Editor).Connector;
		}
	}
}
