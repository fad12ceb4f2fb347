using ColorFlowGame.Localization;
using testconsoleflow.FlowColor.Sources.Persistence.CloudSync;
using Zenject;

namespace ColorFlowGame
{
	/// <summary>
	/// The scene's bindings: they fill FlowGameMain's [Inject] members and CloudManager's
	/// CloudWrapperFactory. Each is one instance for the whole scene.
	/// </summary>
	public class GameInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.Bind<LanguageManagerWrapper>().AsSingle();
			Container.BindInstance(new CloudWrapperFactory(Container));
			Container.Bind<CloudManager>().AsSingle();
		}
	}
}
