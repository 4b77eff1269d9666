using System;

namespace App.Diagram
{
	/// <summary>
	/// Holds a GUID that DevEditGUIDForm shows and replaces.
	/// </summary>
	public class GuidHolder
	{
		public GuidHolder(Guid guid)
		{
			Guid = guid;
		}

		public Guid Guid { get; private set; }

		public void SetGuid(Guid guid)
		{
			Guid = guid;
		}
	}
}
