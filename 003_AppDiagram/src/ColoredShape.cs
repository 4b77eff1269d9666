/*
 * A shape with a fill color that derives padded outer, inner and header rectangles from its
 * position and size, and saves itself to or loads itself from a data stream. WriteTo and ReadFrom
 * open the same nested scopes with the same codes in the same order, so a change to one must be
 * matched in the other. CopyFrom adds the color to the base copy.
 */
using System.Drawing;
using ns1;

namespace App.Diagram
{
	public class ColoredShape : Shape
	{
		private Color color;

		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}

		/// <summary>
		/// Grows the shape by the padding on every side: at position (10,10) with size (100,50) and
		/// padding (5,5), it gives position (5,5) and size (110,60).
		/// </summary>
		public Bounds OuterArea
		{
			get
			{
				return new Bounds(Point2.Subtract(this.Position, DiagramSettings.DefaultPadding), Point2.Add(this.Size, Point2.Multiply(DiagramSettings.DefaultPadding, 2f)));
			}
		}

		/// <summary>
		/// Shrinks the shape by the padding on every side: with the same numbers, it gives position
		/// (15,15) and size (90,40).
		/// </summary>
		public Bounds InnerArea
		{
			get
			{
				return new Bounds(Point2.Add(this.Position, DiagramSettings.DefaultPadding), Point2.Subtract(this.Size, Point2.Multiply(DiagramSettings.DefaultPadding, 2f)));
			}
		}

		/// <summary>
		/// The header bar along the top, inset by the margin and as tall as the default spacing, as
		/// the canvas draws it; dragging it moves the group.
		/// </summary>
		public Bounds HeaderArea => new Bounds(Point2.Add(this.Position, DiagramSettings.DefaultMargin), new Point2(this.Size.X - 2f * DiagramSettings.DefaultMargin.X, DiagramSettings.DefaultSpacingY));

		public Bounds HeaderBounds => this.HeaderArea;

		public Bounds OuterBounds => this.OuterArea;

		public Bounds InnerBounds => this.InnerArea;

		/// <summary>
		/// Starts with the default node size and with empty texts rather than null ones.
		/// </summary>
		public ColoredShape()
		{
			this.Size = DiagramSettings.DefaultNodeSize;
			base.Label = "";
			base.Title = "";
		}

		public void WriteTo(DataWriter writer)
		{
			using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code3001))
			{
				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code3002))
				{
					writer.WritePoint(base.Position);
				}
				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code3003))
				{
					writer.WritePoint(base.Size);
				}
				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code3004))
				{
					writer.WriteString(base.Label);
					writer.WriteString(base.Title);
				}
				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code3005))
				{
					writer.WriteColor(this.Color);
				}
				using (Scope.BeginWrite<ErrorCode>(writer, ErrorCode.Code3006))
				{
					// Stores the inverse of visibility, and ReadFrom negates it back.
					bool hidden = !base.IsVisible;
					writer.WriteBoolean(hidden);
				}
			}
		}

		public void ReadFrom(DataReader reader)
		{
			using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code3001))
			{
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code3002))
				{
					base.Position = reader.ReadPoint();
				}
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code3003))
				{
					base.Size = reader.ReadPoint();
				}
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code3004))
				{
					base.Label = reader.ReadString();
					base.Title = reader.ReadString();
				}
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code3005))
				{
					this.Color = reader.ReadColor();
				}
				using (Scope.BeginRead<ErrorCode>(reader, ErrorCode.Code3006))
				{
					base.IsVisible = !reader.ReadBoolean();
				}
			}
		}

		/// <summary>
		/// The other shape must be a ColoredShape, or the cast throws after the base fields have
		/// already been copied.
		/// </summary>
		public override void CopyFrom(Shape other)
		{
			base.CopyFrom(other);
			this.Color = ((ColoredShape)other).Color;
		}
	}
}
