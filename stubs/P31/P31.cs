// Stand-in for the Prime31 plugins' P31 namespace, which ColorGraphGenerator imports without using anything
// from it. Reads no environment variable.
namespace P31
{
	/// <summary>Gives the namespace a type so that `using P31;` compiles.</summary>
	public static class P31Namespace
	{
	}
}
