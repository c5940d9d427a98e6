// Stand-in for PolyPack (not its maker's code): the namespace only, which the game imports and never uses.
namespace PolyPack
{
    // The namespace needs a type to exist in the compiled library.
    internal static class NamespaceMarker
    {
    }
}
