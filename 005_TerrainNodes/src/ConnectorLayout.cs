/*
 * Computes a node's size and regions from a shared ParameterBlock and from how many connectors of
 * each kind it has, then places every connector on the node. Positions are divided by the design
 * width (Parameter0) and a row-based design height. Arrange is the single entry point: it counts
 * input, horizontal and output connectors, derives Size and WidthRatio from those counts, builds
 * the four regions, and writes Position and GEnum20_0 onto each connector. ComputeHeight is shared
 * by sizing, normalizing and placement, so the counts must be set before any of them run.
 */
using System;
using System.Collections.Generic;
using Core;
using Graph;
using NodeAssembly.Data.Nodes;

namespace TerrainNodes
{
	public sealed class ConnectorLayout : IConnectorLayout
	{
		private Point2 size;
		private Bounds topRegion;
		private Bounds bottomRegion;
		private Bounds previewRegion;
		private Bounds badgeRegion;
		private float widthRatio;
		private bool hasRightConnectors;
		private int firstKindCount;
		private int secondKindCount;
		private int thirdKindCount;
		private ParameterBlock parameters;
		private float topOffset;
		private float firstRowHeight;
		private Point2 inverseSize;

		public ConnectorLayout()
		{
			// All sizes and offsets below are read from this ParameterBlock, so it must be present
			// before Arrange runs.
			ILayoutProvider provider = ServiceLocator.Resolve<ILayoutProvider>();
			this.parameters = provider.ParameterBlock;
		}

		public ConnectorLayout(ConnectorLayout other)
		{
			// Copies the results of an earlier Arrange: size, the four regions, the width ratio
			// and the right-connector flag.
			this.Size = other.Size;
			this.TopRegion = other.TopRegion;
			this.BottomRegion = other.BottomRegion;
			this.PreviewRegion = other.PreviewRegion;
			this.BadgeRegion = other.BadgeRegion;
			this.WidthRatio = other.WidthRatio;
			this.HasRightConnectors = other.HasRightConnectors;
		}

		public void Arrange(IEnumerable<ConnectorDefinition> connectors)
		{
			// The counts must come first, because ComputeHeight takes its row count from the input
			// and output counts, and Size, the regions and placement all use ComputeHeight. The
			// sequence is enumerated once for each count and again in PlaceConnectors.
			this.firstKindCount = System.Linq.Enumerable.Count(connectors, (ConnectorDefinition connector) => connector.Kind == ConnectorDirection.Input);
			this.secondKindCount = System.Linq.Enumerable.Count(connectors, (ConnectorDefinition connector) => connector.Kind == ConnectorDirection.Horizontal);
			this.thirdKindCount = System.Linq.Enumerable.Count(connectors, (ConnectorDefinition connector) => connector.Kind == ConnectorDirection.Output);
			// Size feeds WidthRatio, InverseSize and the badge region, so it is set before them.
			this.Size = this.ComputeSize();
			this.WidthRatio = this.ComputeWidthRatio();
			this.UpdateInverseSize();
			this.TopRegion = this.CreateTopRegion();
			this.BottomRegion = this.CreateBottomRegion();
			this.PreviewRegion = this.CreatePreviewRegion();
			this.BadgeRegion = this.CreateBadgeRegion();
			this.PlaceConnectors(connectors);
			this.HasRightConnectors = (this.thirdKindCount > 0);
		}

		/// <summary>
		/// The areas of the node's look (NodeHeader): its text, its title and its image.
		/// </summary>
		public Bounds HeaderLocation => this.TopRegion;

		public Bounds HeaderSize => this.BottomRegion;

		public Bounds HeaderTextLocation => this.PreviewRegion;

		public Point2 Size
		{
			get
			{
				return this.size;
			}
			private set
			{
				this.size = value;
			}
		}

		public Bounds TopRegion
		{
			get
			{
				return this.topRegion;
			}
			private set
			{
				this.topRegion = value;
			}
		}

		public Bounds BottomRegion
		{
			get
			{
				return this.bottomRegion;
			}
			private set
			{
				this.bottomRegion = value;
			}
		}

		public Bounds PreviewRegion
		{
			get
			{
				return this.previewRegion;
			}
			private set
			{
				this.previewRegion = value;
			}
		}

		public Bounds BadgeRegion
		{
			get
			{
				return this.badgeRegion;
			}
			private set
			{
				this.badgeRegion = value;
			}
		}

		public float WidthRatio
		{
			get
			{
				return this.widthRatio;
			}
			private set
			{
				this.widthRatio = value;
			}
		}

		public bool HasRightConnectors
		{
			get
			{
				return this.hasRightConnectors;
			}
			private set
			{
				this.hasRightConnectors = value;
			}
		}

		private Bounds CreateTopRegion()
		{
			// The top and bottom regions split the unit height. The bottom one starts at 0.66,
			// where the top ends, and its height is 1 - 0.66 as a float, so together they cover 0
			// to 1.
			return new Bounds(0f, 0f, 1f, 0.66f);
		}

		private Bounds CreateBottomRegion()
		{
			return new Bounds(0f, 0.66f, 1f, 0.33999997f);
		}

		private Bounds CreatePreviewRegion()
		{
			// Starts at (Parameter6, Parameter4), spans Parameter0 less Parameter6 on each side in
			// width and 2 * Parameter3 in height, and is then normalized by design width and
			// height.
			Bounds region = new Bounds(new Point2(this.parameters.Parameter6, this.parameters.Parameter4), new Point2(this.parameters.Parameter0 - 2f * this.parameters.Parameter6, 2f * this.parameters.Parameter3));
			return this.Normalize(region);
		}

		private Bounds CreateBadgeRegion()
		{
			// Position and extent are multiplied component-wise by Size before Normalize divides
			// them by (Parameter0, ComputeHeight()). For example, Size (200, 100) and extent (0.1,
			// 0.2) give (20, 20) before normalizing.
			Point2 position = Point2.Scale(new Point2(this.parameters.Parameter15, this.ComputeHeight() - this.parameters.Parameter16), this.Size);
			Point2 extent = Point2.Scale(new Point2(this.parameters.Parameter17, this.parameters.Parameter18), this.Size);
			return this.Normalize(new Bounds(position, extent));
		}

		private float ComputeWidthRatio()
		{
			// Since Size.X is Parameter1, this is Parameter1 / Parameter0, the factor between
			// final width and design width.
			return this.Size.X / this.parameters.Parameter0;
		}

		private Point2 ComputeSize()
		{
			// Height is the design height scaled by the same factor as width, raised to at least
			// Parameter2. For example, design height 68 with Parameter1 150 and Parameter0 100
			// gives 102; with Parameter2 at 120 the result is 120.
			float width = this.parameters.Parameter1;
			float height = Math.Max(this.ScaleHeight(width), this.parameters.Parameter2);
			return new Point2(width, height);
		}

		private Bounds Normalize(Bounds region)
		{
			// Turns design-space coordinates into fractions of the node by dividing by design
			// width and design height.
			Point2 scale = new Point2(this.parameters.Parameter0, this.ComputeHeight());
			return new Bounds(Point2.Divide(region.Position, scale), Point2.Divide(region.Size, scale));
		}

		private float ComputeHeight()
		{
			// Rows are the longer of the left (input) and right (output) columns, and at least 1,
			// so a node with no side connectors still has one row. Horizontal connectors add no
			// rows.
			int rows = Math.Max(this.firstKindCount, this.thirdKindCount);
			rows = Math.Max(rows, 1);
			// Each call also stores TopOffset and FirstRowHeight as a side effect.
			this.TopOffset = this.parameters.Parameter4;
			this.FirstRowHeight = this.parameters.Parameter12;
			// Height is the first row offset, plus one pitch (Parameter13 + 2 * Parameter14) per
			// extra row, plus Parameter20. For example, 3 rows with Parameter12 20, Parameter13
			// 10, Parameter14 5 and Parameter20 8 give 20 + 2 * 20 + 8 = 68. PlaceConnectors steps
			// by the same pitch, so the last row sits Parameter20 above the bottom.
			return this.parameters.Parameter12 + (float)(rows - 1) * (2f * this.parameters.Parameter14 + this.parameters.Parameter13) + this.parameters.Parameter20;
		}

		private float ScaleHeight(float width)
		{
			return this.ComputeHeight() * (width / this.parameters.Parameter0);
		}

		private void UpdateInverseSize()
		{
			// Both Size components must be non-zero, or the float division yields infinity.
			this.InverseSize = new Point2(1f / this.Size.X, 1f / this.Size.Y);
		}

		private void PlaceConnectors(IEnumerable<ConnectorDefinition> connectors)
		{
			int firstIndex = 0;
			int secondIndex = 0;
			int thirdIndex = 0;
			// Side rows start at Parameter12 and step by the same pitch that ComputeHeight uses.
			float firstRowOffset = this.parameters.Parameter12;
			Point2 scale = new Point2(this.parameters.Parameter0, this.ComputeHeight());
			ConnectorLayout.ConnectorIdComparer comparer = new ConnectorLayout.ConnectorIdComparer();
			// Inputs go on the left at x = Parameter11, one per row in id order; GEnum20_0 is set
			// to Left.
			foreach (ConnectorDefinition current in System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Where(connectors, (ConnectorDefinition connector) => connector.Kind == ConnectorDirection.Input), (ConnectorDefinition connector) => ConnectorExtensions.GetConnectorId(connector), comparer))
			{
				Point2 position = new Point2(this.parameters.Parameter11, firstRowOffset + (float)firstIndex * (this.parameters.Parameter13 + 2f * this.parameters.Parameter14));
				current.Position = Point2.Divide(position, scale);
				current.GEnum20_0 = ConnectorSide.Left;
				firstIndex++;
			}
			foreach (ConnectorDefinition current2 in System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Where(connectors, (ConnectorDefinition connector) => connector.Kind == ConnectorDirection.Horizontal), (ConnectorDefinition connector) => ConnectorExtensions.GetConnectorId(connector), comparer))
			{
				// Horizontal connectors are spread evenly across the design width at y =
				// Parameter10. With 3 connectors and Parameter0 at 120, the spacing is 30 and they
				// sit at x = 30, 60 and 90, never on an edge.
				float spacing = this.parameters.Parameter0 / (float)(this.secondKindCount + 1);
				current2.Position = new Point2(spacing + (float)secondIndex * spacing, this.parameters.Parameter10);
				current2.Position = Point2.Divide(current2.Position, scale);
				current2.GEnum20_0 = ConnectorSide.Down;
				secondIndex++;
			}
			foreach (ConnectorDefinition current3 in System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Where(connectors, (ConnectorDefinition connector) => connector.Kind == ConnectorDirection.Output), (ConnectorDefinition connector) => ConnectorExtensions.GetConnectorId(connector), comparer))
			{
				// Outputs mirror the inputs, Parameter11 in from Parameter0, on the same rows.
				Point2 position2 = new Point2(this.parameters.Parameter0 - this.parameters.Parameter11, firstRowOffset + (float)thirdIndex * (this.parameters.Parameter13 + 2f * this.parameters.Parameter14));
				current3.Position = Point2.Divide(position2, scale);
				current3.GEnum20_0 = ConnectorSide.Right;
				thirdIndex++;
			}
		}

		private float TopOffset
		{
			get
			{
				return this.topOffset;
			}
			set
			{
				this.topOffset = value;
			}
		}

		private float FirstRowHeight
		{
			get
			{
				return this.firstRowHeight;
			}
			set
			{
				this.firstRowHeight = value;
			}
		}

		private Point2 InverseSize
		{
			get
			{
				return this.inverseSize;
			}
			set
			{
				this.inverseSize = value;
			}
		}

		private sealed class ConnectorIdComparer : IComparer<ConnectorId>
		{
			public int Compare(ConnectorId first, ConnectorId second)
			{
				// Ids are compared by their difference only when both fall in the same one of the
				// five ConnectorRanges groups; ids from different groups compare as equal (0).
				bool bothFirstGroup = ConnectorRanges.IsFirstGroup(first) && ConnectorRanges.IsFirstGroup(second);
				bool bothSecondGroup = ConnectorRanges.IsSecondGroup(first) && ConnectorRanges.IsSecondGroup(second);
				bool bothThirdGroup = ConnectorRanges.IsThirdGroup(first) && ConnectorRanges.IsThirdGroup(second);
				bool bothFourthGroup = ConnectorRanges.IsFourthGroup(first) && ConnectorRanges.IsFourthGroup(second);
				bool bothFifthGroup = ConnectorRanges.IsFifthGroup(first) && ConnectorRanges.IsFifthGroup(second);
				if (bothFirstGroup || bothSecondGroup || bothThirdGroup || bothFourthGroup || bothFifthGroup)
				{
					return first - second;
				}
				return 0;
			}
		}
	}
}
