float BloomThreshold;

technique BloomExtract
{
    pass Pass1
    {
    }
}
