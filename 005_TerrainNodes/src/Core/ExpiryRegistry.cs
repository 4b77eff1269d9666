using System.Collections.Generic;
using System.Windows.Forms;

namespace Core
{
	public interface IExpiryRegistry
	{
		void Register(IExpiring expiring);

		void Unregister(IExpiring expiring);
	}

	/// <summary>
	/// Polls each registered object on the UI thread's timer and has it do its due work, one
	/// step a tick.
	/// </summary>
	public sealed class ExpiryRegistry : IExpiryRegistry
	{
		private readonly List<IExpiring> registered = new List<IExpiring>();

		private readonly Timer timer = new Timer { Interval = 15 };

		public ExpiryRegistry()
		{
			timer.Tick += (sender, e) => Poll();
		}

		public void Register(IExpiring expiring)
		{
			registered.Add(expiring);
			timer.Start();
		}

		public void Unregister(IExpiring expiring)
		{
			registered.Remove(expiring);
		}

		public void Poll()
		{
			foreach (IExpiring expiring in registered.ToArray())
			{
				if (expiring.HasExpiredEntries())
				{
					expiring.RemoveExpired();
				}
			}
		}
	}
}
