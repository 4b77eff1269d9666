namespace App.Diagram
{
	/// <summary>
	/// Where a connector sits and which way it links: inputs on the left, parameter inputs along
	/// the bottom (Horizontal, ordered by X), outputs on the right. An output may have many links,
	/// an input one. Any is the name some callers give the output kind; the canvas
	/// calls an input Left or Standard and a parameter input Compact (drawn smaller).
	/// </summary>
	public enum ElementKind
	{
		Input,
		Horizontal,
		Output,
		Any = Output,
		Left = Input,
		Standard = Input,
		Compact = Horizontal,
		Parameter = Horizontal,
		SocketInputTerrain = Input,
		SocketInputParameter = Horizontal,
		SocketOutputTerrain = Output,
		Both = 3,
		ParameterInput = Horizontal
	}
}
