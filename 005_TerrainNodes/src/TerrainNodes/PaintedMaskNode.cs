using Core;
using GridNative;

namespace TerrainNodes
{
	/// <summary>
	/// A mask painted by hand. Its settings hold the painted grid (edited by the mask commands:
	/// fill, stencil, swap, resize) and the slot id under which the grid is saved with the
	/// document; the node's output is a copy of that grid, at the settings' size.
	/// </summary>
	public sealed class PaintedMaskNode : TerrainNodeBase
	{
		private readonly ActivatedNode<MaskReference> node;

		/// <summary>
		/// A new node gets a blank mask of its size and a free slot; a copy (which keeps its own
		/// copy of the grid) only a slot. A mask that could not be read starts blank too.
		/// </summary>
		public PaintedMaskNode(ActivatedNode<MaskReference> node, NodeCallback callback) : base(node, callback)
		{
			this.node = node;
			MaskReference mask = node.Instance;
			if (mask.Column == MaskReference.NoMaskId)
			{
				mask.Column = ServiceLocator.Resolve<IMaskCache>().Acquire();
			}
			if (!mask.Grid.IsValid)
			{
				GridModifierBase size = mask;
				GridHandle grid = GridOperations.CreateMask(size.Column, size.Row);
				GridOperations.SetGridCellSize(grid, size.Weight);
				GridOperations.FillMask(grid, 0f);
				GridOperations.LockGrid(grid);
				mask.Grid = grid;
			}
		}

		/// <summary>
		/// A new size keeps the painted content, resampled to it.
		/// </summary>
		public override IDescribedCommand CreateParameterCommand(IGraphNode settings, bool notify)
		{
			GridModifierBase size = (MaskReference)settings;
			GridModifierBase current = this.node.Instance;
			if (size.Column != current.Column || size.Row != current.Row || size.Weight != current.Weight)
			{
				return new ResizeMaskCommand(this.node, size, size);
			}
			return base.CreateParameterCommand(settings, notify);
		}

		public override ITask CreateTask(TaskKind kind, GridSubpart subpart)
		{
			GridTask task = GridTaskRunner.CreateCopyGridTask(this.MaskGrid, this.node.Instance.Grid, subpart);
			return base.WrapTask(kind, task);
		}
	}
}
