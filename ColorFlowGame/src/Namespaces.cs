// Own namespaces that files import but that hold no type yet; declaring them lets each `using` compile.
namespace ColorFlowGame.Services { }
namespace ColorFlowGame.Utility { }
namespace ColorFlowGame.Utilities { }
namespace ColorFlowGame.SmartDebug { }
namespace ColorFlowGame.ViewModels.Command { }
namespace ColorFlowGame.Views.Achievements { }
namespace Assets.FlowColor.Sources.Social { }
namespace Assets.FlowColor.Sources.Achievements { }
namespace Assets.FlowColor.Sources.Croissant { }
namespace Assets.FlowColor.Sources.Audio { }
namespace Assets.FlowColor.Sources.Addons.Drawing { }
