// Stand-in for XNA 3.1: SpriteBatch. Draws nothing; DrawString hands its text to the TextScreen.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Tracks only whether Begin has been called and checks arguments, drawing no sprites;
    /// DrawString hands its text to TextScreen instead of rendering it.
    /// </summary>
    public class SpriteBatch : GraphicsResource
    {
        bool inBeginEnd;

        public SpriteBatch(GraphicsDevice graphicsDevice) : base(graphicsDevice)
        {
            if (graphicsDevice == null)
                throw new ArgumentNullException("graphicsDevice");
        }

        public void Begin() { Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.None); }

        /// <summary>
        /// Ignores the blend, sort and state modes, unlike XNA, which applies them when the sprites
        /// are drawn.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            if (inBeginEnd)
                throw new InvalidOperationException("End must be called before Begin can be called again.");
            inBeginEnd = true;
        }

        public void End()
        {
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called before End can be called.");
            inBeginEnd = false;
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color) { Check(texture); }
        public void Draw(Texture2D texture, Vector2 position, Color color) { Check(texture); }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, SpriteEffects effects, float layerDepth) { Check(texture); }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth) { Check(texture); }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            if (spriteFont == null)
                throw new ArgumentNullException("spriteFont");
            if (text == null)
                throw new ArgumentNullException("text");
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
            spriteFont.CheckCharacters(text);
            TextScreen.Add(text);
        }

        void Check(Texture2D texture)
        {
            if (texture == null)
                throw new ArgumentNullException("texture");
            if (!inBeginEnd)
                throw new InvalidOperationException("Begin must be called successfully before a Draw can be called.");
        }
    }
}
