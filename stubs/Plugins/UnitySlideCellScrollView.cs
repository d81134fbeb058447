// Stand-in for the namespace of an outside scroll-view plugin that Regist/DispScrollControl.cs names
// in a using directive and uses nothing from. A namespace needs one type to exist.
namespace UnitySlideCellScrollView
{
	internal static class StandIn { }
}
