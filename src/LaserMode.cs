public enum LaserMode
{
    HORIZONTAL,
    VERTICAL,
    BOTH
}
