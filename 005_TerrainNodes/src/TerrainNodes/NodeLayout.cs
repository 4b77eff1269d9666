namespace TerrainNodes
{
	/// <summary>
	/// The measures ConnectorLayout lays node widgets out with, in canvas units: a node 90 wide
	/// (Parameter0 the width the others are given against, Parameter1 the width drawn) and at
	/// least 50 high (Parameter2); its preview 6 in from the sides and 6 down (Parameter6,
	/// Parameter4), 24 high (twice Parameter3); its side connectors on the edges (Parameter11),
	/// the first at 30 down (Parameter12) and one every 16 (Parameter13 plus twice Parameter14),
	/// with 20 below the last (Parameter20); its bottom connectors at 50 down (Parameter10); the
	/// flag of an invalid node at the lower right corner (Parameter15 to Parameter18).
	/// </summary>
	public sealed class NodeLayout : ILayoutProvider
	{
		public ParameterBlock ParameterBlock { get; } = new ParameterBlock
		{
			Parameter0 = 180f,
			Parameter1 = 180f,
			Parameter2 = 100f,
			Parameter3 = 20f,
			Parameter4 = 60f,
			Parameter6 = 10f,
			Parameter10 = 100f,
			Parameter11 = 0f,
			Parameter12 = 70f,
			Parameter13 = 26f,
			Parameter14 = 3f,
			Parameter15 = 0.8f,
			Parameter16 = 30f,
			Parameter17 = 0.15f,
			Parameter18 = 0.15f,
			Parameter20 = 30f
		};
	}
}
