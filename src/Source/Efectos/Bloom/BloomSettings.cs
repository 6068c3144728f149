namespace ProjectIsagoras.Source.Efectos.Bloom
{
    /// <summary>
    /// One bloom preset from bloom.xml. BloomComponent keeps them in PresetSettings and switches
    /// between them by id.
    /// </summary>
    public class BloomSettings
    {
        #region Fields

        /// <summary>
        /// Name of the preset, as written in the XML; only for reference.
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// Brightness from which a pixel starts to glow: 0 makes everything glow, 1 only the
        /// brightest pixels.
        /// </summary>
        public readonly float BloomThreshold;

        /// <summary>
        /// Spread of the Gaussian blur applied to the bright parts.
        /// </summary>
        public readonly float BlurAmount;

        /// <summary>
        /// Weight of the blurred glow and of the original scene in the final image.
        /// </summary>
        public readonly float BloomIntensity;
        public readonly float BaseIntensity;

        /// <summary>
        /// Colour saturation of the glow and of the original scene: 0 is grey, 1 unchanged.
        /// </summary>
        public readonly float BloomSaturation;
        public readonly float BaseSaturation;

        #endregion

        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }
    }
}
