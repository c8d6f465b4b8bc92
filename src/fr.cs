/// <summary>
/// An internal class with no fields, methods or constructor of its own.
/// </summary>
internal class fr
{
}
