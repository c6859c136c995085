using System.Collections.Generic;
using Lannono.Base;
using Lannono.Proto.FM;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// The route map of the auto run of each playing: which scene leads to which.
    /// </summary>
    public static class PlayingMapHash
    {
        private static DataMultiHash<PlayingMapData> _hash = new DataMultiHash<PlayingMapData>("PlayingMapHash");

        internal static void Load()
        {
            _hash = new DataMultiHash<PlayingMapData>("PlayingMapHash");
            foreach (var unit in WrapperMgr.Read<PlayingMapData>("PlayingMapHash"))
            {
                _hash.Add(unit.id, unit);
            }
        }

        /// <summary>
        /// Fills path with the shortest route of the playing from scene from to scene to, pushed
        /// so that Pop gives the first scene to go to and the last Pop gives to (to alone when the
        /// role is already there). The path stays empty when to cannot be reached.
        /// </summary>
        public static void GetMap(int playingId, int from, int to, Stack<int> path)
        {
            var links = _hash.GetUnit(playingId, false);
            var prev = new Dictionary<int, int>();
            var queue = new Queue<int>();
            prev[from] = from;
            queue.Enqueue(from);
            while (queue.Count > 0 && !prev.ContainsKey(to))
            {
                int cur = queue.Dequeue();
                foreach (var link in links)
                {
                    if (link.from_scene == cur && !prev.ContainsKey(link.to_scene))
                    {
                        prev[link.to_scene] = cur;
                        queue.Enqueue(link.to_scene);
                    }
                }
            }
            if (!prev.ContainsKey(to))
            {
                return;
            }
            path.Push(to);
            for (int node = prev[to]; node != from; node = prev[node])
            {
                path.Push(node);
            }
        }
    }
}
