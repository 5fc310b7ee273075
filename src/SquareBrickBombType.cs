/// <summary>
/// Saved as int with the rows, so the numbers must not change.
/// </summary>
public enum SquareBrickBombType
{
    NONE = 0,
    HORIZONTAL = 1,
    VERTICAL = 2,
    CROSS = 3,
    AREA = 4
}
