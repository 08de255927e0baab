// Blank placeholder: the parameters the terrain sets and its techniques, with no shader code.
float4x4 worldViewProj;
float4x4 world;
float4x4 worldInverseTranspose;
float4x4 viewInverse;
float shininess;
texture diffuseTexture;
float4 materialDiffuse;
float4 materialSpecular;
float4 lightDir;
float4 lightColor;
float4 lightColor2;

float4x4 waterxWorldViewProjection;
float waterWaveRadius;
float waterRichtor;
float3 waterPlayerPosition;

float4x4 firexWorldViewProjection;
float fireWaveRadius;
float fireRichtor;
float3 firePlayerPosition;
texture fireFlameMap;

technique Gooch { pass P0 { } }
technique WaterWave { pass P0 { } }
technique FireWave { pass P0 { } }
