// Stand-in for the Miratia namespace that VideoAds names in a using line; nothing in it is called.
namespace Miratia
{
    static class Placeholder
    {
    }
}
