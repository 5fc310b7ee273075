// Stand-in for the MyBox namespace that some files name in a using line; nothing in it is called.
namespace MyBox
{
    static class Placeholder
    {
    }
}
