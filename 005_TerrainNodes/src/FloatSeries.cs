/*
 * Holds curve data in two interchangeable forms behind CurveHolder. FloatSeries keeps a flat float
 * array. It serializes that array as a count section followed by a values section, copies by
 * reusing its array when the lengths match, and compares element by element. CurveHolder wraps
 * either a FloatSeries or a PathCurve through ICompatibilityCheck. When writing, it puts a kind
 * tag section before the curve's own data; when reading, it builds the curve type named by that
 * tag before handing the reader to it.
 */
namespace TerrainNodes
{
    using Core;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class FloatSeries : IBatchInfo, ICopyable, ICompatibilityCheck
    {
        /// <summary>
        /// Replaces the array with a new zero-filled one of count elements and drops the old
        /// values. A negative count throws.
        /// </summary>
        public void Allocate(int count)
        {
            Values = new float[count];
        }

        public void Deserialize(DataReader reader)
        {
            int count;
            // The count is read in its own section first so that Allocate can size the array
            // before the values section is read. The section order must match Serialize.
            using (SerializationScope.BeginRead(reader, ParameterKey.Composition2))
            {
                count = reader.ReadInt32();
            }
            Allocate(count);
            using (SerializationScope.BeginRead(reader, ParameterKey.Composition3))
            {
                for (int i = 0; i < count; i++)
                {
                    Values[i] = reader.ReadSingle();
                }
            }
        }

        public void Serialize(DataWriter writer)
        {
            using (SerializationScope.BeginWrite(writer, ParameterKey.Composition2))
            {
                writer.WriteInt32(Values.Length);
            }
            using (SerializationScope.BeginWrite(writer, ParameterKey.Composition3))
            {
                foreach (float num in Values)
                {
                    writer.WriteSingle(num);
                }
            }
        }

        public void CopyFrom(ICopyable source)
        {
            // The cast throws if source is not a FloatSeries. An existing array of the same length
            // is reused, so copying a 5-value source into a 5-value series allocates nothing.
            FloatSeries curveDataBool = (FloatSeries)source;
            if (Values == null || Values.Length != curveDataBool.Values.Length)
            {
                Allocate(curveDataBool.Values.Length);
            }
            curveDataBool.Values.CopyTo(Values, 0);
        }

        public bool IsCompatibleWith(ICompatibilityCheck other)
        {
            return this.MatchesValues(other);
        }

        public bool MatchesValues(object obj)
        {
            FloatSeries nodeCurveData = obj as FloatSeries;
            if (nodeCurveData == null)
            {
                return false;
            }
            // Order and length both count here: {1, 2} and {2, 1} are not compatible.
            return Values.SequenceEqual<float>(nodeCurveData.Values);
        }

        public float[] Values
        {
            get
            {
                return values;
            }
            private set
            {
                values = value;
            }
        }

        private float[] values;


    }

    [System.ComponentModel.TypeConverter(typeof(CurvePointsConverter))]
    public sealed class CurveHolder : ICopyable
    {

        public CurveHolder(ICompatibilityCheck curve)
        {
            Curve = curve;
        }

        public void CopyFrom(ICopyable source)
        {
            // The source may be another holder or a bare curve, and either way the curve it
            // carries is used.
            ICompatibilityCheck sourceCurve = null;
            if (source is CurveHolder)
            {
                sourceCurve = (source as CurveHolder).Curve;
            }
            else
            {
                sourceCurve = (source as ICompatibilityCheck);
            }
            // A fresh curve is made only when none exists or its type differs from the source's.
            // This way the wrapped curve's own CopyFrom receives a matching type.
            if (Curve == null || Curve.GetType() != sourceCurve.GetType())
            {
                // Any source that is not a FloatSeries gets a PathCurve.
                if (sourceCurve is FloatSeries)
                {
                    Curve = new FloatSeries();
                }
                else
                {
                    Curve = new PathCurve();
                }
            }
            ((ICopyable)Curve).CopyFrom((ICopyable)sourceCurve);
        }

        public void ReadCurve(DataReader reader)
        {
            Curve = null;
            // The kind section is optional. When it is absent, the curve defaults to a
            // FloatSeries.
            CurveHolder.CurveKind type = CurveHolder.CurveKind.Series;
            if (reader.TryEnterSection(ParameterKey.Composition4, ReadFlags.Optional))
            {
                type = (CurveHolder.CurveKind)reader.ReadInt32();
                reader.ExitSection(ParameterKey.Composition4);
            }
            switch (type)
            {
                case CurveKind.Path:
                    Curve = new PathCurve();
                    break;
                case CurveKind.Series:
                    Curve = new FloatSeries();
                    break;
            }
            ((IBatchInfo)Curve).Deserialize(reader);
        }

        public void WriteCurve(DataWriter writer)
        {
            using (SerializationScope.BeginWrite(writer, ParameterKey.Composition4))
            {
                // Anything that is not a FloatSeries is tagged Path, the same split that CopyFrom
                // makes.
                CurveHolder.CurveKind id = (Curve is FloatSeries) ? CurveKind.Series : CurveKind.Path;
                writer.WriteInt32((int)id);
            }
            ((IBatchInfo)Curve).Serialize(writer);
        }

        public ICompatibilityCheck Curve
        {
            get
            {
                return curve;
            }
            set
            {
                curve = value;
            }
        }

        /// <summary>
        /// Second name for Curve; both read and write the same field.
        /// </summary>
        public ICompatibilityCheck Data
        {
            get => Curve;
            set => Curve = value;
        }

        private ICompatibilityCheck curve;


        /// <summary>
        /// Stored as its int value, Series 0 and Path 1, so reordering the members would change how
        /// stored tags are read.
        /// </summary>
        private enum CurveKind
        {
            Series,
            Path
        }
    }
}
