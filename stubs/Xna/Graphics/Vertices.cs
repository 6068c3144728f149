// Stand-in for XNA 3.1: vertex and index buffers, vertex declarations and the vertex types the game uses.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Buffers and declarations keep only their device, and SetData stores nothing. The vertex
    /// structs list their layouts for use in declarations.
    /// </summary>
    public class VertexBuffer : GraphicsResource
    {
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage) : base(graphicsDevice) { }
        public void SetData<T>(T[] data) where T : struct { }
    }

    public class IndexBuffer : GraphicsResource
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, Type indexType, int elementCount, BufferUsage usage) : base(graphicsDevice) { }
        public void SetData<T>(T[] data) where T : struct { }
    }

    public class VertexDeclaration : GraphicsResource
    {
        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) : base(graphicsDevice) { }
    }

    public struct VertexElement
    {
        /// <summary>
        /// Discards every argument, unlike XNA, where the element keeps its stream, offset, format
        /// and usage.
        /// </summary>
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex) { }
    }

    public struct VertexPositionColor
    {
        public Vector3 Position;
        public Color Color;

        public VertexPositionColor(Vector3 position, Color color) { Position = position; Color = color; }

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };

        public static int SizeInBytes { get { return 16; } }
    }

    public struct VertexPositionTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinate;

        public static readonly VertexElement[] VertexElements =
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
        };
    }
}
