/*
 * Snapshot of one move sync, its start and its target, which MainRole uses to decide whether a new
 * move differs enough from the last one sent.
 */
using UnityEngine;

namespace Lannono.Logic.Fight
{
    public class MoveSyncComparator
    {
        public Vector3 CurrentPos { get; private set; }
        public Vector3 TargetPos { get; private set; }

        /// <summary>
        /// Horizontal direction on the x-z plane; height is ignored.
        /// </summary>
        public Vector2 Dir
        {
            get { return new Vector2(TargetPos.x - CurrentPos.x, TargetPos.z - CurrentPos.z); }
        }

        public MoveSyncComparator(Vector3 currentPos, Vector3 targetPos)
        {
            this.CurrentPos = currentPos;
            this.TargetPos = targetPos;
        }

        public float DirDifference(MoveSyncComparator comparator)
        {
            return DirDifference(comparator.Dir);
        }

        /// <summary>
        /// Cosine of the angle between the two directions: 1 for parallel, -1 for opposite. A zero
        /// direction on either side counts as 1, so a still move never forces a sync.
        /// </summary>
        public float DirDifference(Vector2 dir)
        {
            if (dir == Vector2.zero || Dir == Vector2.zero)
            {
                return 1f;
            }

            return Vector2.Dot(dir.normalized, Dir.normalized);
        }

        public float PosDifference(MoveSyncComparator comparator)
        {
            return PosDifference(comparator.CurrentPos);
        }

        /// <summary>
        /// Compares start positions only, not targets.
        /// </summary>
        public float PosDifference(Vector3 currentPos)
        {
            return Vector3.Distance(CurrentPos, currentPos);
        }
    }
}
