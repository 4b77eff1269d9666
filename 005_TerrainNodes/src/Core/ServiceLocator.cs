using System;
using System.Collections.Generic;

namespace Core
{
	/// <summary>
	/// The program's services by type. The start registers them; every part resolves them here
	/// (004 calls it EventBus).
	/// </summary>
	public static class ServiceLocator
	{
		private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		public static void Register<T>(T service) where T : class
		{
			services[typeof(T)] = service;
		}

		public static T Resolve<T>() where T : class
		{
			if (services.TryGetValue(typeof(T), out object service))
			{
				return (T)service;
			}
			throw new InvalidOperationException("No service registered for " + typeof(T).Name + ".");
		}

		public static T Get<T>() where T : class => Resolve<T>();

	}
}
