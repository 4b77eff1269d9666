/*
 * Immutable log command that pairs a NodeLogEvent with a label and an optional second label.
 */
using Core;

namespace TerrainNodes
{
	public sealed class NodeLogEntry : ICommand
	{
		private readonly NodeLogEvent logEvent;

		private readonly string label;

		private readonly string secondaryLabel;

		public NodeLogEvent Event => logEvent;

		public string Label => label;

		public string SecondaryLabel => secondaryLabel;

		/// <summary>
		/// With this overload secondaryLabel is never assigned, so SecondaryLabel returns null.
		/// </summary>
		public NodeLogEntry(NodeLogEvent logEvent, string label)
		{
			this.logEvent = logEvent;
			this.label = label;
		}

		public NodeLogEntry(NodeLogEvent logEvent, string label, string secondaryLabel)
		{
			this.logEvent = logEvent;
			this.label = label;
			this.secondaryLabel = secondaryLabel;
		}
	}
}
