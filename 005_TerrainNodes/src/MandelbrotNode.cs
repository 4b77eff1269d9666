/*
 * Renders a Mandelbrot region into the output grid. The window bounds come from connectors clamped
 * to -2..2, and the iteration limit is clamped to 1..1000. All of them are re-read on each
 * property access and passed together to the native task. Each bound is clamped on its own, so no
 * ordering between a min and its max is enforced here.
 */
using NodeAssembly.Data.Nodes;
using GridNative;
namespace TerrainNodes
{
	public sealed class MandelbrotNode : TerrainNodeBase
	{
		public const float MinCoordinate = -2f;
		public const float MaxCoordinate = 2f;
		public const int MinIterations = 1;
		public const int MaxIterations = 1000;
		private ActivatedNode<ComplexPlaneSettings> node;
		public MandelbrotNode(ActivatedNode<ComplexPlaneSettings> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
		}
		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridTask task = GridTaskRunner.CreateMandelbrotTask(this.OutputGrid, this.XMin, this.XMax, this.YMin, this.YMax, this.MaxIterationCount, subpart);
			return base.WrapTask(kind, task);
		}
		public float GetXMin(ComplexPlaneSettings settings)
		{
			// The default for XMin is read from the settings' Weight field.
			return this.GetConnectorValue(ConnectorId.XMin, settings.Weight, -2f, 2f);
		}
		public float GetXMax(ComplexPlaneSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.XMax, settings.XMax, -2f, 2f);
		}
		public float GetYMin(ComplexPlaneSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.YMin, settings.YMin, -2f, 2f);
		}
		public float GetYMax(ComplexPlaneSettings settings)
		{
			return this.GetConnectorValue(ConnectorId.YMax, settings.YMax, -2f, 2f);
		}
		public int GetMaxIterations(ComplexPlaneSettings settings)
		{
			// The iteration default comes from settings.Column as a float and is truncated after
			// clamping. Example: 250.7 becomes 250.
			return (int)this.GetConnectorValue(ConnectorId.MaxIterationCount, (float)settings.Column, 1f, 1000f);
		}
		public float XMin
		{
			get
			{
				return this.GetXMin(this.node.Instance);
			}
		}
		public float XMax
		{
			get
			{
				return this.GetXMax(this.node.Instance);
			}
		}
		public float YMin
		{
			get
			{
				return this.GetYMin(this.node.Instance);
			}
		}
		public float YMax
		{
			get
			{
				return this.GetYMax(this.node.Instance);
			}
		}
		public int MaxIterationCount
		{
			get
			{
				return this.GetMaxIterations(this.node.Instance);
			}
		}
	}
}
