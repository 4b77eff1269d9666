/*
 * Edits the named-value list of an EnumParameter as undoable commands. Each edit clones the
 * parameter, changes the clone and sends the old and new parameters to History in a
 * ConnectorNodeBase. The selected index comes from the connected input when there is one,
 * otherwise from the stored Value.
 */
using Core;
using Graph;
using NodeAssembly.Data.Nodes;
using System;

namespace TerrainNodes
{
    public class ListEditNode : FloatValueNode
    {
        public ListEditNode(NodeBase node, NodeCallback callback) : base(node, callback) {}
        public void AddItem(string nameFormat)
        {
            EnumParameter previous = this.Parameter;
            EnumParameter edited = this.CloneParameter();
            // The new item's number is the count plus one. With three items, the name is formatted
            // with 4 and the value is 4.0.
            int number = edited.Values.Count + 1;
            edited.Names.Add(string.Format(nameFormat, number));
            edited.Values.Add((float)number);
            edited.Descriptions.Add("");
            this.History.Execute(new ConnectorNodeBase(this.Node, previous, edited, true));
        }
        public void RemoveItem(int index)
        {
            EnumParameter previous = this.Parameter;
            EnumParameter edited = this.CloneParameter();
            // Names, Values and Descriptions are removed at the same index so the three lists stay
            // parallel.
            edited.Names.RemoveAt(index);
            edited.Values.RemoveAt(index);
            edited.Descriptions.RemoveAt(index);
            this.History.Execute(new ConnectorNodeBase(this.Node, previous, edited, true));
        }
        public void RenameItem(int index, string name)
        {
            EnumParameter previous = this.Parameter;
            EnumParameter edited = this.CloneParameter();
            edited.CopyFrom(this.Parameter);
            edited.Names[index] = name;
            this.History.Execute(new ConnectorNodeBase(this.Node, previous, edited, true));
        }
        public void SetItemValue(int index, float value)
        {
            EnumParameter previous = this.Parameter;
            EnumParameter edited = this.CloneParameter();
            edited.Values[index] = value;
            this.History.Execute(new ConnectorNodeBase(this.Node, previous, edited, true));
        }
        public int GetSelectedIndex()
        {
            bool isConnected = this.Node.IsInputConnected;
            int result;
            if (isConnected)
            {
                // The connected input is 1-based: the stored 0-based Value plus one is the
                // fallback, the result is clamped to 1..Count, and one is taken off. With Value 2
                // and Count 5, the fallback is 3; an input of 7 clamps to 5 and gives index 4.
                int num = this.GetClampedIntInput(this.HostNode, this.Parameter.Connector, this.Parameter.Value + 1, 1, this.Parameter.Values.Count);
                result = num - 1;
            }
            else
            {
                result = this.Parameter.Value;
            }
            return result;
        }
        protected override float ComputeValue()
        {
            int index = this.GetSelectedIndex();
            return this.Parameter.Values[index];
        }
        private EnumParameter CloneParameter()
        {
            // Creating the clone from the runtime type keeps any subclass of EnumParameter; that
            // type needs a parameterless constructor.
            EnumParameter clone = (EnumParameter)Activator.CreateInstance(this.Parameter.GetType());
            clone.CopyFrom(this.Parameter);
            return clone;
        }
        private EnumParameter Parameter
        {
            get
            {
                return (EnumParameter)this.Node.Data;
            }
        }
    }
}
