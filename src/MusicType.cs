/// <summary>
/// Music tracks that AudioLibrary maps to clips; numbered by declaration order like UISoundType.
/// </summary>
public enum MusicType
{
    Meta,
    Core
}
