using TerrainNodes;
using Graph;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class OutputFileNameNode : JobBase
	{
		private readonly ActivatedNode<FileSettings> node;

		public OutputFileNameNode(ActivatedNode<FileSettings> activatedNode, NodeCallback callback)
			: base(activatedNode, callback)
		{
			node = activatedNode;
		}

		public override void UpdateState()
		{
			// A missing or non-string value counts as empty, so the first name set is compared
			// against "".
			string text = node.GetValue<ConnectorId>(ConnectorId.PrimaryOutputFileName) as string ?? "";
			string text2 = node.Instance.FileName;
			node.SetValue(ConnectorId.PrimaryOutputFileName, text2);
			// An empty name leaves the node Idle; any other name marks it changed.
			node.GEnum125_0 = (HasFileName(text2) ? NodeState.Changed : NodeState.Idle);
			// The change message is only published when the name actually differs.
			if (text2 != text)
			{
				MessageBus.imethod_0(new FileNameChangedCommand(OutputNameKind.Default, node, ConnectorId.PrimaryOutputFileName, text, text2));
			}
		}

		public bool HasFileName(string fileName)
		{
			return fileName != "";
		}

		/// <summary>
		/// The scheduler starts the task it is given, so the node puts its file name out in it.
		/// </summary>
		public override ITask CreateExportTask()
		{
			return new ActionTask("File name", UpdateState);
		}

		public override ITask CreateLiveTask()
		{
			return new ActionTask("File name", UpdateState);
		}

		private IMessageBus MessageBus => ServiceLocator.Resolve<IMessageBus>();
	}
}
