/*
 * Stand-in for the Prime31 REST kit: StaticManager names its namespace and uses nothing from it.
 */
namespace P31RestKit
{
}
