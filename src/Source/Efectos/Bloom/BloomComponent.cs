using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;
using System.IO;

namespace ProjectIsagoras.Source.Efectos.Bloom
{
    /// <summary>
    /// A class for doing cross-platform HDR bloom postprocessing.
    /// </summary>
    public class BloomComponent
    {
        #region Fields
        
        // Custom effects for the bloom process.
        Effect bloomExtractEffect;
        Effect bloomCombineEffect;
        Effect gaussianBlurEffect;


        // Pointer to the current backbuffer texture, which we resolve each frame,
        // plus a second intermediate texture for ping-ponging the image back and forth
        // while iteratively applying multipass blur filters.
        ResolveTexture2D resolveTarget;
        RenderTarget2D renderTarget1;
        RenderTarget2D renderTarget2;


        // Arrays holding the sample weight and texture offset parameters.
        float[] sampleWeightsV;
        float[] sampleWeightsH;
        Vector2[] sampleOffsetsV;
        Vector2[] sampleOffsetsH;

        //Curva para modular la intensidad lumuniscente
        Curve curva_intensidad;
        float currentTime;
        BloomSettings settings;
        public BloomSettings[] PresetSettings;

        // Which intermediate buffer the postprocessing shaders are applied to.
        IntermediateBuffer showBuffer = IntermediateBuffer.FinalResult;
        #endregion
        #region Properties


        /// <summary>
        /// Gets or sets the BloomComponent settings.
        /// </summary>
        public BloomSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }


        /// <summary>
        /// Gets or sets the intermediate rendering buffer.
        /// </summary>
        public IntermediateBuffer ShowBuffer
        {
            get { return showBuffer; }
            set { showBuffer = value; }
        }


        /// <summary>
        /// Stages of the bloom process.
        /// </summary>
        public enum IntermediateBuffer
        {
            /// <summary>
            /// Declaration order matters: DrawFullscreenQuad compares these values with &gt;=.
            /// </summary>
            PreBloom,
            BlurredHorizontally,
            BlurredBothWays,
            FinalResult,
        }


        #endregion


        #region Draw


        /// <summary>
        /// Draws the bloom filter effect.
        /// </summary>
        public void Draw(float elapsed)
        {           
            // Accumulates the time on which curva_intensidad is evaluated; setEfectoFlash resets
            // it to 0 so a flash starts at its first key.
            currentTime += elapsed;
            // Resolve the current backbuffer into a texture.
            cGameParams.graphics.GraphicsDevice.ResolveBackBuffer(resolveTarget);

            // Pass 1: draw the scene into rendertarget 1, using a
            // shader that extracts only the brightest parts of the image.
            bloomExtractEffect.Parameters["BloomThreshold"].SetValue(
                Settings.BloomThreshold);

            DrawFullscreenQuad(resolveTarget, renderTarget1, bloomExtractEffect,
                                IntermediateBuffer.PreBloom);



            // Pass 2: draw from rendertarget 1 into rendertarget 2,
            // using a shader to apply a horizontal gaussian blur filter.
            gaussianBlurEffect.Parameters["SampleWeights"].SetValue(sampleWeightsH);
            gaussianBlurEffect.Parameters["SampleOffsets"].SetValue(sampleOffsetsH);

            DrawFullscreenQuad(renderTarget1.GetTexture(), renderTarget2,
                               gaussianBlurEffect,
                               IntermediateBuffer.BlurredHorizontally);



            // Pass 3: draw from rendertarget 2 back into rendertarget 1,
            // using a shader to apply a vertical gaussian blur filter.
            gaussianBlurEffect.Parameters["SampleWeights"].SetValue(sampleWeightsV);
            gaussianBlurEffect.Parameters["SampleOffsets"].SetValue(sampleOffsetsV);

            DrawFullscreenQuad(renderTarget2.GetTexture(), renderTarget1,
                               gaussianBlurEffect,
                               IntermediateBuffer.BlurredBothWays);


            GraphicsDevice device = cGameParams.graphics.GraphicsDevice;


            device.SetRenderTarget(0, null);


            // Pass 4: draw both rendertarget 1 and the original scene
            // image back into the main backbuffer, using a shader that
            // combines them to produce the final bloomed result.
            EffectParameterCollection parameters = bloomCombineEffect.Parameters;
            // Bloom intensity comes from curva_intensidad, not from Settings.BloomIntensity, so it
            // only changes when setPresetSetting or setEfectoFlash rewrites the curve keys.
            parameters["BloomIntensity"].SetValue(curva_intensidad.Evaluate(currentTime));
            parameters["BaseIntensity"].SetValue(Settings.BaseIntensity);
            parameters["BloomSaturation"].SetValue(Settings.BloomSaturation);
            parameters["BaseSaturation"].SetValue(Settings.BaseSaturation);

            // SpriteBatch binds the blurred bloom to sampler 0, so the combine shader reads the
            // original scene from sampler 1.
            device.Textures[1] = resolveTarget;

            // Read after render target 0 is back on the backbuffer, so this is the full backbuffer
            // size, not the half-size bloom targets.
            Viewport viewport = device.Viewport;

            DrawFullscreenQuad(renderTarget1.GetTexture(),
                               viewport.Width, viewport.Height,
                               bloomCombineEffect,
                               IntermediateBuffer.FinalResult);
        }
        
        /// <summary>
        /// Helper for drawing a texture into a render target, using
        /// a custom shader to apply postprocessing effects.
        /// </summary>
        void DrawFullscreenQuad(Texture2D texture, RenderTarget2D renderTarget,
                                Effect effect, IntermediateBuffer currentBuffer)
        {
            cGameParams.graphics.GraphicsDevice.SetRenderTarget(0, renderTarget);

            DrawFullscreenQuad(texture,
                               renderTarget.Width, renderTarget.Height,
                               effect, currentBuffer);

            cGameParams.graphics.GraphicsDevice.SetRenderTarget(0, null);
        }
        /// <summary>
        /// Helper for drawing a texture into the current rendertarget,
        /// using a custom shader to apply postprocessing effects.
        /// </summary>
        void DrawFullscreenQuad(Texture2D texture, int width, int height,
                                Effect effect, IntermediateBuffer currentBuffer)
        {
            // Blending is off so each quad overwrites its target. In Immediate mode the quad is
            // drawn at once with the batch's states set at Begin, so the effect pass begun after
            // Begin is the shader it is drawn with.
            cGameParams.sb.Begin(SpriteBlendMode.None,
                         SpriteSortMode.Immediate,
                         SaveStateMode.None);
            // Stages later than ShowBuffer are drawn as a plain copy, which relies on the enum's
            // declaration order. For example, with ShowBuffer = PreBloom the blur and combine
            // passes copy the extracted image unchanged to the screen.
            if (showBuffer >= currentBuffer)
            {
                // Begin the custom effect.
                effect.Begin();
                effect.CurrentTechnique.Passes[0].Begin();
            }
            // Draw the quad.
            cGameParams.sb.Draw(texture, new Rectangle(0, 0, width, height), Color.White);
            cGameParams.sb.End();


            // Ended only after sb.End, once the batch has finished drawing with the pass.
            if (showBuffer >= currentBuffer)
            {
                // End the custom effect.
                effect.CurrentTechnique.Passes[0].End();
                effect.End();
            }
        }


        #endregion
        #region User Methods


        /// <summary>
        /// Computes sample weightings and texture coordinate offsets
        /// for one pass of a separable gaussian blur filter.
        /// </summary>
        void SetBlurEffectParameters(float dx, float dy, out float[] sampleWeights, out Vector2[] sampleOffsets)
        {
            // Look up how many samples our gaussian blur effect supports.
            int sampleCount = gaussianBlurEffect.Parameters["SampleWeights"].Elements.Count;


            // Create temporary arrays for computing our filter settings.
            sampleWeights = new float[sampleCount];
            sampleOffsets = new Vector2[sampleCount];


            // The first sample always has a zero offset.
            sampleWeights[0] = ComputeGaussian(0);
            sampleOffsets[0] = new Vector2(0);


            // Maintain a sum of all the weighting values.
            float totalWeights = sampleWeights[0];


            // Add pairs of additional sample taps, positioned
            // along a line in both directions from the center.

            for(int i = 0; i < sampleCount / 2; i++)
            {

                // Store weights for the positive and negative taps.
                float weight = ComputeGaussian(i + 1);

                sampleWeights[i * 2 + 1] = weight;
                sampleWeights[i * 2 + 2] = weight;


                totalWeights += weight * 2;


                // To get the maximum amount of blurring from a limited number of
                // pixel shader samples, we take advantage of the bilinear filtering
                // hardware inside the texture fetch unit. If we position our texture
                // coordinates exactly halfway between two texels, the filtering unit
                // will average them for us, giving two samples for the price of one.
                // This allows us to step in units of two texels per sample, rather
                // than just one at a time. The 1.5 offset kicks things off by
                // positioning us nicely in between two texels.
                float sampleOffset = i * 2 + 1.5f;


                // dx and dy are one texel in texture coordinates; the zero component fixes the
                // blur direction.
                Vector2 delta = new Vector2(dx, dy) * sampleOffset;


                // Store texture coordinate offsets for the positive and negative taps.
                sampleOffsets[i * 2 + 1] = delta;
                sampleOffsets[i * 2 + 2] = -delta;
            }

            // Normalize the list of sample weightings, so they will always sum to one.
            for (int i = 0; i < sampleWeights.Length; i++)
            {
                // Dividing by the total makes the weights sum to one. With 15 samples the total is
                // the centre weight plus twice each of the 7 pair weights.
                sampleWeights[i] /= totalWeights;
            }
        }


        /// <summary>
        /// Evaluates a single point on the gaussian falloff curve.
        /// Used for setting up the blur filter weightings.
        /// </summary>
        float ComputeGaussian(float n)
        {
            // BlurAmount must be positive; at 0 the formula gives infinite or NaN weights. Weights
            // are computed only in LoadContent from the settings current then, so setPresetSetting
            // does not change the blur.
            float theta = Settings.BlurAmount;


            return (float)((1.0 / Math.Sqrt(2 * Math.PI * theta)) *
                           Math.Exp(-(n * n) / (2 * theta * theta)));
        }


        #endregion
        /// <summary>
        /// identifier indexes PresetSettings by the XML id. The curve is replaced by a single
        /// constant key, which cancels any running flash.
        /// </summary>
        public void setPresetSetting(int identifier)
        {
            this.settings = PresetSettings[identifier];
            this.curva_intensidad.Keys.Clear();
            this.curva_intensidad.Keys.Add(new CurveKey(0, settings.BloomIntensity));
        }

        /// <summary>
        /// The flash rises from the preset intensity to 2 at 0.15 and returns at 0.35, in the time
        /// units of the elapsed values passed to Draw.
        /// </summary>
        public void setEfectoFlash()
        {
            currentTime = 0;
            this.curva_intensidad.Keys.Clear();
            this.curva_intensidad.Keys.Add(new CurveKey(0, settings.BloomIntensity));
            this.curva_intensidad.Keys.Add(new CurveKey(0.15f, 2));
            this.curva_intensidad.Keys.Add(new CurveKey(0.35f, settings.BloomIntensity));
        }
        /// <summary>
        /// With time 0.5 and intensidad 3, the peak of 3 is at 0.25 and the preset intensity is
        /// back at 0.5.
        /// </summary>
        public void setEfectoFlash(float time, float intensidad)
        {
            currentTime = 0;
            this.curva_intensidad.Keys.Clear();
            this.curva_intensidad.Keys.Add(new CurveKey(0, settings.BloomIntensity));
            this.curva_intensidad.Keys.Add(new CurveKey(time/2, intensidad));
            this.curva_intensidad.Keys.Add(new CurveKey(time, settings.BloomIntensity));
        }
        #region Load/Unload
        public void LoadContent()
        {   
            Stream xml_stream = File.OpenRead(@"Content/GameElements/bloom.xml");
            XmlDocument xml_doc = new XmlDocument();
            xml_doc.Load(xml_stream);

            // Only the first bloom_settings element is read. The array is sized by the count of
            // bloom elements, so ids must be exactly 0..Count-1: a larger id throws, and a
            // duplicate overwrites one slot and leaves another null.
            XmlNodeList lista_nodos = xml_doc.GetElementsByTagName("bloom_settings");
            XmlNodeList lista_luces = ((XmlElement)lista_nodos[0]).GetElementsByTagName("bloom");
            this.PresetSettings = new BloomSettings[lista_luces.Count];

            foreach (XmlElement iterator in lista_luces)
            {
                // Values are parsed with the shared format provider rather than the current
                // culture.
                PresetSettings[Int32.Parse(iterator.GetAttribute("id"))] = new BloomSettings(
                    iterator.GetAttribute("name"),
                    Single.Parse(iterator.GetAttribute("Thresh"), cGameParams.floatParser),
                    Single.Parse(iterator.GetAttribute("Blur"), cGameParams.floatParser),
                    Single.Parse(iterator.GetAttribute("Bloom"), cGameParams.floatParser),
                    Single.Parse(iterator.GetAttribute("Base"), cGameParams.floatParser),
                    Single.Parse(iterator.GetAttribute("BloomSat"), cGameParams.floatParser),
                    Single.Parse(iterator.GetAttribute("BaseSat"), cGameParams.floatParser));
            }
            // Preset 0 must exist and is set here, before SetBlurEffectParameters reads
            // Settings.BlurAmount.
            this.settings = this.PresetSettings[0];
            
            bloomExtractEffect = cGameParams.content.Load<Effect>(@"Content/Shaders/BloomExtract");
            bloomCombineEffect = cGameParams.content.Load<Effect>(@"Content/Shaders/BloomCombine");
            gaussianBlurEffect = cGameParams.content.Load<Effect>(@"Content/Shaders/GaussianBlur");

            // Look up the resolution and format of our main backbuffer.
            PresentationParameters pp = cGameParams.graphics.GraphicsDevice.PresentationParameters;

            int width = pp.BackBufferWidth;
            int height = pp.BackBufferHeight;

            SurfaceFormat format = pp.BackBufferFormat;

            // Matches the backbuffer size and format because ResolveBackBuffer copies the whole
            // backbuffer into it.
            resolveTarget = new ResolveTexture2D(cGameParams.graphics.GraphicsDevice, width, height, 1, format);


            // For example, 1280x720 gives 640x360 bloom targets.
            width = width / 2;
            height = height / 2;


            // Create two rendertargets for the bloom processing. These are half the
            // size of the backbuffer, in order to minimize fillrate costs. Reducing
            // the resolution in this way doesn't hurt quality, because we are going
            // to be blurring the bloom images in any case.
            renderTarget1 = new RenderTarget2D(cGameParams.graphics.GraphicsDevice, width, height, 1, format);
            renderTarget2 = new RenderTarget2D(cGameParams.graphics.GraphicsDevice, width, height, 1, format);

            // Set up the horizontal blur filter.
            SetBlurEffectParameters(1.0f / (float)renderTarget1.Width, 0,out sampleWeightsH, out sampleOffsetsH);

            // Set up the vertical blur filter.
            SetBlurEffectParameters(0, 1.0f / (float)renderTarget1.Height, out sampleWeightsV, out sampleOffsetsV);
            

            // Starts with no keys; setPresetSetting or setEfectoFlash adds them.
            this.curva_intensidad = new Curve();
            xml_stream.Close();
            xml_stream.Dispose();
        }

        /// <summary>
        /// Unloads graphics resources.
        /// </summary>
        public void UnloadContent()
        {
            resolveTarget.Dispose();
            renderTarget1.Dispose();
            renderTarget2.Dispose();
        }


        #endregion
    }
}
