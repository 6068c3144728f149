// Stand-in for XNA 3.1: the graphics enumerations the game names.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Declares XNA's graphics enumerations, each holding fewer members than XNA defines.
    /// </summary>
    public enum Blend { Zero = 1, One = 2, SourceAlpha = 5, InverseSourceAlpha = 6 }
    public enum BlendFunction { Add = 1 }
    public enum CompareFunction { Greater = 5, Always = 8 }
    public enum PrimitiveType { PointList = 1, LineList, LineStrip, TriangleList, TriangleStrip }
    public enum SurfaceFormat { Color = 1 }
    public enum SpriteBlendMode { None, AlphaBlend }
    public enum SpriteSortMode { Deferred, Immediate, BackToFront = 3, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    public enum SpriteEffects { None = 0 }
    [Flags] public enum BufferUsage { None = 0, WriteOnly = 8 }
    public enum VertexElementFormat { Single, Vector2, Vector3, Color = 4 }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Normal = 3, TextureCoordinate = 5, Color = 10 }
}
