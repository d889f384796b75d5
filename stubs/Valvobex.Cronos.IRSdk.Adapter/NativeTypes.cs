// Stands in for the native imaging engine's IImage and IObjectParameter objects: opaque types that
// ExternalSensorList and ObjectBase only hold pointers to.
public struct NativeImage
{
}

public struct ParameterHandle
{
}
