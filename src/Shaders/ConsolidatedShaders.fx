// Blank placeholder: the parameters the boulders set and their technique, with no shader code.
float boulderRichtor;
texture boulderFlameMap;
float boulderWaveRadius;
float4x4 boulderxWorldViewProjection;
float3 boulderPlayerPosition;
float4 boulderLookVector;
bool boulderIsMoving;

technique FireBoulder { pass P0 { } }
