/*
 * Helpers for tile file paths whose templates carry $x and $y placeholders, zero-padded to up to
 * six digits by the number of 0s. ExpandPlaceholders fills a template with coordinates. The
 * matching checks work the other way: they collect the numbers a path could hold and try each pair
 * as x and y against the expanded template, ignoring case and slash style. The tile helpers split
 * a grid into tiles of the settings' file size that overlap by Overlapping cells, and give each
 * tile's corner and clipped size.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GridNative;
using Core;

namespace TerrainNodes
{
    static class GridLayout
    {
        public static bool HasXYPlaceholders(string path)
        {
            // True only if the path holds at least one x form and at least one y form.
            string[] source = new string[6] { "$x", "$0x", "$00x", "$000x", "$0000x", "$00000x" };
            string[] source2 = new string[6] { "$y", "$0y", "$00y", "$000y", "$0000y", "$00000y" };
            return source.Any((string placeholder) => path.Contains(placeholder)) && source2.Any((string placeholder) => path.Contains(placeholder));
        }

        /// <summary>
        /// No placeholder is a substring of another ("$0x" does not contain "$x"), so the order of
        /// replacements doesn't matter. Padding sets a minimum width only: x 7 gives "07" for $0x
        /// and "007" for $00x, while 1234 stays "1234".
        /// </summary>
        public static string ExpandPlaceholders(string template, int x, int y)
        {
            string text = template;
            if (text.Contains("$x"))
            {
                text = text.Replace("$x", x.ToString());
            }
            if (text.Contains("$0x"))
            {
                text = text.Replace("$0x", x.ToString("00"));
            }
            if (text.Contains("$00x"))
            {
                text = text.Replace("$00x", x.ToString("000"));
            }
            if (text.Contains("$000x"))
            {
                text = text.Replace("$000x", x.ToString("0000"));
            }
            if (text.Contains("$0000x"))
            {
                text = text.Replace("$0000x", x.ToString("00000"));
            }
            if (text.Contains("$00000x"))
            {
                text = text.Replace("$00000x", x.ToString("000000"));
            }
            if (text.Contains("$y"))
            {
                text = text.Replace("$y", y.ToString());
            }
            if (text.Contains("$0y"))
            {
                text = text.Replace("$0y", y.ToString("00"));
            }
            if (text.Contains("$00y"))
            {
                text = text.Replace("$00y", y.ToString("000"));
            }
            if (text.Contains("$000y"))
            {
                text = text.Replace("$000y", y.ToString("0000"));
            }
            if (text.Contains("$0000y"))
            {
                text = text.Replace("$0000y", y.ToString("00000"));
            }
            if (text.Contains("$00000y"))
            {
                text = text.Replace("$00000y", y.ToString("000000"));
            }
            return text;
        }

        public static bool MatchesAnyCoordinate(string path, string template)
        {
            // Tries every pair of candidate numbers as (x, y), so n candidates mean n² expansions.
            List<int> numbers = ExtractNumbers(path);
            foreach (int item in numbers)
            {
                foreach (int item2 in numbers)
                {
                    if (PathsEqual(path, ExpandPlaceholders(template, item2, item)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool MatchesTruncatedPath(string path, string template)
        {
            // First tries tile (0, 0), then every candidate pair. Each expansion is cut to the
            // path's length, so a path that is a prefix matches: "tiles/" against
            // "tiles/$x/$y.png" expands to "tiles/0/0.png" and is cut to "tiles/".
            if (PathsEqual(path, Truncate(ExpandPlaceholders(template, 0, 0), path.Length)))
            {
                return true;
            }
            List<int> numbers = ExtractNumbers(path);
            foreach (int item in numbers)
            {
                foreach (int item2 in numbers)
                {
                    if (PathsEqual(path, Truncate(ExpandPlaceholders(template, item2, item), path.Length)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// For example, "tiles/" has one separator and "tiles/$x/$y.png" has two, so 1 == 2 - 1
        /// gives true.
        /// </summary>
        public static bool HasOneLessSeparator(string path, string template)
        {
            if (!MatchesTruncatedPath(path, template))
            {
                return false;
            }
            int value = path.Count((char c) => c == '/' || c == '\\');
            int value2 = template.Count((char c) => c == '/' || c == '\\');
            return value == value2 - 1;
        }

        /// <summary>
        /// Gives the ceiling of (total - overlap) / (tileSize - overlap). For example, total 1000,
        /// tileSize 512 and overlap 12 give 1487 / 500 = 2 tiles, covering 0–511 and 500–1011.
        /// </summary>
        public static int CountTilesNeeded(int total, int tileSize, int overlap)
        {
            if (total <= tileSize)
            {
                return 1;
            }
            return (total - overlap + (tileSize - overlap) - 1) / (tileSize - overlap);
        }

        public static System.Tuple<int, int> ComputeTileOffset(int tileX, int tileY, ITiledSettings settings)
        {
            int cubeWidth1 = settings.FileWidth;
            int cubeHeight1 = settings.FileHeight;
            int cutWidth = settings.Overlapping;

            // Tiles step by size minus overlap, so neighbours share Overlapping cells, and the
            // same overlap applies on both axes. For example, FileWidth 512, Overlapping 12 and
            // tileX 2 give x 1000.
            int leftBottomCornerX = tileX * (cubeWidth1 - cutWidth);
            int leftBottomCornerY = tileY * (cubeHeight1 - cutWidth);

            return System.Tuple.Create(leftBottomCornerX, leftBottomCornerY);
        }

        public static System.Tuple<int, int> ComputeTileExtent(int tileX, int tileY, NodeBase node, GridHandle grid, ITiledSettings settings)
        {
            var leftBottomCorner = ComputeTileOffset(tileX, tileY, settings);
            // Clips the last tile at the grid's edge. For example, FileWidth 512 and a grid width
            // of 1200 give tile x 2 a start of 1000 and a width of 200.
            int num = System.Math.Min(settings.FileWidth, GridNative.GridOperations.GetGridWidth(grid) - leftBottomCorner.Item1);
            int num2 = System.Math.Min(settings.FileHeight, GridNative.GridOperations.GetGridHeight(grid) - leftBottomCorner.Item2);
            return System.Tuple.Create(num, num2);
        }

        // The names the import and export nodes give the members above.
        public static bool IsTilePattern(string path) => HasXYPlaceholders(path);

        public static string FormatTilePath(string template, int x, int y) => ExpandPlaceholders(template, x, y);

        private static List<int> ExtractNumbers(string path)
        {
            List<int> list = new List<int>();
            // Every run of digits, with an optional leading minus, is a candidate. Runs too large
            // for int fail TryParse and are skipped.
            for (Match match = Regex.Match(path, "-?\\d+"); match.Success; match = match.NextMatch())
            {
                int result;
                if (int.TryParse(match.Value, out result))
                {
                    AddNumberVariants(list, result);
                }
            }
            return list.Distinct().ToList();
        }

        /// <summary>
        /// Adds every contiguous run of the value's digits, each read as an int, plus the absolute
        /// value's runs for a negative number. For example, 123 adds 123, 3, 12, 2, 1 and 23; the
        /// duplicates are removed later by Distinct.
        /// </summary>
        private static void AddNumberVariants(List<int> numbers, int value)
        {
            numbers.Add(value);
            if (value < 0)
            {
                AddNumberVariants(numbers, -value);
            }
            if (value >= 10)
            {
                numbers.Add(value % 10);
                AddNumberVariants(numbers, value / 10);
                value = int.Parse(value.ToString().Substring(1));
                AddNumberVariants(numbers, value);
            }
        }

        private static string Truncate(string text, int length)
        {
            if (text.Length <= length)
            {
                return text;
            }
            return text.Substring(0, length);
        }

        private static bool PathsEqual(string first, string second)
        {
            // Compares without case and treats both slash styles alike, so "Tiles\A" equals
            // "tiles/a".
            return first.Replace('\\', '/').ToUpperInvariant() == second.Replace('\\', '/').ToUpperInvariant();
        }
    }
}
