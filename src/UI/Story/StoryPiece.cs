/*
 * Base story piece: SetPiece copies the start and end times from the data record, Update marks the
 * piece over once the timer passes the end time, and GetRAC loads the animator controller named by
 * res_id. Subclasses override Play and OnDestroy.
 */
using Lannono.Base;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.UI.Story
{
    public class StoryPiece
    {
        protected float _endTime;
        protected StoryPiecesData _storyPiece;
        protected const string _path = "Prefabs/Character/Story/";
        public GameObject StoryGameObject { get; set; }

        public float StartTime
        {
            get;
            private set;
        }

        public bool IsOver { get; set; }

        public virtual void Play()
        {

        }

        public virtual void Update(float timer)
        {
            // Strictly greater: with an end_time of 3, a timer of exactly 3 is not over yet.
            if (timer > _endTime)
            {
                IsOver = true;
            }
        }

        public virtual void SetPiece(StoryPiecesData piece)
        {
            _storyPiece = piece;
            StartTime = piece.start_time;
            _endTime = piece.end_time;
            IsOver = false;
        }

        public virtual void OnDestroy()
        {
        }

        protected RuntimeAnimatorController GetRAC()
        {
            return ResourceMgr.Load<RuntimeAnimatorController>(_path + _storyPiece.res_id);
        }
    }
}
