/*
 * Holds a single float value, 0 by default; the copy constructor fills it through the inherited
 * CopyFrom.
 */
using Core;

namespace TerrainNodes
{
	public class ConstantValue : ParameterBase, IBatchInfo, ICopyable, IGraphNode
	{
		private float value;

		public ConstantValue()
		{
			this.Value = 0f;
		}

		public ConstantValue(ConstantValue other)
		{
			this.CopyFrom(other);
		}

		[DisplayName("Value")]
		[ConnectorName("value")]
		public float Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
			}
		}
	}
}
