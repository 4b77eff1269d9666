/*
 * Computes the inverse transform that places the second grid onto the output's color map,
 * correcting for differences in sample count, cell spacing and aspect. It builds unit-cell tiles
 * for the output color map and the second grid, then derives sample ratios, world-extent ratios
 * and square-root aspect factors. It folds these, together with the user settings, into
 * TransformParams. The matrix built by GridTransform.BuildTransformMatrix is inverted before it is
 * returned.
 */
namespace TerrainNodes {
    using System;

    using GridNative;
    using Core;

    internal static class GridTransformHelper {
        public static Core.GridTransform BuildAlignedTransform(
            TransformSettings settings,
            GridHandle outputGrid,
            GridHandle inputGrid,
            GridHandle firstGrid,
            GridHandle secondGrid) {
            var outputTile = TileInfoExtensions.ToTileInfo(outputGrid);
            var inputTile = TileInfoExtensions.ToTileInfo(inputGrid);
            var structInSurface = GridOperations.GetGridColorMap(outputGrid);
            // Both tiles get the same unit cell size, so the cell-size ratio inside
            // BuildTransformMatrix is 1.
            const float cellSize = 1f;

            var colorMapTile = new TileInfo(GridOperations.GetGridWidth(structInSurface),
                GridOperations.GetGridHeight(structInSurface), cellSize);

            var targetTile = new TileInfo(GridOperations.GetGridWidth(secondGrid),
                GridOperations.GetGridHeight(secondGrid), cellSize);

            // Ratios use spans of (count - 1). For example, 257 color-map columns over 129
            // second-grid columns gives 256 / 128 = 2.
            var columnRatio = (colorMapTile.Columns - 1f) / (targetTile.Columns - 1f);
            var rowRatio = (colorMapTile.Rows - 1f) / (targetTile.Rows - 1f);
            // This ratio compares world extents. For example, an output of 101 columns at cell
            // size 2 spans 200, an input of 51 columns at cell size 1 spans 50, so the ratio is 4.
            var widthRatio = (outputTile.Columns - 1) * outputTile.CellSize / ((inputTile.Columns - 1) * inputTile.CellSize);
            var heightRatio = (outputTile.Rows - 1) * outputTile.CellSize / ((inputTile.Rows - 1) * inputTile.CellSize);
            // For example, an output of 65 rows and 257 columns gives sqrt(64 / 256) = 0.5.
            var outputAspect = (float)Math.Sqrt((outputTile.Rows - 1f) / (outputTile.Columns - 1f));

            var firstAspect = (float)Math.Sqrt((GridOperations.GetGridHeight(firstGrid) - 1f) /
                                          (GridOperations.GetGridWidth(firstGrid) - 1f));

            // AspectX and AspectY are reciprocals, so their product is 1. ScaleX and ScaleY carry
            // the opposite aspect factors.
            var parameters = new GridTransform.TransformParams {
                TranslationX = settings.OffsetX,
                TranslationY = settings.OffsetY,
                ScaleX = settings.ScaleX * columnRatio / widthRatio / outputAspect * firstAspect,
                ScaleY = settings.ScaleY * rowRatio / heightRatio * outputAspect / firstAspect,
                Rotation = settings.RotationAngle,
                AspectX = outputAspect / firstAspect,
                AspectY = 1f / outputAspect * firstAspect
            };

            return GridTransform.BuildTransformMatrix(colorMapTile, targetTile, parameters).Inverse();
        }
    }
}
