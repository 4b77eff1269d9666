using System.Collections.Generic;

namespace App.Diagram
{
    /// <summary>
    /// Shared helpers for commands acting on linked node pairs.
    /// </summary>
    public class ConnectionCommandBase : CommandBase
    {
        /// <summary>
        /// Several links raise one list action, a single link its own action, and an empty list
        /// nothing.
        /// </summary>
        protected void RunHorizontalOperation(List<SlotPair> links)
        {
            if (links.Count > 1)
            {
                method_12(NodeAction.LinksAdded, links, true, false);
            }
            else if (links.Count == 1)
            {
                method_9(NodeAction.LinkAdded, links[0], true, false);
            }
        }

        protected void RunVerticalOperation(List<SlotPair> links)
        {
            if (links.Count > 1)
            {
                method_12(NodeAction.LinksRemoved, links, true, false);
            }
            else if (links.Count == 1)
            {
                method_9(NodeAction.LinkRemoved, links[0], true, false);
            }
        }

        /// <summary>
        /// Builds "(a, b), (c, d)" from the first-field names of each pair's nodes; an empty list
        /// gives an empty string.
        /// </summary>
        protected string BuildPairDescription(List<SlotPair> links)
        {
            string text = "";
            foreach (SlotPair link in links)
            {
                string pairText = string.Format("({0}, {1})", link.PipeSegment1.Edge.Source.Name, link.PipeSegment2.Edge.Source.Name);
                if (text == "")
                {
                    text = pairText;
                }
                else
                {
                    text = text + ", " + pairText;
                }
            }
            return text;
        }
    }
}
