// Stand-in for XNA 3.1: the PackedVector namespace (imported by the game, no type of it used).
namespace Microsoft.Xna.Framework.Graphics.PackedVector
{
    internal static class PackedVectorNamespace { }
}
