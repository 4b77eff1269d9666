namespace App.Diagram
{
	/// <summary>
	/// Where a connector sits and which way it links: inputs on the left, parameter inputs along
	/// the bottom (Horizontal, ordered by X), outputs on the right. An output may have many links,
	/// an input one. Any and const_2 are the names some callers give the output kind; the canvas
	/// calls an input Left or Standard and a parameter input Compact (drawn smaller).
	/// </summary>
	public enum ElementKind
	{
		Input,
		Horizontal,
		Output,
		const_2 = Output,
		Any = Output,
		Left = Input,
		Standard = Input,
		Compact = Horizontal,
		const_0 = Input,
		const_1 = Horizontal,
		Parameter = Horizontal,
		SocketInputTerrain = Input,
		SocketInputParameter = Horizontal,
		SocketOutputTerrain = Output,
		Both = 3,
		ParameterInput = Horizontal
	}
}
