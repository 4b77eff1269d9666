using System;

namespace ns1
{
	/// <summary>
	/// The one current selection of the editor; every change raises SelectionChanged(old, new)
	/// (004 calls it ViewportEventSource).
	/// </summary>
	public class SelectionHolder
	{
		private ISelection selection;

		public event Action<ISelection, ISelection> SelectionChanged;

		public ISelection Selection
		{
			get
			{
				return selection;
			}
			set
			{
				ISelection old = selection;
				selection = value;
				if (!Equals(old, value))
				{
					SelectionChanged?.Invoke(old, value);
				}
			}
		}
	}
}
