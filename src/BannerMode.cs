public enum BannerMode
{
    TOP,
    BOTTOM
}
