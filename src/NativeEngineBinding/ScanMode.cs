/// <summary>
/// The engine mode passed to the native engine on initialization.
/// </summary>
internal enum ScanMode
{
    Default = 3,
}
