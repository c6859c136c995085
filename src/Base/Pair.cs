/*
 * Two values of any types, set by the constructor and read-only afterward.
 */
namespace Lannono.Base
{
    public class Pair<T1, T2>
    {
        public Pair(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }

        public T1 First { get; private set; }

        public T2 Second { get; private set; }
    }
}
