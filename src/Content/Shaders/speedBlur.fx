float3 focus;
float strength;

technique speedBlur
{
    pass P0
    {
    }
}
