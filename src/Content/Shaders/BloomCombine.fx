float BloomIntensity;
float BaseIntensity;
float BloomSaturation;
float BaseSaturation;

technique BloomCombine
{
    pass Pass1
    {
    }
}
