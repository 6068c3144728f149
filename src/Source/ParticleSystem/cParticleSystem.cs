using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.ParticleSystem
{
    /// <summary>
    /// Base of every particle configuration. Particles are cParticle point sprites: the CPU only
    /// stores where and when each one was born and frees it once its life is over; the effect
    /// works out its position, size, rotation and colour from its age.
    /// </summary>
    abstract class cParticleSystem
    {
        private cParticleSettings settings = new cParticleSettings();

        /// <summary>
        /// Live particles, oldest first, packed at the front of the array.
        /// </summary>
        private cParticle[] particles;
        private int count;

        /// <summary>
        /// Seconds since the system started; every particle keeps the time it was born.
        /// </summary>
        private float currentTime;

        private Effect particleEffect;
        private Texture2D texture;
        private VertexDeclaration vertexDeclaration;

        /// <summary>
        /// Settings are filled before the store is sized, so MaxParticles is known.
        /// </summary>
        protected cParticleSystem()
        {
            InitializeSettings(settings);
            particles = new cParticle[settings.MaxParticles];
        }

        /// <summary>
        /// Each configuration fills in only what differs from the default settings.
        /// </summary>
        protected abstract void InitializeSettings(cParticleSettings settings);

        /// <summary>
        /// Live particles right now.
        /// </summary>
        public int ParticleCount
        {
            get { return count; }
        }

        public int MaxParticles
        {
            get { return particles.Length; }
        }

        /// <summary>
        /// The effect is shared by every system, so each takes its own copy to hold its own
        /// settings.
        /// </summary>
        public void LoadContent(Effect effect)
        {
            GraphicsDevice device = effect.GraphicsDevice;

            particleEffect = effect.Clone(device);
            particleEffect.CurrentTechnique = particleEffect.Techniques["Particles"];

            texture = cGameParams.content.Load<Texture2D>("Content/textures/" + settings.TextureName);

            EffectParameterCollection parameters = particleEffect.Parameters;
            parameters["Duration"].SetValue((float)settings.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(settings.DurationRandomness);
            parameters["MinColor"].SetValue(settings.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(settings.MaxColor.ToVector4());
            parameters["RotateSpeed"].SetValue(new Vector2(settings.MinRotateSpeed, settings.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(settings.MinStartSize, settings.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(settings.MinEndSize, settings.MaxEndSize));
            parameters["Texture"].SetValue(texture);

            vertexDeclaration = new VertexDeclaration(device, cParticle.VertexElements);
        }

        /// <summary>
        /// A full system drops the particle. The random values in the particle's color pick,
        /// between each setting's min and max, its colour, rotation, sizes and how fast it ages.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (count >= particles.Length)
            {
                return;
            }

            Random random = cGameParams.random;

            velocity *= settings.EmitterVelocitySensitivity;

            // Horizontal speed in a random direction of the XZ plane, vertical speed along Y.
            float horizontalVelocity = MathHelper.Lerp(settings.MinHorizontalVelocity,
                                                       settings.MaxHorizontalVelocity,
                                                       (float)random.NextDouble());
            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);

            velocity.Y += MathHelper.Lerp(settings.MinVerticalVelocity,
                                          settings.MaxVerticalVelocity,
                                          (float)random.NextDouble());

            particles[count].position = position;
            particles[count].velocity = velocity;
            particles[count].color = new Color((byte)random.Next(256), (byte)random.Next(256),
                                               (byte)random.Next(256), (byte)random.Next(256));
            particles[count].time = currentTime;
            count++;
        }

        /// <summary>
        /// A particle ages (1 + R * DurationRandomness) times faster than the clock, R being the
        /// red byte of its random color over 255, and is freed once that age reaches Duration.
        /// </summary>
        public void update(float elapsed)
        {
            currentTime += elapsed;

            float duration = (float)settings.Duration.TotalSeconds;
            int vivas = 0;
            for (int i = 0; i < count; i++)
            {
                float age = (currentTime - particles[i].time) *
                            (1 + particles[i].color.R / 255f * settings.DurationRandomness);
                if (age < duration)
                {
                    particles[vivas] = particles[i];
                    vivas++;
                }
            }
            count = vivas;
        }

        public void render()
        {
            if (count == 0 || particleEffect == null)
            {
                return;
            }

            GraphicsDevice device = particleEffect.GraphicsDevice;

            EffectParameterCollection parameters = particleEffect.Parameters;
            parameters["View"].SetValue(cGameParams.view);
            parameters["Projection"].SetValue(cGameParams.projection);
            parameters["ViewportHeight"].SetValue((float)device.Viewport.Height);
            parameters["CurrentTime"].SetValue(currentTime);

            // Point sprites blended as the settings say, depth tested but not written, so
            // particles do not hide each other; fully transparent texels are discarded.
            device.RenderState.PointSpriteEnable = true;
            device.RenderState.AlphaBlendEnable = true;
            device.RenderState.AlphaBlendOperation = BlendFunction.Add;
            device.RenderState.SourceBlend = settings.SourceBlend;
            device.RenderState.DestinationBlend = settings.DestinationBlend;
            device.RenderState.AlphaTestEnable = true;
            device.RenderState.AlphaFunction = CompareFunction.Greater;
            device.RenderState.ReferenceAlpha = 0;
            device.RenderState.DepthBufferEnable = true;
            device.RenderState.DepthBufferWriteEnable = false;

            device.VertexDeclaration = vertexDeclaration;

            particleEffect.Begin();
            foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
            {
                pass.Begin();
                device.DrawUserPrimitives(PrimitiveType.PointList, particles, 0, count);
                pass.End();
            }
            particleEffect.End();

            // Puts back the states later draws expect.
            device.RenderState.PointSpriteEnable = false;
            device.RenderState.DepthBufferWriteEnable = true;
        }

        /// <summary>
        /// Frees every particle at once (level load, start of a cinematic).
        /// </summary>
        public void reset()
        {
            count = 0;
        }
    }
}
