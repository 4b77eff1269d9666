/*
 * Describes a colour ramp as a value range, an interpolation mode and a set of colour stops keyed
 * by position, starting with two stops at 0 and 1. Instances are copied stop by stop. They are
 * written to and read from a sectioned stream in a fixed order: interpolation, range, stop count,
 * then one section per stop.
 */
using System.Collections.Generic;
using Core;

namespace TerrainNodes
{
	public sealed class ColorRamp : IBatchInfo, ICopyable, IGraphNode
	{
		private RampInterpolation interpolation;

		private float minValue;

		private float maxValue;

		/// <summary>
		/// Never assigned, so it stays 0f, the default for a float field.
		/// </summary>
		public readonly float defaultMinValue;

		public readonly float defaultMaxValue = 5000f;

		/// <summary>
		/// SortedList keeps keys ascending, so Serialize and ColorRampFactory walk the stops in
		/// position order; adding a key that is already present throws ArgumentException.
		/// </summary>
		private SortedList<float, ColorRampEntry> stops;

		public ColorRamp()
		{
			this.Interpolation = RampInterpolation.Linear;
			// Field initializers run before the constructor body, so MinValue becomes 0 and
			// MaxValue 5000 here.
			this.MinValue = this.defaultMinValue;
			this.MaxValue = this.defaultMaxValue;
			this.Stops = new SortedList<float, ColorRampEntry>();
			this.Stops.Add(0f, new ColorRampEntry(0.5f, 0.5f, 0.5f));
			this.Stops.Add(1f, new ColorRampEntry(1f, 1f, 1f));
		}

		public ColorRamp(ColorRamp other)
		{
			// Stops must exist before CopyFrom, which clears it; without this line the copy would
			// fail on a null list.
			this.Stops = new SortedList<float, ColorRampEntry>();
			this.CopyFrom(other);
		}

		public void CopyFrom(ICopyable source)
		{
			// A source that is not a ColorRamp gives null here, and the next line throws
			// NullReferenceException.
			ColorRamp ramp = source as ColorRamp;
			this.Interpolation = ramp.Interpolation;
			this.MinValue = ramp.MinValue;
			this.MaxValue = ramp.MaxValue;
			this.Stops.Clear();
			foreach (KeyValuePair<float, ColorRampEntry> stop in ramp.Stops)
			{
				this.Stops.Add(stop.Key, stop.Value);
			}
		}

		public void Serialize(DataWriter writer)
		{
			using (SerializationScope.BeginWrite<ParameterKey>(writer, ParameterKey.Interpolation))
			{
				writer.WriteInt32((int)this.Interpolation);
			}
			using (SerializationScope.BeginWrite<ParameterKey>(writer, ParameterKey.Range))
			{
				writer.WriteSingle(this.MinValue);
				writer.WriteSingle(this.MaxValue);
			}
			using (SerializationScope.BeginWrite<ParameterKey>(writer, ParameterKey.StopCount))
			{
				writer.WriteInt32(this.Stops.Count);
			}
			foreach (KeyValuePair<float, ColorRampEntry> stop in this.Stops)
			{
				using (SerializationScope.BeginWrite<ParameterKey>(writer, ParameterKey.Stop))
				{
					writer.WriteSingle(stop.Key);
					writer.WriteUInt32(stop.Value.ToPackedColor());
				}
			}
		}

		public void Deserialize(DataReader reader)
		{
			// Interpolation is optional on read: a stream without that section gets Nearest, not
			// the Linear the constructor sets.
			if (reader.TryBeginSection<ParameterKey>(ParameterKey.Interpolation, ReadFlags.Optional))
			{
				this.Interpolation = (RampInterpolation)reader.ReadInt32();
				reader.EndSection<ParameterKey>(ParameterKey.Interpolation);
			}
			else
			{
				this.Interpolation = RampInterpolation.Nearest;
			}
			using (SerializationScope.BeginRead<ParameterKey>(reader, ParameterKey.Range))
			{
				this.MinValue = reader.ReadSingle();
				this.MaxValue = reader.ReadSingle();
			}
			// The stop count is read before any stop; a count of zero or less skips the loop and
			// leaves the ramp empty.
			int count = 0;
			using (SerializationScope.BeginRead<ParameterKey>(reader, ParameterKey.StopCount))
			{
				count = reader.ReadInt32();
			}
			this.Stops.Clear();
			for (int i = 0; i < count; i++)
			{
				using (SerializationScope.BeginRead<ParameterKey>(reader, ParameterKey.Stop))
				{
					float key = reader.ReadSingle();
					ColorRampEntry value = new ColorRampEntry(reader.ReadUInt32());
					this.Stops.Add(key, value);
				}
			}
		}

		public RampInterpolation Interpolation
		{
			get
			{
				return this.interpolation;
			}
			set
			{
				this.interpolation = value;
			}
		}

		public float MinValue
		{
			get
			{
				return this.minValue;
			}
			set
			{
				this.minValue = value;
			}
		}

		public float MaxValue
		{
			get
			{
				return this.maxValue;
			}
			set
			{
				this.maxValue = value;
			}
		}

		[System.ComponentModel.TypeConverter(typeof(ColorStopsConverter))]
		[System.ComponentModel.Editor(typeof(System.Drawing.Design.UITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public SortedList<float, ColorRampEntry> Stops
		{
			get
			{
				return this.stops;
			}
			set
			{
				this.stops = value;
			}
		}
	}
}
