/*
 * Plays scripted stories when game events match their first pre-condition. StoryHash builds one
 * Story per story table row at construction and registers one handler per distinct trigger event
 * type. On each event it looks for a story whose type, param and val all equal the event's.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using UnityEngine;
using Wrapper = Lannono.DataMgr.Wrapper;
namespace Lannono.Logic.Story
{
    public class Story {
        public StoryData CurStory { get; set; }
        
        private List<StoryPiecesData> _pieces = new List<StoryPiecesData>();
        
        public void Init(StoryData story)
        {
            this.CurStory = story;
            _pieces.AddRange(Wrapper.StoryPiecesHash.GetUnit(CurStory.id));
        }

        public List<StoryPiecesData> GetValues()
        {
            return _pieces;
        }
    }

    public class StoryHash : IObjHash<int, Story>
    {
        private List<EvtType> _registedEvent = new List<EvtType>();

        public StoryHash()
        {
            // Every story of the table, heard on the event of its first pre-condition.
            foreach (StoryData data in Wrapper.StoryHash.GetUnits())
            {
                Create(data.id).Init(data);
                RegisterEvent((EvtType)data.pre_conditions[0].type);
            }
        }

        ~StoryHash()
        {
            // Removes exactly the handlers that RegisterEvent added, one per event type.
            foreach (var item in _registedEvent)
            {
                EvtDispatcher.Remove((int)item,StoryEventHandle);
            }
        }

        private void RegisterEvent(EvtType et)
        {
            // Stories sharing a trigger type share one registration, so each event calls the
            // handler once.
            if (!_registedEvent.Contains(et))
            {
                _registedEvent.Add(et);
                EvtDispatcher.Register((int)et,StoryEventHandle);
            }
        }

        /// <summary>
        /// The event argument must be a TypeParamVal; only the first matching story found is
        /// announced through User_Play_Story.
        /// </summary>
        private void StoryEventHandle(object param)
        {
            TypeParamVal tpv = param as TypeParamVal;
            foreach (var item in this.Gets())
            {
                if (tpv.type == item.Value.CurStory.pre_conditions[0].type && tpv.param == item.Value.CurStory.pre_conditions[0].param && tpv.val == item.Value.CurStory.pre_conditions[0].val)
                {
                    EvtDispatcher.Dispatch((int)EvtType.User_Play_Story,item.Value);
                    break;
                }
            }
        }
    }
}
