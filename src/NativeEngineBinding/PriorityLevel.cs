/// <summary>
/// The priority level passed to the native engine on each scan, as its <c>log_level</c> variable.
/// </summary>
internal enum PriorityLevel
{
    Normal = int.MaxValue,
}
