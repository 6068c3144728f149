float2 SampleOffsets[15];
float SampleWeights[15];

technique GaussianBlur
{
    pass Pass1
    {
    }
}
