/*
 * Builds mask file names as MaskPath + "_Mask_" + the index padded to at least three digits (7
 * gives "_Mask_007", 1234 gives "_Mask_1234"), and parses the index back from a name's trailing
 * digits.
 */
using GridNative;
using Core;
using Graph;
using System.IO;

namespace TerrainNodes
{
    public sealed class MaskNameFormatter : ICacheStore, IMaskNamer
    {
        private string maskPath;

        private const string MaskSuffix = "_Mask_";

        public MaskNameFormatter()
        {
        }

        public string GetMaskName(int index)
        {
            return MaskPath + MaskSuffix + index.ToString("000");
        }

        public string GetSearchPattern()
        {
            // Uses only the file-name part of MaskPath, because Directory.EnumerateFiles takes a
            // pattern without a directory.
            return Path.GetFileName(MaskPath) + "_Mask_*";
        }

        public int GetMaskIndex(string fileName)
        {
            return int.Parse(System.Text.RegularExpressions.Regex.Match(fileName, "_Mask_(\\d+)\\z").Groups[1].Value);
        }

        public string MaskPath
        {
            private get
            {
                return this.maskPath;
            }
            set
            {
                this.maskPath = value;
            }
        }
    }
}
