/// <summary>
/// Declares an empty sealed class with no members, fields or behavior.
/// </summary>
sealed class ResourceDummy
{
}
