using System;

namespace Core
{
	/// <summary>
	/// How a section is read: an optional one may be missing from the stream.
	/// </summary>
	[Flags]
	public enum ReadFlags
	{
		None = 0,
		Optional = 1,
		const_1 = Optional
	}
}
