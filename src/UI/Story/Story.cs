/*
 * Plays a scripted story. StoryStart turns each piece record into a StoryPiece subclass. Update
 * advances a timer, starts each piece once its start time has passed, updates running pieces with
 * the timer, and destroys each piece when it reports IsOver. When no pieces remain, the host
 * GameObject is destroyed. Per-frame calls come from the hot-fix update manager registered in
 * Awake.
 */
using System.Collections.Generic;
using System.Reflection;
using Lannono.Base;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using UnityEngine;

namespace Lannono.UI.Story
{
    class Story : HotFixBase
    {
        Logic.Story.Story _story;
        float _timer;
        List<StoryPiece> _storyPieces = new List<StoryPiece>();
        List<StoryPiece> _piecesPlayList = new List<StoryPiece>();

        public override void Awake()
        {
            Base.WidgetHotFixMgr.Instance.AddToUpdate(this);
        }

        /// <summary>
        /// Values must equal event_type in the piece data, and member names must match classes in
        /// this namespace, because InitPiece creates pieces by name.
        /// </summary>
        enum PieceType //StoryPiecesBySection表中事件对应的类
        {
            StoryCameraPiece = 1,
            StoryRolePiece = 2,
        }

        public static Story Creat(GameObject go)
        {
            var story = new Story();
            story.InitGameObject(go);

            return story;
        }

        public override void Update()
        {
            _timer += Time.deltaTime;
            // i only advances when nothing is removed, since a removal shifts the next piece into
            // slot i.
            for (int i = 0; i < _piecesPlayList.Count;)
            {
                // Example: a piece with StartTime 2 plays on the first frame whose accumulated
                // timer exceeds 2.
                if (_timer > _piecesPlayList[i].StartTime)
                {
                    _piecesPlayList[i].Play();
                    _piecesPlayList.Remove(_piecesPlayList[i]);
                }
                else
                {
                    i++;
                }
            }

            for (int i = 0; i < _storyPieces.Count;)
            {
                if (_storyPieces[i].IsOver)
                {
                    _storyPieces[i].OnDestroy();
                    _storyPieces.Remove(_storyPieces[i]);
                }
                else
                {
                    _storyPieces[i].Update(_timer);
                    i++;
                }
            }

            // If no piece matched, this destroys the story on its first frame.
            if (_storyPieces.Count == 0)
                Destroy(gameObject);
        }

        public void StoryStart(Logic.Story.Story story)
        {
            _story = story;
            _timer = 0;
            _storyPieces.Clear();
            UIRoot.CloseJoystick(false);
            foreach (var item in _story.GetValues())
            {
                InitPiece(item);
            }
        }

        private StoryPiece InitPiece(StoryPiecesData dataPiece)
        {
            string className = "Lannono.UI.Story.";
            FieldInfo[] types = typeof(PieceType).GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (FieldInfo item in types)
            {
                // Example: event_type 2 matches StoryRolePiece and creates
                // Lannono.UI.Story.StoryRolePiece.
                if (dataPiece.event_type == (int)item.GetValue(null))
                {
                    StoryPiece piece = (StoryPiece)Assembly.GetExecutingAssembly().CreateInstance(className + item.Name);
                    piece.SetPiece(dataPiece);
                    piece.StoryGameObject = gameObject;  //挂载的origin
                    _piecesPlayList.Add(piece);
                    _storyPieces.Add(piece);
                    return piece;
                }
            }
            // An unmatched event type returns null and adds nothing to either list.
            return null;
        }

        public override void OnDestroy()
        {
            UIRoot.CloseJoystick(false);
        }
    }
}
