/*
 * Undoable rename of a component parameter node that keeps three names in step: the node editor's
 * Title, the graph node's Name, and the Name of the entry model's connector definition whose Id
 * equals the editor's connector cast to int. Execute and Redo write the new name to all three, and
 * Undo writes the old one.
 */
using Core;
using Graph;
using System;
namespace TerrainNodes
{
	public sealed class RenameComponentCommand : IAction
	{
		private readonly NodeBase node;

		private readonly ComponentEntryModel entryModel;

		private readonly string oldName;

		private readonly string newName;

		public string Description
		{
			get
			{
				return CommandStrings.RenameComponentParameterNode;
			}
		}

		private INodeEditor Editor
		{
			get
			{
				return (INodeEditor)(object)this.node.Data;
			}
		}

		/// <summary>
		/// The new name comes before the old one in the parameter list.
		/// </summary>
		public RenameComponentCommand(NodeBase node, ComponentEntryModel entryModel, string newName, string oldName)
		{
			this.node = node;
			this.entryModel = entryModel;
			this.oldName = oldName;
			this.newName = newName;
		}

		public void Execute()
		{
			this.Editor.Title = this.newName;
			this.node.Name = this.newName;
			// The result of Find is used directly, so the entry model must hold a connector whose
			// Id matches the editor's connector.
			this.entryModel.Connectors.Find(new Predicate<ConnectorDefinition>(this.MatchesConnector)).Name = this.newName;
		}

		public void Redo()
		{
			this.Execute();
		}

		public void Undo()
		{
			this.Editor.Title = this.oldName;
			this.node.Name = this.oldName;
			this.entryModel.Connectors.Find(new Predicate<ConnectorDefinition>(this.MatchesEditorConnector)).Name = this.oldName;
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
