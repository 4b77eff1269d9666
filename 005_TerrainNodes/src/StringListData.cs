using Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TerrainNodes
{
    /// <summary>Stores a list of strings.</summary>
    public sealed class StringListData : MaskHolder, IBatchInfo, ICopyable, IGraphNode
    {
        #region Initialization

        /// <summary>Initializes a new instance of the <see cref="StringListData"/> class.</summary>
        public StringListData()
        {
            Items = new List<string>();
        }

        /// <summary>Initializes a new instance of the <see cref="StringListData"/> class.</summary>
        /// <param name="stringListData">The object to copy the data from.</param>
        public StringListData(StringListData stringListData)
        {
            // Copies the list, so later edits to either object do not affect the other; the
            // strings themselves are shared.
            Items = new List<string>(stringListData.Items);
        }

        #endregion

        #region Serialization/Deserialization

        /// <summary>Serializes the object to the specified <see cref="DataWriter"/> object.</summary>
        /// <param name="writer">The target data container to store the data in.</param>
        public void Serialize(DataWriter writer)
        {
            // The count is written in its own scope before the items so that reading can size the
            // loop before the item scope opens.
            using (SerializationScope.BeginWrite(writer, ParameterKey.Erosion1))
            {
                writer.WriteInt32(Items.Count);
            }

            using (SerializationScope.BeginWrite(writer, ParameterKey.Erosion2))
            {
                foreach (string str in Items)
                {
                    writer.WriteString(str);
                }
            }
        }

        /// <summary>Deserializes the object from the specified <see cref="DataReader"/> object.</summary>
        /// <param name="reader">The source data container to load the data from.</param>
        public void Deserialize(DataReader reader)
        {
            // Clearing first means a load replaces the list rather than appending to it.
            Items.Clear();
            int count;
            using (SerializationScope.BeginRead(reader, ParameterKey.Erosion1))
            {
                count = reader.ReadInt32();
            }

            using (SerializationScope.BeginRead(reader, ParameterKey.Erosion2))
            {
                // Reads exactly the stored count; with a count of zero the item scope is still
                // opened but nothing is read.
                for (int i = 0; i < count; i++)
                {
                    string item = reader.ReadString();
                    Items.Add(item);
                }
            }
        }

        #endregion

        #region Public

        /// <summary>The current list of strings.</summary>
        [CurveEditor]
        public List<string> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        /// <summary>The list of strings.</summary>
        private List<string> items;
        #endregion
    }
}
