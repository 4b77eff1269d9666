using System;
using ns1;

namespace App.Diagram
{
	/// <summary>
	/// The graph a component node holds, its own copy of its model's graph; disposed with the node.
	/// </summary>
	public class Binding : IDisposable
	{
		public Binding(IGraph graph)
		{
			Graph = graph;
		}

		public IGraph Graph { get; }

		public IGraph Content => Graph;

		public IGraph Container => Graph;

		public void Dispose()
		{
			Graph?.Dispose();
		}
	}
}
