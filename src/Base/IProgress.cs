using System;

namespace Lannono.Base
{
    /// <summary>
    /// Reports progress from 0 to 1 while a task runs.
    /// </summary>
    public interface IProgress
    {
        event Action<float> OnProgress;
    }
}
