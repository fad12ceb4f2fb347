// Stand-in for Zenject's [Inject]: marks the constructor to use and the fields and properties the container fills.
using System;

namespace Zenject
{
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter)]
	public class InjectAttribute : Attribute
	{
	}
}
