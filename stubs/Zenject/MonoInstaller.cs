// Stand-in for Zenject's MonoInstaller and SceneContext: installers on the context's GameObject bind, then every live behaviour is injected.
using UnityEngine;

namespace Zenject
{
	/// <summary>A behaviour that adds bindings to the scene's container.</summary>
	public abstract class MonoInstaller : MonoBehaviour
	{
		[Inject]
		protected DiContainer Container;

		public abstract void InstallBindings();
	}

	/// <summary>
	/// On Awake makes the container (bound to itself, so classes can take it), runs InstallBindings of
	/// each MonoInstaller on its own GameObject, then injects every live MonoBehaviour.
	/// </summary>
	public class SceneContext : MonoBehaviour
	{
		public DiContainer Container { get; private set; }

		private void Awake()
		{
			Container = new DiContainer();
			Container.BindInstance(Container);
			var installers = GetComponents<MonoInstaller>();
			foreach (var installer in installers)
			{
				Container.Inject(installer);
				installer.InstallBindings();
			}
			foreach (var behaviour in FindObjectsOfType<MonoBehaviour>())
			{
				if (behaviour != this && !(behaviour is MonoInstaller)) Container.Inject(behaviour);
			}
		}
	}
}
