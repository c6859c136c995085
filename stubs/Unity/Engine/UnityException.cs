// Stand-in for UnityEngine's UnityException (Unity engine, not available here).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
    }
}
