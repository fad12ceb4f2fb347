// Stand-in for Zenject's DiContainer and binders: type bindings resolved through constructors and [Inject] members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
	/// <summary>Thrown when a type cannot be resolved or built.</summary>
	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// Maps contract types to how they are made: a given instance, one shared instance (AsSingle) or a
	/// new one for each request (AsTransient, the default). New objects are built with the [Inject]
	/// constructor (or else the public one with the most parameters), then their [Inject] fields and
	/// properties are filled.
	/// </summary>
	public class DiContainer
	{
		private readonly Dictionary<Type, Binding> mBindings = new Dictionary<Type, Binding>();
		private readonly Dictionary<Type, object> mSingles = new Dictionary<Type, object>();

		private const BindingFlags cMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal class Binding
		{
			public Type Concrete;
			public object Instance;
			public bool HasInstance;
			public bool Single;
		}

		public ConcreteBinderGeneric<TContract> Bind<TContract>()
		{
			var binding = new Binding { Concrete = typeof(TContract) };
			mBindings[typeof(TContract)] = binding;
			return new ConcreteBinderGeneric<TContract>(binding);
		}

		public void BindInstance<TContract>(TContract instance)
		{
			Bind<TContract>().FromInstance(instance);
		}

		public TContract Resolve<TContract>()
		{
			return (TContract)Resolve(typeof(TContract));
		}

		public object Resolve(Type contract)
		{
			Binding binding;
			if (!mBindings.TryGetValue(contract, out binding))
			{
				throw new ZenjectException("Zenject: no binding for " + contract.FullName);
			}
			if (binding.HasInstance) return binding.Instance;
			if (!binding.Single) return instantiate(binding.Concrete, new object[0]);
			object single;
			if (!mSingles.TryGetValue(binding.Concrete, out single))
			{
				single = instantiate(binding.Concrete, new object[0]);
				mSingles[binding.Concrete] = single;
			}
			return single;
		}

		/// <summary>
		/// Builds a T. Each constructor parameter takes the first unused extra argument of a fitting
		/// type, or else is resolved from the bindings.
		/// </summary>
		public T Instantiate<T>(params object[] extraArgs)
		{
			return (T)instantiate(typeof(T), extraArgs ?? new object[0]);
		}

		/// <summary>Fills the [Inject] fields and properties of target, private and inherited ones too.</summary>
		public void Inject(object target)
		{
			for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (var field in t.GetFields(cMembers))
				{
					if (field.IsDefined(typeof(InjectAttribute), false)) field.SetValue(target, Resolve(field.FieldType));
				}
				foreach (var property in t.GetProperties(cMembers))
				{
					if (property.IsDefined(typeof(InjectAttribute), false)) property.SetValue(target, Resolve(property.PropertyType));
				}
			}
		}

		private object instantiate(Type type, object[] extraArgs)
		{
			var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false))
				?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
			if (constructor == null) throw new ZenjectException("Zenject: no constructor to build " + type.FullName);

			var unused = new List<object>(extraArgs);
			var parameters = constructor.GetParameters();
			var args = new object[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				int match = unused.FindIndex(a => a != null && parameters[i].ParameterType.IsInstanceOfType(a));
				if (match >= 0)
				{
					args[i] = unused[match];
					unused.RemoveAt(match);
				}
				else
				{
					args[i] = Resolve(parameters[i].ParameterType);
				}
			}

			var instance = constructor.Invoke(args);
			Inject(instance);
			return instance;
		}
	}

	/// <summary>Says how a bound contract is made; each call returns the binder so calls chain.</summary>
	public class ConcreteBinderGeneric<TContract>
	{
		private readonly DiContainer.Binding mBinding;

		internal ConcreteBinderGeneric(DiContainer.Binding binding)
		{
			mBinding = binding;
		}

		public ConcreteBinderGeneric<TContract> To<TConcrete>() where TConcrete : TContract
		{
			mBinding.Concrete = typeof(TConcrete);
			return this;
		}

		public ConcreteBinderGeneric<TContract> FromInstance(TContract instance)
		{
			mBinding.Instance = instance;
			mBinding.HasInstance = true;
			return this;
		}

		public ConcreteBinderGeneric<TContract> AsSingle()
		{
			mBinding.Single = true;
			return this;
		}

		public ConcreteBinderGeneric<TContract> AsTransient()
		{
			mBinding.Single = false;
			return this;
		}
	}
}
