using System.Windows.Forms;

namespace ns1
{
	/// <summary>
	/// The program's main window, the owner of the dialogs.
	/// </summary>
	public interface IMainWindow
	{
		Form MainForm { get; }
	}
}
