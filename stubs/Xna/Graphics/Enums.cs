// Stand-in for XNA 3.1: the graphics enumerations the game names.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum Blend { Zero = 1, One, SourceColor, InverseSourceColor, SourceAlpha, InverseSourceAlpha, DestinationAlpha, InverseDestinationAlpha, DestinationColor, InverseDestinationColor }
    public enum BlendFunction { Add = 1, Subtract, ReverseSubtract, Min, Max }
    public enum CompareFunction { Never = 1, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    public enum PrimitiveType { PointList = 1, LineList, LineStrip, TriangleList, TriangleStrip, TriangleFan }
    public enum SurfaceFormat { Unknown = -1, Color = 1, Bgr32, Rgba32, Single, HalfVector4, Vector4 }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    [Flags] public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 256 }
    [Flags] public enum BufferUsage { None = 0, WriteOnly = 8 }
    public enum VertexElementFormat { Single, Vector2, Vector3, Vector4, Color }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, BlendWeight, BlendIndices, Normal, PointSize, TextureCoordinate, Tangent, Binormal, TessellateFactor, Color = 10, Fog, Depth, Sample }
}
