texture SpriteTexture;
float4x4 WVPMatrix;
float time;

technique PointSpriteRotation
{
    pass P0
    {
    }
}
