/*
 * Holds a height range and an editable curve of samples for a grid node. The default curve is 1000
 * samples rising evenly from 0 to 1. Copying, writing and reading each handle the base parameters
 * first and then the curve. All three need Curve to be set, while ClearHistogram sets it to null.
 */
using Core;

namespace TerrainNodes
{
	public sealed class HeightCurveFilter : GridModifierBase, IBatchInfo, ICopyable, IGraphNode, IHistogramNode
	{
		public const int SampleCount = 1000;

		private float minimumHeight;

		private float maximumHeight;

		private CurveHolder curve;

		public HeightCurveFilter()
		{
			this.Weight = 0f;
			this.MaximumHeight = 100f;
			FloatSeries samples = new FloatSeries();
			samples.Allocate(1000);
			for (int i = 0; i < 1000; i++)
			{
				// Sample i is i/999, so index 0 is 0, index 999 is exactly 1, and index 500 is
				// about 0.5005.
				samples.Values[i] = (float)i / 999f;
			}
			this.Curve = new CurveHolder(samples);
		}

		public HeightCurveFilter(HeightCurveFilter other)
		{
			// CopyFrom writes into the existing Curve, so an empty holder has to exist first.
			this.Curve = new CurveHolder(new FloatSeries());
			this.CopyFrom(other);
		}

		public override void CopyFrom(ICopyable source)
		{
			base.CopyFrom(source);
			HeightCurveFilter filter = (HeightCurveFilter)source;
			// A source with no curve leaves this instance's curve as it was; a source of another
			// type fails the cast above.
			if (filter.Curve != null)
			{
				this.Curve.CopyFrom(filter.Curve);
			}
		}

		public override void Deserialize(DataReader reader)
		{
			base.Deserialize(reader);
			using (SerializationScope.BeginRead<int>(reader, KeyRegistry.GetKey("Curve")))
			{
				this.Curve.ReadCurve(reader);
			}
		}

		public override void Serialize(DataWriter writer)
		{
			base.Serialize(writer);
			using (SerializationScope.BeginWrite<int>(writer, KeyRegistry.GetKey("Curve")))
			{
				this.Curve.WriteCurve(writer);
			}
		}

		[System.ComponentModel.Browsable(false)]
		public CurveHolder CurveData => this.Curve;

		public void ClearHistogram()
		{
			this.Curve = null;
		}

		[DisplayName("MinimumHeight")]
		[ConnectorName("minimum_height")]
		public float Weight
		{
			get
			{
				return this.minimumHeight;
			}
			set
			{
				this.minimumHeight = value;
			}
		}

		[DisplayName("MaximumHeight")]
		[ConnectorName("maximum_height")]
		public float MaximumHeight
		{
			get
			{
				return this.maximumHeight;
			}
			set
			{
				this.maximumHeight = value;
			}
		}

		[CurveEditor]
		[Hidden]
		public CurveHolder Curve
		{
			get
			{
				return this.curve;
			}
			set
			{
				this.curve = value;
			}
		}
	}
}
