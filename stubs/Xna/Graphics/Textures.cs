// Stand-in for XNA 3.1: graphics resources, textures, render targets and the depth buffer (sizes only).
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Resources keep only their device and, for textures and render targets, their sizes; no pixel
    /// data exists.
    /// </summary>
    public abstract class GraphicsResource : IDisposable
    {
        protected GraphicsResource(GraphicsDevice graphicsDevice) { GraphicsDevice = graphicsDevice; }
        public GraphicsDevice GraphicsDevice { get; private set; }
        /// <summary>
        /// Releases nothing, unlike XNA, which frees the resource.
        /// </summary>
        public void Dispose() { }
    }

    public abstract class Texture : GraphicsResource
    {
        protected Texture(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }
    }

    public class Texture2D : Texture
    {
        internal Texture2D(GraphicsDevice graphicsDevice, int width, int height) : base(graphicsDevice)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class TextureCube : Texture
    {
        internal TextureCube(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }
    }

    public class ResolveTexture2D : Texture2D
    {
        public ResolveTexture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height) { }
    }

    public abstract class RenderTarget : GraphicsResource
    {
        protected RenderTarget(GraphicsDevice graphicsDevice, int width, int height) : base(graphicsDevice)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class RenderTarget2D : RenderTarget
    {
        readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
            : base(graphicsDevice, width, height)
        {
            texture = new Texture2D(graphicsDevice, width, height);
        }

        public Texture2D GetTexture() { return texture; }
    }

    public class DepthStencilBuffer : GraphicsResource
    {
        internal DepthStencilBuffer(GraphicsDevice graphicsDevice) : base(graphicsDevice) { }
    }
}
