/*
 * Holds an activated ColorRamp node and gives subclasses its Instance as Ramp. ApplyRamp posts a
 * ParameterChanged NodeCommand for that node through the IMessageBus that ServiceLocator resolves
 * on each call.
 */
using TerrainNodes;
using Graph;
using Core;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public class ColorRampCommandNode
	{
		private ActivatedNode<ColorRamp> node;

		protected ActivatedNode<ColorRamp> Node
		{
			get
			{
				return node;
			}
			private set
			{
				node = value;
			}
		}

		/// <summary>
		/// Read through Node on each access, so it follows the node's current Instance.
		/// </summary>
		protected ColorRamp Ramp => Node.Instance;

		public ColorRampCommandNode(ActivatedNode<ColorRamp> activatedNode)
		{
			Node = activatedNode;
		}

		/// <summary>
		/// Notifies the message bus with CommandKind.ParameterChanged for this node.
		/// </summary>
		protected void ApplyRamp()
		{
			ServiceLocator.Resolve<IMessageBus>().imethod_0(new NodeCommand(CommandKind.ParameterChanged, Node));
		}
	}
}
