namespace ns1
{
	/// <summary>
	/// Something that can be selected in the diagram: a shape, a collection of shapes, a slot or a
	/// slot pair (004 calls it IDiagramItem).
	/// </summary>
	public interface ISelection
	{
	}
}
