namespace ns1
{
	/// <summary>
	/// The program's clipboard of copied diagram items.
	/// </summary>
	public class EditorContext : IEditorContext
	{
		public ISelection Selection { get; set; }
	}
}
