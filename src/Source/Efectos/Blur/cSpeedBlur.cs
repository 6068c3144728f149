using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectIsagoras.Source.Efectos.Blur
{
    /// <summary>
    /// Draws a full-screen radial blur centred on where a ray from the camera target leaves the
    /// scene margins; the shader receives that point in normalised screen coordinates.
    /// </summary>
    class cSpeedBlur
    {
        private Effect blur;
        private ResolveTexture2D resolveTarget;

        public void loadContent()
        {
            blur = ProjectIsagoras.cGameParams.content.Load<Effect>("Content/Shaders/speedBlur");
            // The resolve target matches the configured game width and height and the back buffer
            // format, so ResolveBackBuffer can copy the whole frame into it.
            resolveTarget = new ResolveTexture2D(ProjectIsagoras.cGameParams.graphics.GraphicsDevice, ProjectIsagoras.cGameParams.width, ProjectIsagoras.cGameParams.height, 1,
                        ProjectIsagoras.cGameParams.graphics.GraphicsDevice.PresentationParameters.BackBufferFormat);
        }


        //Obtener punto de interseccion entre dos rectas
        private Vector2 obtain_point_intersection(ref Vector2 a1, ref Vector2 a2, ref Vector2 b1, ref Vector2 b2)
        {
            // Zero when the two lines are parallel, in which case r becomes infinite or NaN.
            float denominator = ((a1.X * (b2.Y - b1.Y)) + (a2.X * (b1.Y - b2.Y)) + (b2.X * (a2.Y - a1.Y)) + (b1.X * (a1.Y - a2.Y)));

            float numerator = ((a1.X * (b2.Y - b1.Y)) + (b1.X * (a1.Y - b2.Y)) + (b2.X * (b1.Y - a1.Y)));

            float r = numerator / denominator;

            // r is the parameter along a1 to a2: r = 0 gives a1 and r = 1 gives a2, e.g. a1 (0,0),
            // a2 (2,0), r 0.5 gives (1,0).
            return new Vector2(a1.X + (r * (a2.X - a1.X)), a1.Y + (r * (a2.Y - a1.Y)));
        }

        /// <summary>
        /// Kept as a field so the last computed focus survives between frames.
        /// </summary>
        Vector3 nuevoPunto = Vector3.Up;

        //Buscar punto de interseccion con margenes escena
        private Vector3 point_border(ref Ray ray)
        {
            // Every margin plane is tried and the nearest hit wins, since that is where the ray
            // leaves the scene.
            Vector3 point = new Vector3();
            ProjectIsagoras.cCamera.MargenesEscena m = ProjectIsagoras.cGameParams.camera.margenes_escena;
            float? interseccion = null;
            foreach (Plane plano in new Plane[] { m.TOP, m.RIGHT, m.BOTTOM, m.LEFT, m.UP, m.DOWN })
            {
                Plane a = plano;
                float? distancia;
                ray.Intersects(ref a, out distancia);
                if (distancia != null && (interseccion == null || distancia < interseccion))
                    interseccion = distancia;
            }
            // If none of the six planes is hit, interseccion is still null and .Value throws.
            point = ray.Position + ray.Direction * interseccion.Value;
            return point;
        }

        //rear los margenes de la escena e interpolar
        public void render(Vector3 direction, float speed)
        {
            Ray ray = new Ray(ProjectIsagoras.cGameParams.camera.target, direction);
            Vector3 punto = point_border(ref ray);

            //Obtener posicion de las coordenadas del viewporbit a 3D
            Viewport viewport = ProjectIsagoras.cGameParams.graphics.GraphicsDevice.Viewport;
            // Identity world matrix because the point is already in world space.
            nuevoPunto = viewport.Project(punto, ProjectIsagoras.cGameParams.projection, ProjectIsagoras.cGameParams.view, Matrix.Identity);

            // Divides pixel coordinates by the viewport size to get 0..1 texture coordinates, e.g.
            // X 640 on a 1280 wide viewport gives 0.5.
            nuevoPunto.X = nuevoPunto.X / (float)ProjectIsagoras.cGameParams.graphics.GraphicsDevice.Viewport.Width;
            nuevoPunto.Y = nuevoPunto.Y / (float)ProjectIsagoras.cGameParams.graphics.GraphicsDevice.Viewport.Height;

            DepthStencilBuffer old_stencil = ProjectIsagoras.cGameParams.graphics.GraphicsDevice.DepthStencilBuffer;
            // Copies what has been drawn so far this frame; the blur must be the last thing drawn
            // or later draws are not blurred.
            ProjectIsagoras.cGameParams.graphics.GraphicsDevice.ResolveBackBuffer(resolveTarget);

            blur.Parameters["focus"].SetValue(nuevoPunto);
            blur.Parameters["strength"].SetValue(speed);

            DrawQuad(resolveTarget, blur);

            // The stencil buffer and depth test are restored after SpriteBatch drawing, which can
            // turn depth off, so later 3D draws still test depth.
            ProjectIsagoras.cGameParams.graphics.GraphicsDevice.DepthStencilBuffer = old_stencil;
            ProjectIsagoras.cGameParams.graphics.GraphicsDevice.RenderState.DepthBufferEnable = true;
        }

        private void DrawQuad(Texture2D texture, Effect effect)
        {
            effect.Begin();
            // SpriteBlendMode.None overwrites the screen with the blurred copy instead of blending
            // over it; Immediate draws the quad inside the pass, with the blur shader.
            ProjectIsagoras.cGameParams.sb.Begin(SpriteBlendMode.None, SpriteSortMode.Immediate, SaveStateMode.None);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                // The quad covers the texture size, which equals the game width and height, so the
                // whole screen is replaced.
                ProjectIsagoras.cGameParams.sb.Draw(texture, new Rectangle(0, 0, texture.Width, texture.Height), Color.White);
                pass.End();
            }

            ProjectIsagoras.cGameParams.sb.End();
            effect.End();
        }

    }
}
