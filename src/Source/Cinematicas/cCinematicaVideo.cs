using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml;

namespace ProjectIsagoras.Source.Cinematicas
{
    /// <summary>
    /// Animación de vídeo en formato .wmw i los controles de la parte del clásico escenario lateral 2D.
    /// </summary>
    class cCinematicaVideo : cCinematica
    {
        /// <summary>
        /// Plays a full-screen video; it ends when playback stops or, if skippable, when skipped.
        /// </summary>
        Video video; // el nombre del vídeo a reproducir
        VideoPlayer reproductor;

        public override void loadXML(XmlElement nodo)
        {
            loadXmlCinematic(nodo);
            reproductor = new VideoPlayer();
               video = cGameParams.content.Load<Video>("Content/Videos/" + nodo.GetAttribute("video"));
        }
        protected override void initialize()
        {
            reproductor.Play(video);
            initialized = true;

        }


        public override bool update(float elapsed)
        {
            if (!initialized)
            {
                initialize();
            }
            bool end = false;

            if (saltable)
            {
            
                end =  saltado();

            }
            // Checked after the skip so a stopped video always ends the cinematic.
            end = (reproductor.State == MediaState.Stopped) ? true : end;
            // The manager drops an ended cinematic, so its player is released here; that also
            // stops a skipped video.
            if (end)
            {
                reproductor.Dispose();
            }

            return end;
        }
        public override void render(float elapsed)
        {
            SpriteBatch SB = cGameParams.sb;

            // Cleared to black so any area the video does not cover stays black.
            SB.GraphicsDevice.Clear(Color.Black); // para ratios de aspecto menor del video se vera toda la imagen y alrededor en esta franja se verá negro
            SB.Begin();

            if (reproductor.State==MediaState.Playing)
            {
                // Drawn at the video's own size from the corner, not scaled to the screen.
                SB.Draw(reproductor.GetTexture(), new Rectangle(0, 0, video.Width, video.Height), Color.White);
            }

            SB.End();
        }


    }
}
