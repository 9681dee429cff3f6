/// <summary>
/// Three font kinds named combo0 to combo2, valued 0 to 2.
/// </summary>
public enum FontType
{
    combo0, combo1, combo2
}
