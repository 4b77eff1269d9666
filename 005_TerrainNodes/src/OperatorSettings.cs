/*
 * Holds which operator a node applies, Add by default; as a ParameterBase it has no grid size, and
 * Operator carries no connector name.
 */
using Core;

namespace TerrainNodes
{
	public sealed class OperatorSettings : ParameterBase, IBatchInfo, ICopyable, IGraphNode
	{
		private OperatorKind operatorKind;

		public OperatorSettings()
		{
			this.Operator = OperatorKind.Add;
		}

		public OperatorSettings(OperatorSettings other)
		{
			this.CopyFrom(other);
		}

		[DisplayName("Operator")]
		public OperatorKind Operator
		{
			get
			{
				return this.operatorKind;
			}
			set
			{
				this.operatorKind = value;
			}
		}
	}
}
