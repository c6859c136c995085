// Stand-in for UnityEngine's AsyncOperation (Unity engine, not available here).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }
    }
}
