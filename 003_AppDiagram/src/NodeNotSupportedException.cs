/*
 * The message joins two resource strings with a newline; GraphSerializer raises this for region
 * ids the factory cannot create.
 */
using System;

namespace App.Diagram
{
	public class NodeNotSupportedException : Exception
	{
		public NodeNotSupportedException()
			: base(Messages.NodeNotSupported + "\n" + Messages.UseNewerVersion)
		{
		}
	}
}
