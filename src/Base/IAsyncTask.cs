using System;
using System.Collections;

namespace Lannono.Base
{
    /// <summary>
    /// A piece of work that finishes on a later frame. Start begins it (once) and returns a
    /// coroutine that waits for the end; OnCompleted runs when it ends.
    /// </summary>
    public interface IAsyncTask
    {
        event Action OnCompleted;

        IEnumerator Start();
    }

    public interface IAsyncTask<T> : IAsyncTask
    {
        T Result { get; }
    }
}
