using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.Terreno
{
    /// <summary>
    /// Sky of a terrain sequence: a cube map (reflected by the water) and a large cube drawn
    /// around the camera. Initialize must run before render.
    /// </summary>
    class cFondo
    {
        /// <summary>
        /// Half the side of the sky cube: its corners stay inside the far plane (1,000,000) and
        /// well behind the terrain.
        /// </summary>
        private const float tamano = 100000f;

        private String textureName;
        private TextureCube texture;

        private GraphicsDevice device;
        private BasicEffect effect;
        private VertexDeclaration vDecl;
        private VertexPositionColor[] vertices;
        private int[] indices;

        /// <summary>
        /// Cube map for the water's reflections.
        /// </summary>
        public TextureCube Texture
        {
            get { return texture; }
        }

        /// <summary>
        /// textureName is the texture attribute of the fondo element, a cube map under
        /// Content/textures.
        /// </summary>
        public cFondo(String textureName)
        {
            this.textureName = textureName;
        }

        /// <summary>
        /// Runs on the level loader's thread.
        /// </summary>
        public void Initialize(GraphicsDevice device)
        {
            this.device = device;
            texture = cGameParams.content.Load<TextureCube>("Content/textures/" + textureName);

            vDecl = new VertexDeclaration(device, VertexPositionColor.VertexElements);

            // BasicEffect cannot sample a cube map, so the cube is coloured per vertex: deeper
            // blue at the top, paler towards the horizon.
            effect = new BasicEffect(device, null);
            effect.LightingEnabled = false;
            effect.VertexColorEnabled = true;

            Color arriba = new Color(70, 130, 200);
            Color abajo = new Color(175, 205, 235);

            // Corner i has X = +1 if bit 0 is set, Y = +1 if bit 1, Z = +1 if bit 2; -1 otherwise.
            vertices = new VertexPositionColor[8];
            for (int i = 0; i < 8; i++)
            {
                vertices[i] = new VertexPositionColor(
                    new Vector3((i & 1) != 0 ? 1 : -1, (i & 2) != 0 ? 1 : -1, (i & 4) != 0 ? 1 : -1),
                    (i & 2) != 0 ? arriba : abajo);
            }

            // Two triangles per face, wound so they are seen from inside the cube (clockwise from
            // the camera, which culling keeps).
            indices = new int[]{ 1, 3, 7,  1, 7, 5,     // +X
                                 0, 6, 2,  0, 4, 6,     // -X
                                 2, 6, 7,  2, 7, 3,     // +Y
                                 0, 1, 5,  0, 5, 4,     // -Y
                                 4, 5, 7,  4, 7, 6,     // +Z
                                 0, 2, 3,  0, 3, 1 };   // -Z
        }

        /// <summary>
        /// Drawn after the terrain: the depth test keeps the terrain in front, and the sky writes
        /// no depth so nothing drawn later is hidden by it.
        /// </summary>
        public void render()
        {
            device.VertexDeclaration = vDecl;
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = false;

            effect.World = Matrix.CreateScale(tamano) * Matrix.CreateTranslation(cGameParams.camera.getPosition());
            effect.View = cGameParams.view;
            effect.Projection = cGameParams.projection;

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserIndexedPrimitives<VertexPositionColor>(PrimitiveType.TriangleList,
                                                                      vertices, 0, 8, indices, 0, 12);
                pass.End();
            }
            effect.End();

            device.RenderState.DepthBufferWriteEnable = true;
        }
    }
}
