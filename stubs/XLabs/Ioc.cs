// Stand-in for XLabs.IoC (not served by any registry): a small working container and the static
// Resolver that MeldaRa's MainActivity sets up and ModelSettings reads from.
using System;
using System.Collections.Generic;

namespace XLabs.Ioc
{
	public interface IResolver
	{
		T Resolve<T>() where T : class;
	}

	public interface IDependencyContainer
	{
		IDependencyContainer Register<T>(T instance) where T : class;
		IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T;
		IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;
		IResolver GetResolver();
	}

	public class SimpleContainer : IDependencyContainer, IResolver
	{
		private readonly Dictionary<Type, Func<IResolver, object>> _Factories = new Dictionary<Type, Func<IResolver, object>>();

		public IDependencyContainer Register<T>(T instance) where T : class
		{
			_Factories[typeof(T)] = r => instance;
			return this;
		}

		public IDependencyContainer Register<T, TImpl>() where T : class where TImpl : class, T
		{
			_Factories[typeof(T)] = r => Activator.CreateInstance(typeof(TImpl));
			return this;
		}

		public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
		{
			_Factories[typeof(T)] = r => func(r);
			return this;
		}

		public IResolver GetResolver()
		{
			return this;
		}

		public T Resolve<T>() where T : class
		{
			Func<IResolver, object> lFactory;
			return _Factories.TryGetValue(typeof(T), out lFactory) ? (T)lFactory(this) : null;
		}
	}

	public static class Resolver
	{
		private static IResolver _Resolver;

		public static bool IsSet { get { return _Resolver != null; } }

		public static void SetResolver(IResolver resolver)
		{
			_Resolver = resolver;
		}

		public static T Resolve<T>() where T : class
		{
			if (_Resolver == null)
				throw new InvalidOperationException("IResolver not set");
			return _Resolver.Resolve<T>();
		}
	}
}
