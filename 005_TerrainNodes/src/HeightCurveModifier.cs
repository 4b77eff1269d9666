/*
 * Holds a height range and an editable sampled curve for a grid node, laid out like
 * HeightCurveFilter. It starts with a default curve of 1000 evenly rising samples. Its copy, write
 * and read steps handle the base parameters before the curve. Each of those steps needs Curve to
 * be set, while ClearHistogram sets it to null.
 */
using Core;

namespace TerrainNodes
{
	public sealed class HeightCurveModifier : GridModifierBase, IBatchInfo, ICopyable, IGraphNode, IHistogramNode
	{
		public const int SampleCount = 1000;

		private float minimumHeight;

		private float maximumHeight;

		private CurveHolder curve;

		public HeightCurveModifier()
		{
			this.Weight = 0f;
			this.MaximumHeight = 100f;
			FloatSeries samples = new FloatSeries();
			samples.Allocate(1000);
			for (int i = 0; i < 1000; i++)
			{
				// Sample i is i/999: 0 at index 0, 1 at index 999, about 0.25025 at index 250.
				samples.Values[i] = (float)i / 999f;
			}
			this.curve = new CurveHolder(samples);
		}

		public HeightCurveModifier(HeightCurveModifier other)
		{
			// An empty holder must exist before CopyFrom, which copies into it rather than
			// replacing it.
			this.curve = new CurveHolder(new FloatSeries());
			this.CopyFrom(other);
		}

		public override void CopyFrom(ICopyable source)
		{
			base.CopyFrom(source);
			HeightCurveModifier modifier = (HeightCurveModifier)source;
			if (modifier.Curve != null)
			{
				this.Curve.CopyFrom(modifier.Curve);
			}
		}

		public override void Deserialize(DataReader reader)
		{
			base.Deserialize(reader);
			// Reads the curve section only after the base sections, in the same order Serialize
			// writes them.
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
