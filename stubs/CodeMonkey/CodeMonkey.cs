// Stand-in for CodeMonkey Utils: the game imports the namespace and calls nothing from it. Plain replacement so the game's code runs.
namespace CodeMonkey.Utils
{
    internal static class UtilsClass
    {
    }
}
