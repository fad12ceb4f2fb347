// Stand-in for the FutileParticle add-on's namespace: the game imports it (AnimatedHint.cs) and uses none of its types.
namespace FutileParticle
{
}
