/*
 * Listens for the StoryStart event for the lifetime of the instance. On each event it creates a
 * root GameObject named Story and starts a Story on it with the event's payload.
 */
using Lannono.Base;
using UnityEngine;
using EvtType = Lannono.Logic.EvtType;

namespace Lannono.UI.Story
{
    public class StoryEventHandler
    {
        public StoryEventHandler()
        {
            EvtDispatcher.Register(
                EvtType.StoryStart,
                StoryStart
            );
        }

        /// <summary>
        /// The finalizer removes the registration made in the constructor.
        /// </summary>
        ~StoryEventHandler()
        {
            EvtDispatcher.Remove(
                EvtType.StoryStart,
                StoryStart
            );
        }

        private void StoryStart(object obj)
        {
            Logic.Story.Story story = obj as Logic.Story.Story;
            GameObject storyGameObject = new GameObject("Story");
            storyGameObject.transform.SetParent(null);

            Story storyUI = Story.Creat(storyGameObject);
            storyUI.StoryStart(story);
        }
    }
}
