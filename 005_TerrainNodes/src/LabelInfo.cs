/*
 * Immutable holder of a label's text with a start and length, all set once by the constructor.
 */
namespace TerrainNodes
{
	public sealed class LabelInfo
	{
		private readonly string label;

		private readonly int start;

		private readonly int length;

		public LabelInfo(string labelText, int labelStart, int labelLength)
		{
			label = labelText;
			start = labelStart;
			length = labelLength;
		}

		public string Label => label;

		public int Start => start;

		public int Length => length;
	}
}
