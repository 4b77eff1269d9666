/*
 * A mutable value type that pairs a time with a value and carries an index and an interpolation
 * setting. Each property simply reads or writes its own backing field.
 */
using System;

namespace TerrainNodes
{
    /// <summary>
    /// Because this is a struct, a copy taken from a list element or a property is independent.
    /// Setting Time on that copy leaves the original unchanged.
    /// </summary>
    public struct KeyframeData { 

        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        public float Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }

        public float Value
        {
            get
            {
                return value_;
            }
            set
            {
                value_ = value;
            }
        }

        public KeyframeInterpolation Interpolation
        {
            get
            {
                return interpolation;
            }
            set
            {
                interpolation = value;
            }
        }

        private int index;

        private float time;

        private float value_;

        private KeyframeInterpolation interpolation;
    }
}
