using System.Windows.Forms;

namespace ns1
{
	/// <summary>
	/// Shows a message box owned by a window (004 also calls it IMessageService).
	/// </summary>
	public interface IMessageBoxService
	{
		DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
	}
}
