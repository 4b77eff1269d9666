/*
 * Token that pairs a name and an integer index with an IntegerHandlerDelegate, and describes
 * itself by its name. All three values can be read from outside but only set inside the class.
 */
using System;

namespace TerrainNodes
{
    sealed class IntegerHandlerToken : IDescribed
    {
        private string name;

        private int index;

        private IntegerHandlerDelegate handler;

        /// <summary>
        /// The constructor assigns all three through the private setters, so they stay fixed after
        /// construction. No argument is checked for null.
        /// </summary>
        public IntegerHandlerToken(string tokenName, int tokenIndex, IntegerHandlerDelegate tokenHandler)
        {
            Name = tokenName;
            Index = tokenIndex;
            Handler = tokenHandler;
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

        public IntegerHandlerDelegate Handler
        {
            get
            {
                return handler;
            }
            private set
            {
                handler = value;
            }
        }
    }
}
