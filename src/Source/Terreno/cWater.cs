/*
 * Draws a flat grid of water with a custom shader. The constructor stores the grid size, cell size
 * and position. Initialize loads the shader and default parameters, then builds a vertex and index
 * buffer once. Public properties adjust the shader inputs. Each render advances an internal clock,
 * sets fixed wave constants, the camera, sky cube map and surface parameters on the effect, and
 * draws the grid with alpha blending. Initialize must run before render, because the effect and
 * buffers are created there.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.Terreno
{
    class cWater
    {
        public GraphicsDevice device;

        private int WaterSize;

        public Vector3 position;
        private Effect effect;
        /// <summary>
        /// Position-only vertex: three floats, hence 12 bytes. The single element at offset 0 maps
        /// it to the shader's position input.
        /// </summary>
        public struct VertexPosition
        {
            public Vector3 Position;
            public VertexPosition(Vector3 Position)
            {
                this.Position = Position;
            }

            public static readonly int SizeInBytes = 12;
            public static readonly VertexElement[] VertexElements = new VertexElement[]
              {
                  new VertexElement(0,0,VertexElementFormat.Vector3,VertexElementMethod.Default,VertexElementUsage.Position,0)
              };
        }

        Texture2D waterBumpMap;


        //Parámetros

        private float bumpStrength;
        private float waterDesplazamientoSpeed;
        private float textureStrech;
        private Vector4 waterColor;
        // water diffuse color
        private float waterSunLightStrength;
        private float waveHeight;
        private float waveElevacion;
        private float windStrength;
        private float scale; //water modifier (scale in x component)
        private float tileSize;

        private VertexBuffer vBuffer;
        private VertexDeclaration vertexDecl;
        private IndexBuffer iBuffer;

        private int vertexsCount;
        private int indexCount;


        // Shader Parameters

        float time;

        /// <summary>
        /// WaterSize is the number of cells per side and tileSize is each cell's width in world
        /// units.
        /// </summary>
        public cWater(int WaterSize, Vector3 position, float tileSize)
        {
            this.tileSize = tileSize;
            this.WaterSize = WaterSize;
            this.position = position;
            waterColor = new Vector4();
        }

        /// <summary>
        /// defaultParams runs here, so any property set before Initialize is overwritten by the
        /// defaults.
        /// </summary>
        public void Initialize(GraphicsDevice device, ContentManager content)
        {
            //Carga de los datos
            this.device = device;
            effect = content.Load<Effect>("Content/Shaders/water");
            defaultParams();
            generateVertices();

        }


        private void generateVertices()
        {
            // 2·W + W·W + 1 equals (W+1)², one vertex per grid corner; W = 2 gives 9.
            VertexPosition[] vertices = new VertexPosition
              [2 * WaterSize + WaterSize * WaterSize + 1];
            short c = 0;

            float x;
            float z;



            //Modifcación de la generación de los vértices
            // para que trabaje con la nueva técnica
            int index = 0;
            for (c = 0; c <= WaterSize; c++)
            {


                // The grid is centred on the origin at height 1. With W = 2 and tileSize 10, x and
                // z take the values -10, 0 and 10, and position later shifts the whole grid.
                z = c * tileSize;
                for (int r = 0; r <= WaterSize; r++)
                {
                    VertexPosition vp = new VertexPosition();
                    x = r * tileSize;
                    vp.Position = new Vector3(x - WaterSize * tileSize / 2,
                                                1,
                                               z - WaterSize * tileSize / 2
                                              );


                    // Vertices are stored row by row, so corner (col, row) is at index col +
                    // row·(W+1), the formula used for the indices below.
                    vertices[index++] = vp;

                }
            }


            vertexsCount = vertices.Length;

            vBuffer = new VertexBuffer(device, VertexPosition.SizeInBytes *
                                  vertices.Length, BufferUsage.WriteOnly);
            vBuffer.SetData<VertexPosition>(vertices);

            vertexDecl = new VertexDeclaration(device,
                               VertexPosition.VertexElements);



            //Creación de los índices
            short[] indices = new short[WaterSize * WaterSize * 6];

            index = 0;
            // One cell for each of the WaterSize rows and columns of quads; the draw call count in
            // render uses the same WaterSize^2*2 triangles.
            for (int row = 0; row < WaterSize; row++)
            {

                // Indices are stored as short, so the grid stays correct only while (W+1)² - 1 ≤
                // 32767, i.e. WaterSize ≤ 180.
                for (short col = 0; col < WaterSize; col++)
                {
                    // Each cell gives two triangles: top-left, top-right, bottom-left, then
                    // top-right, bottom-right, bottom-left. For W = 2, cell (0,0) gives 0,1,3 and
                    // 1,4,3.
                    indices[index++] = (short)(col + (row) * (WaterSize + 1));
                    indices[index++] = (short)(col + 1 + (row) * (WaterSize + 1));
                    indices[index++] = (short)(col + (row + 1) * (WaterSize + 1));
                    indices[index++] = (short)(col + 1 + (row) * (WaterSize + 1));
                    indices[index++] = (short)(col + (row + 1) * (WaterSize + 1) + 1);
                    indices[index++] = (short)(col + (row + 1) * (WaterSize + 1));
                }
            }

            indexCount = indices.Length - 2;
            iBuffer = new IndexBuffer(device, typeof(short),
                           WaterSize * WaterSize * 6, BufferUsage.WriteOnly);
            iBuffer.SetData(indices);
        }

        #region GETTERS AND SETTERS
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public float BumpStrength
        {
            get { return bumpStrength; }
            set { bumpStrength = value; }
        }

        /// <summary>
        /// Loads through the shared content manager, not the one passed to Initialize; the name is
        /// relative to Content/textures/.
        /// </summary>
        public string WaterTexture
        {
            set { waterBumpMap = cGameParams.content.Load<Texture2D>("Content/textures/" + value); }
        }

        public float WaterDisplacementSpeed
        {
            get { return waterDesplazamientoSpeed; }
            set { waterDesplazamientoSpeed = value; }
        }

        public float TextureStrech
        {
            get { return textureStrech; }
            set { textureStrech = value; }
        }

        public Vector4 WaterColor
        {
            get { return waterColor; }
            set { waterColor = value; }
        }

        public float WaterSunLightStrength
        {
            get { return waterSunLightStrength; }
            set { waterSunLightStrength = value; }
        }

        public float WaveHeight
        {
            get { return waveHeight; }
            set { waveHeight = value; }
        }

        public float WaveElevacion
        {
            get { return waveElevacion; }
            set { waveElevacion = value; }
        }

        public float WindStrength
        {
            get { return windStrength; }
            set { windStrength = value; }
        }
        #endregion



        /// <summary>
        /// time only grows, so the shader's animation phase keeps advancing across frames as long
        /// as render is called.
        /// </summary>
        public void render(float elapsed, TextureCube texCubeSky)
        {
            time += elapsed;



            #region parametros



            //Parámetros

            //water waves parameters
            //length of waves. used to calculate movement
            //speed of wave movement. used to calculate movement
            //strength of wave. used to calculate height
            //height of wave.
            //direction of wave. used to calculate movement
            Vector4 waveLength = new Vector4(1.0f, 2f, 0.5f, 1.5f);
            Vector4 waveStrength = new Vector4(0.3f, 0.4f, 0.2f, 0.3f);
            Vector4 tempLengthSpeed = new Vector4(10, 5, 15, 7);

            float speed = 128;
            // With speed at 128 the factor is 1, so these values reach the shader unchanged.
            tempLengthSpeed *= speed / 128.0f;
            //set up direction
            Vector2[] tempDirection = new Vector2[4];
            tempDirection[0] = new Vector2(-1, 0);
            tempDirection[1] = new Vector2(-1, 0.5f);
            tempDirection[2] = new Vector2(-1, 0.7f);
            tempDirection[3] = new Vector2(-1, -0.5f);

            //normalise the direction
            for (int i = 0; i < 4; i++)
            {
                // Normalising makes only the direction count; (-1, 0.5) becomes about (-0.894,
                // 0.447).
                tempDirection[i].Normalize();


            }
            #endregion





            #region efectos


            effect.CurrentTechnique = effect.Techniques["water"];

            // Standard alpha blending: result = src·srcAlpha + dest·(1 - srcAlpha). So
            // waterColor.W, the default 1, affects how much of the scene shows through.
            effect.GraphicsDevice.RenderState.DepthBufferEnable = true;
            effect.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            effect.GraphicsDevice.RenderState.AlphaTestEnable = true;
           
            effect.GraphicsDevice.RenderState.AlphaBlendOperation = BlendFunction.Add;
            effect.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            effect.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            effect.GraphicsDevice.RenderState.SeparateAlphaBlendEnabled = false;





            //Obtenemos la matriz de traslación
            Matrix M_Model = Matrix.CreateTranslation(position);

            // The grid is built around the origin, so a translation alone places its centre at
            // position.
            effect.Parameters["xWorld"].SetValue(M_Model);
            effect.Parameters["xView"].SetValue(cGameParams.view);
            effect.Parameters["xBumpMap"].SetValue(waterBumpMap);
            effect.Parameters["xProjection"].SetValue(cGameParams.projection);
            effect.Parameters["xBumpStrength"].SetValue(bumpStrength);
            effect.Parameters["xCubeMap"].SetValue(texCubeSky);
            effect.Parameters["xTexStretch"].SetValue(textureStrech);
            effect.Parameters["xCameraPos"].SetValue(cGameParams.camera.getPosition());
            effect.Parameters["xTime"].SetValue(time);
            // These arrays and directions are rebuilt on each call and are not affected by the
            // public properties.
            effect.Parameters["xWaveSpeeds"].SetValue(waveLength);
            effect.Parameters["xWaveHeights"].SetValue(waveStrength);
            effect.Parameters["xWaveLengths"].SetValue(tempLengthSpeed);
            effect.Parameters["xWaveDir0"].SetValue(tempDirection[0]);
            effect.Parameters["xWaveDir1"].SetValue(tempDirection[1]);
            effect.Parameters["xWaveDir2"].SetValue(tempDirection[2]);
            effect.Parameters["xWaveDir3"].SetValue(tempDirection[3]);


            effect.Parameters["xWindStrength"].SetValue(windStrength);
            effect.Parameters["xWaveHeight"].SetValue(waveHeight);
            effect.Parameters["xWaveElevacion"].SetValue(waveElevacion);
            effect.Parameters["xWaterDisplSpeed"].SetValue(waterDesplazamientoSpeed);
            effect.Parameters["xWaterColor"].SetValue(waterColor);
            effect.Parameters["xWaterSunlightStrength"].SetValue(waterSunLightStrength);
            effect.Parameters["fScale"].SetValue(scale);

            #endregion



            #region dibuja

            //This is used to set data to the buffers
            device.Vertices[0].SetSource(vBuffer, 0, VertexPosition.SizeInBytes);
            // Binds the buffers created in generateVertices; the stride must match the 12-byte
            // vertex size.
            device.Indices = iBuffer;
            device.VertexDeclaration = vertexDecl;

            // Apply the technique and render the pass

            effect.Begin();

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // Draws all (W+1)² vertices as W²·2 triangles from the start of the index buffer.
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, vertexsCount,
                                              0, WaterSize * WaterSize * 2);
                pass.End();
            }
            effect.End();
            #endregion
            // Blending and alpha test are switched off again for later draws; depth buffering
            // stays enabled.
            effect.GraphicsDevice.RenderState.AlphaBlendEnable = false;
            effect.GraphicsDevice.RenderState.AlphaTestEnable = false;

        }

        /// <summary>
        /// Asigna los valores a las variables por defecto
        /// </summary>
        public void defaultParams()
        {
            // Loads the bump texture and sets the surface values used until a property changes
            // them; waterColor's components are written one by one because the constructor already
            // created it.
            WaterTexture = "waterbump";
            bumpStrength = 3.0f;
            waterDesplazamientoSpeed = 10;
            textureStrech = 0.6f;
            waterColor.X = 0.1523f;
            waterColor.Y = 0.0039f;
            waterColor.Z = 0.6757f;
            waterColor.W = 1;
            waterSunLightStrength = 2.5f;
            waveElevacion = 2.0f;
            waveHeight = 10.0f;
            windStrength = 0.1f;
            scale = 1.0f;
        }

    }
}
