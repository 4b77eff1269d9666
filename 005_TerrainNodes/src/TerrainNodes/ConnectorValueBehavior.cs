using Graph;

namespace TerrainNodes
{
	/// <summary>
	/// The controller of an angle parameter inside a component: the value linked to the
	/// component's connector, within the angle's range, or the default where none is linked.
	/// </summary>
	public abstract class ConnectorValueBehavior : FloatValueNode
	{
		protected ConnectorValueBehavior(ActivatedNode<AngleNode> node, NodeCallback callback) : base(node, callback)
		{
		}

		protected abstract float GetDefaultValue();

		protected override float ComputeValue()
		{
			if (Node.IsInputConnected)
			{
				return GetClampedFloatInput(HostNode, Angle.Connector, Angle.Angle, Angle.MinimumAngle, Angle.MaximumAngle);
			}
			return GetDefaultValue();
		}

		private AngleNode Angle => (AngleNode)Node.NodeData;
	}
}
