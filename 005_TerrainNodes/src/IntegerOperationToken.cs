/*
 * Token that pairs a name and an integer index with a BinaryOperation, and describes itself by its
 * name. All three values can be read from outside but only set inside the class.
 */
using System;

namespace TerrainNodes
{
    sealed class IntegerOperationToken : IDescribed
    {
        private string name;

        private int index;

        private BinaryOperation operation;

        /// <summary>
        /// The constructor assigns all three through the private setters, so they stay fixed after
        /// construction. No argument is checked for null.
        /// </summary>
        public IntegerOperationToken(string tokenName, int tokenIndex, BinaryOperation tokenOperation)
        {
            Name = tokenName;
            Index = tokenIndex;
            Operation = tokenOperation;
        }

        /// <summary>
        /// Returns Name, so the token prints as the name it was built with.
        /// </summary>
        public string Description
        {
            get
            {
                return Name;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            private set
            {
                name = value;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
            private set
            {
                index = value;
            }
        }

        public BinaryOperation Operation
        {
            get
            {
                return operation;
            }
            private set
            {
                operation = value;
            }
        }
    }
}
