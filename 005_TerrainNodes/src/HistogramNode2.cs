/*
 * Holds a curve of 1000 float samples and a UseHistogram flag, and reads and writes both.
 * Serialize writes the curve inside a Composition1 scope, then the flag in its own keyed section.
 * Deserialize reads them back in that same order and treats the flag section as optional.
 */
using System;
using Core;

namespace TerrainNodes;

public sealed class HistogramNode2 : IBatchInfo, ICopyable, IHistogramNode, IGraphNode
{
    // Variables
    public const int SampleCount = 1000;

    private bool useHistogram;
    private CurveHolder curve;

    // Constructors
    public HistogramNode2()
    {
        FloatSeries series = new FloatSeries();
        series.Allocate(SampleCount);
        // Sample i becomes i / 999. Index 0 gives 0, index 999 gives exactly 1, and index 500
        // gives about 0.5005.
        for (int i = 0; i < SampleCount; i++) series.Values[i] = i / 999f;
        this.Curve = new CurveHolder(series);
    }

    public HistogramNode2(HistogramNode2 source)
    {
        // Gives the instance an empty curve first, so CopyFrom has a target to copy into. If the
        // source curve is null, CopyFrom skips the copy and this curve stays empty.
        this.Curve = new CurveHolder(new FloatSeries());
        this.CopyFrom(source);
    }


    // Methods
    public void CopyFrom(ICopyable value)
    {
        // Throws InvalidCastException when value is not a HistogramNode2.
        HistogramNode2 other = (HistogramNode2)value;
        if (other.Curve != null) Curve.CopyFrom(other.Curve);
        this.UseHistogram = other.UseHistogram;
    }

    public void ClearHistogram()
    {
        this.Curve = null;
    }

    public void Deserialize(DataReader reader)
    {
        using (SerializationScope.BeginRead<ParameterKey>(reader, ParameterKey.Composition1))
        {
            Curve.ReadCurve(reader);
        }

        int key = KeyRegistry.GetKey("UseHistogram");
        // If the section is absent, the flag keeps its current value, which is false for a newly
        // constructed instance.
        if (reader.TryEnterSection<int>(key, ReadFlags.Optional))
        {
            this.UseHistogram = reader.ReadBoolean();
            reader.ExitSection<int>(key);
        }
    }

    public void Serialize(DataWriter writer)
    {
        SerializationScope? scope =
            SerializationScope.BeginWrite<ParameterKey>(writer, ParameterKey.Composition1);
        try
        {
            Curve.WriteCurve(writer);
        }
        finally
        {
            if (scope != null) ((IDisposable)scope).Dispose();
        }

        scope = SerializationScope.BeginWrite<int>(writer, KeyRegistry.GetKey("UseHistogram"));
        try
        {
            writer.WriteBoolean(this.UseHistogram);
        }
        finally
        {
            if (scope != null) ((IDisposable)scope).Dispose();
        }
    }

    // Properties
    public bool UseHistogram
    {
        get => this.useHistogram;
        set => this.useHistogram = value;
    }

    public CurveHolder Curve
    {
        get => this.curve;
        set => this.curve = value;
    }

    [System.ComponentModel.Browsable(false)]
    public CurveHolder CurveData => this.Curve;
}
