/*
 * Brings the target grid in line with the source by running change-size tasks until the target
 * reports valid. The calling thread polls each task to completion, then finalizes it and deletes
 * its subpart and the task.
 */
using GridNative;

namespace TerrainNodes
{
	public sealed class GridSizeAdjuster
	{
		public static void ResizeGrid(GridHandle target, GridHandle source)
		{
			while (!GridOperations.IsGridValid(target))
			{
				GridSubpart subpart = GridOperations.CreateAccurateSubpartToUpdateWithGrid(target, source);
				bool firstOption = false;
				bool secondOption = true;
				GridTask task = GridTaskRunner.CreateChangeSizeGridTask(target, source, subpart, firstOption, secondOption);
				GridTaskRunner.StartTask(task);
				while (!GridTaskRunner.IsTaskFinished(task))
				{
				}
				GridTaskRunner.FinalizeTask(task);
				GridOperations.DeleteSubpart(subpart);
				GridTaskRunner.DeleteTask(task);
			}
		}
	}
}
