namespace ns1
{
	/// <summary>
	/// The editor's own clipboard: what was copied, waiting to be pasted.
	/// </summary>
	public interface IEditorContext
	{
		ISelection Selection { get; set; }
	}
}
