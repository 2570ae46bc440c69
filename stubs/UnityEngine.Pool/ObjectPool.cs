// Stand-in for UnityEngine.Pool (Unity engine): the game imports the namespace and calls nothing from it. Plain replacement so the game's code runs.
namespace UnityEngine.Pool
{
    public class ObjectPool<T> where T : class
    {
    }
}
