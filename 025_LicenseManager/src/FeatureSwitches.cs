/// <summary>
/// Internal class with no members, so it holds no state and no behaviour.
/// </summary>
internal class FeatureSwitches
{
}
