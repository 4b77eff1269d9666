using System.Windows.Forms;

namespace ns1
{
	/// <summary>
	/// The program's message boxes: the WinForms MessageBox.
	/// </summary>
	public sealed class MessageBoxService : IMessageBoxService
	{
		public DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(owner, text, caption, buttons, icon);
		}
	}
}
