// Stand-in for XNA 3.1: GraphicsDevice and its state. Draws nothing; keeps what the code reads back.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Keeps the device state the code sets and reads back: viewport, back buffer size, render
    /// states, bound textures, vertex streams and buffers. Its clear, draw and resolve calls do
    /// nothing, unlike XNA, which renders.
    /// </summary>
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class GraphicsDevice
    {
        internal GraphicsDevice(int width, int height)
        {
            PresentationParameters = new PresentationParameters();
            RenderState = new RenderState();
            Textures = new TextureCollection();
            Vertices = new VertexStreamCollection();
            Reset(width, height);
        }

        internal void Reset(int width, int height)
        {
            PresentationParameters.BackBufferWidth = width;
            PresentationParameters.BackBufferHeight = height;
            Viewport = new Viewport { Width = width, Height = height, MaxDepth = 1f };
            DepthStencilBuffer = new DepthStencilBuffer(this);
        }

        public Viewport Viewport { get; set; }
        public PresentationParameters PresentationParameters { get; private set; }
        public RenderState RenderState { get; private set; }
        public TextureCollection Textures { get; private set; }
        public VertexStreamCollection Vertices { get; private set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public IndexBuffer Indices { get; set; }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }

        /// <summary>
        /// Clears nothing, unlike XNA, which fills the render target with the color.
        /// </summary>
        public void Clear(Color color) { }

        /// <summary>
        /// All four draw calls draw nothing, unlike XNA, which renders the primitives.
        /// </summary>
        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primitiveCount) { }

        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount) where T : struct { }

        public void DrawUserIndexedPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int numVertices, int[] indexData, int indexOffset, int primitiveCount) where T : struct { }

        // As in XNA, setting render target 0 resets the viewport to the target's size (or the back buffer's).
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            if (renderTargetIndex == 0)
            {
                Viewport = renderTarget == null
                    ? new Viewport { Width = PresentationParameters.BackBufferWidth, Height = PresentationParameters.BackBufferHeight, MaxDepth = 1f }
                    : new Viewport { Width = renderTarget.Width, Height = renderTarget.Height, MaxDepth = 1f };
            }
        }

        /// <summary>
        /// Copies nothing into the texture, unlike XNA, which copies the back buffer into it.
        /// </summary>
        public void ResolveBackBuffer(ResolveTexture2D resolveTarget) { }
    }

    public struct Viewport
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float MinDepth { get; set; }
        public float MaxDepth { get; set; }

        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            Vector3 v = Vector3.Transform(source, m);
            float w = source.X * m.M14 + source.Y * m.M24 + source.Z * m.M34 + m.M44;
            if (Math.Abs(w - 1f) > float.Epsilon)
                v = new Vector3(v.X / w, v.Y / w, v.Z / w);
            return new Vector3((v.X + 1f) * 0.5f * Width + X, (-v.Y + 1f) * 0.5f * Height + Y, v.Z * (MaxDepth - MinDepth) + MinDepth);
        }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public SurfaceFormat BackBufferFormat { get; set; } = SurfaceFormat.Color;
    }

    public class RenderState
    {
        internal RenderState() { }
        public bool AlphaBlendEnable { get; set; }
        public BlendFunction AlphaBlendOperation { get; set; } = BlendFunction.Add;
        public CompareFunction AlphaFunction { get; set; } = CompareFunction.Always;
        public bool AlphaTestEnable { get; set; }
        public bool DepthBufferEnable { get; set; } = true;
        public bool DepthBufferWriteEnable { get; set; } = true;
        public Blend SourceBlend { get; set; } = Blend.One;
        public Blend DestinationBlend { get; set; } = Blend.Zero;
        public float PointSize { get; set; } = 1f;
        public bool PointSpriteEnable { get; set; }
        public int ReferenceAlpha { get; set; }
        public bool SeparateAlphaBlendEnabled { get; set; }
    }

    public sealed class TextureCollection
    {
        readonly Texture[] textures = new Texture[16];
        internal TextureCollection() { }
        public Texture this[int index] { get { return textures[index]; } set { textures[index] = value; } }
    }

    public sealed class VertexStream
    {
        internal VertexStream() { }
        public void SetSource(VertexBuffer vb, int offsetInBytes, int vertexStride) { }
    }

    public sealed class VertexStreamCollection
    {
        readonly VertexStream[] streams = { new VertexStream(), new VertexStream(), new VertexStream(), new VertexStream() };
        internal VertexStreamCollection() { }
        public VertexStream this[int index] { get { return streams[index]; } }
    }
}
