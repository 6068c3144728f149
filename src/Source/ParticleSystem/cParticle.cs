using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ProjectIsagoras.Source.ParticleSystem
{
    /// <summary>
    /// This structure is a copy of the particle definition given in the GPU Gems 3 article
    /// with an additional time field.
    /// </summary>
    struct cParticle //no se peta el byte aligment porque el vector3 Velocity es de 12 bytes
    {
        // Offset   Bytes   Description
        //  0        12	 Position
        // 12		 12	 Velocity
        // 24		 4	 Color
        // 28		 4	 Time
        // 32

        public const int SizeInBytes = 32;

        public Vector3 position;        //offset 0-11  bytes
        public Vector3 velocity;        //offset 12-23 bytes
        public Color color;             //offset 24-27 bytes
        public float time;              //offset 28-31 bytes
        /// <summary>
        /// Each field's offset here must match the struct layout, 32 bytes in total.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[] //forma del vertice
        { //stream, offset bytes, datatype (3 floats, ...), vertex_method(todo es un cuadrado, isometrico, ...), vertex usage y un index->posible que 
            //sea por si más de un elemento en la misma posición
            // Position (12 bytes)
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default,
                              VertexElementUsage.Position, 0),
            // Velocity (12 bytes) + 12
            new VertexElement(0, 12, VertexElementFormat.Vector3, VertexElementMethod.Default,
                              VertexElementUsage.Normal, 0),
            // Color (4 bytes) + 24
            new VertexElement(0, 24, VertexElementFormat.Color, VertexElementMethod.Default,
                              VertexElementUsage.Color, 0),
            // Time (4 bytes) + 28
            new VertexElement(0, 28, VertexElementFormat.Single, VertexElementMethod.Default,
                              VertexElementUsage.TextureCoordinate, 0),
        };

    }
}
