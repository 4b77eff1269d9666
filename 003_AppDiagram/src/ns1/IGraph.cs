using System;

namespace ns1
{
	/// <summary>
	/// A graph that a node model or a component node holds (the Board).
	/// </summary>
	public interface IGraph : IDisposable
	{
	}
}
