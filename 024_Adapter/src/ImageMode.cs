/// <summary>
/// Image mode of ImageOptions; no source names its values.
/// </summary>
public enum ImageMode
{
}
