/// <summary>
/// Declares no named values, so the file names none of its values.
/// </summary>
public enum PilotAccType
{
}
