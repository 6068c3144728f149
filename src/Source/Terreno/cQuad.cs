/*
 * Draws a flat square of one color on the XZ plane, spanning -1 to 1, scaled and placed per call,
 * with a BasicEffect that uses vertex colors. Initialize must run before DrawQuad.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ProjectIsagoras.Source.Terreno
{
    class cQuad
    {
        private VertexDeclaration vDecl;
        private VertexPositionColor[] quadVerts = new VertexPositionColor[4];
        BasicEffect effect;

        GraphicsDevice device;

        public void Initialize(GraphicsDevice device, Color color)
        {

            this.device = device;

            vDecl = new VertexDeclaration(device, VertexPositionColor.VertexElements);

            effect = new BasicEffect(device, null);

            // The vertex order suits a triangle strip: (1,1), (-1,1), (1,-1), (-1,-1) in X,Z give
            // two triangles covering the square.
            quadVerts[0].Position = new Vector3(1, 0, 1);
            quadVerts[0].Color = color;

            quadVerts[1].Position = new Vector3(-1, 0, 1);
            quadVerts[1].Color = color;

            quadVerts[2].Position = new Vector3(1, 0, -1);
            quadVerts[2].Color = color;

            quadVerts[3].Position = new Vector3(-1, 0, -1);
            quadVerts[3].Color = color;

        }

        public void DrawQuad(Single scale, Vector3 position)
        {
            // The vertex declaration is set on each draw because other drawing code may have
            // changed it.
            device.VertexDeclaration = vDecl;

            effect.View = cGameParams.view;
            effect.Projection = cGameParams.projection;

            // Example: scale 10 gives a square 20 units on a side, centered on position.
            effect.World = Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);

            effect.VertexColorEnabled = true;

            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            // A strip of 4 vertices yields 2 triangles.
            device.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, quadVerts, 0, 2);
            effect.CurrentTechnique.Passes[0].End();
            effect.End();
        }
    }
}
