/*
 * Stand-in for the Faith helper library: the Note files open its namespaces (Faith,
 * Faith.GameObjectExtensions) and use nothing from them; the helpers they call are the project's own
 * global GameObjectEx and GetOrAddComponent.
 */
namespace Faith
{
	internal static class FaithNamespace
	{
	}
}

namespace Faith.GameObjectExtensions
{
	internal static class GameObjectExtensionsNamespace
	{
	}
}
