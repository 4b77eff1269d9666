/*
 * Builds affine transforms between two grids from their tile geometry and user parameters, and
 * compares grid sizes. BuildTransformMatrix turns each parameter into a translation, scale or
 * rotation and nests them through smethod_8 in a fixed order. TransformParams carries those
 * parameters, with identity defaults. AreGridsEqual converts both handles to TileInfo and compares
 * them through AreSizesEqual.
 */
namespace Core {
    using GridNative;
    using TerrainNodes;
    using Core;

    public partial class GridTransform {
        public static Core.GridTransform BuildTransformMatrix(TileInfo source, TileInfo target, TransformParams parameters) {
            // Moves the target's centre cell to the origin. For example, 5 columns and 3 rows give
            // a shift of (-2, -1).
            Core.GridTransform targetCenter = Core.GridTransform.CreateTranslation(Point2.Negate(new Point2((target.Columns - 1) / 2f, (target.Rows - 1) / 2f)));
            Core.GridTransform scale = Core.GridTransform.CreateScale(parameters.ScaleX, parameters.ScaleY);
            // For example, a target cell size of 2 over a source cell size of 1 gives a uniform
            // factor of 2.
            var cellRatio = target.CellSize / source.CellSize;
            Core.GridTransform cellScale = Core.GridTransform.CreateScale(cellRatio, cellRatio);
            Core.GridTransform rotation = Core.GridTransform.CreateRotation(parameters.Rotation);
            Core.GridTransform aspect = Core.GridTransform.CreateScale(parameters.AspectX, parameters.AspectY);
            Core.GridTransform sourceCenter = Core.GridTransform.CreateTranslation(new Point2((source.Columns - 1) / 2f, (source.Rows - 1) / 2f));
            // Translation is measured in half source widths. For example, TranslationX 1 on 100
            // columns moves 50 cells, and 2 moves a full width.
            var translationX = parameters.TranslationX / 2f * source.Columns;
            var translationY = parameters.TranslationY / 2f * source.Rows;

            // The nesting fixes the order. The offset translation is paired with sourceCenter
            // first, then aspect, rotation, cellScale, scale and targetCenter are added one at a
            // time.
            Core.GridTransform result =
                Core.GridTransform.smethod_8(
                    Core.GridTransform.smethod_8(
                        Core.GridTransform.smethod_8(
                            Core.GridTransform.smethod_8(
                                Core.GridTransform.smethod_8(
                                    Core.GridTransform.smethod_8(Core.GridTransform.CreateTranslation(new Point2(translationX, translationY)),
                                        sourceCenter), aspect), rotation), cellScale), scale), targetCenter);

            return result;
        }

        public static bool AreSizesEqual(TileInfo first, TileInfo second) {
            var flag = first.Columns == second.Columns;
            var flag2 = first.Rows == second.Rows;
            // Cell sizes are compared with exact float equality, so sizes that differ only by
            // rounding count as different.
            var flag3 = first.CellSize == second.CellSize;
            return flag && flag2 && flag3;
        }

        public static bool AreGridsEqual(GridHandle firstGrid, GridHandle secondGrid) {
            var firstTile = TileInfoExtensions.ToTileInfo(firstGrid);
            var secondTile = TileInfoExtensions.ToTileInfo(secondGrid);
            return AreSizesEqual(firstTile, secondTile);
        }

        /// <summary>
        /// The defaults are identity: no translation or rotation, and unit scale and aspect. The
        /// callers shown pass Rotation in radians.
        /// </summary>
        public sealed class TransformParams {
            public TransformParams() {
                this.TranslationX = 0f;
                this.TranslationY = 0f;
                this.ScaleX = 1f;
                this.ScaleY = 1f;
                this.Rotation = 0f;
                this.AspectX = 1f;
                this.AspectY = 1f;
            }

            public float TranslationX { get; set; }

            public float TranslationY { get; set; }

            public float ScaleX { get; set; }

            public float ScaleY { get; set; }

            public float Rotation { get; set; }

            public float AspectX { get; set; }

            public float AspectY { get; set; }
        }
    }
}
