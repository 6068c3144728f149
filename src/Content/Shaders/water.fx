float4x4 xWorld;
float4x4 xView;
float4x4 xProjection;
texture xBumpMap;
textureCUBE xCubeMap;
float xBumpStrength;
float xTexStretch;
float3 xCameraPos;
float xTime;
float4 xWaveSpeeds;
float4 xWaveHeights;
float4 xWaveLengths;
float2 xWaveDir0;
float2 xWaveDir1;
float2 xWaveDir2;
float2 xWaveDir3;
float xWindStrength;
float xWaveHeight;
float xWaveElevacion;
float xWaterDisplSpeed;
float4 xWaterColor;
float xWaterSunlightStrength;
float fScale;

technique water
{
    pass P0
    {
    }
}
