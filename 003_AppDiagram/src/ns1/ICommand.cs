namespace ns1
{
	/// <summary>
	/// An undoable change of the document, run through the CommandExecutor (005 calls it IAction).
	/// </summary>
	public interface ICommand
	{
		void Execute();

		void Undo();

		void Redo();

		string Description { get; }
	}
}
