using System;
using System.Collections.Generic;
using System.IO;
using Lannono.Base;

using Lannono.Logic;
using Lannono.Logic.Story;
using Lannono.Proto.Com;
using Lannono.UI.Base;
using Lannono.UI.Story;
using UnityEngine;
using Xunit;

namespace Lannono.Tests
{
    // Job J35 of analysis/jobs.md, its story: a quest meeting a story's pre-condition plays the story through the UI's
    // story handler. A story shows in the 3D scene (a camera and a model), not under the UI root that the host's `show`
    // prints, so the test drives the event and the frames itself and looks at the scene.
    public class StoryJobsTests : IDisposable
    {
        private readonly TextWriter _err = Console.Error;
        private readonly StringWriter _log = new StringWriter();

        public StoryJobsTests()
        {
            PlayerLoop.Reset();
            Lannono.DataMgr.Wrapper.WrapperMgr.Load();
            Lannono.UI.UIRoot.Init();
            Console.SetError(_log);
        }

        public void Dispose()
        {
            Console.SetError(_err);
            PlayerLoop.Reset();
        }

        private static void QuestComplete(int questId)
        {
            EvtDispatcher.Dispatch((int)EvtType.QuestComplete, new TypeParamVal { type = (int)EvtType.QuestComplete, val = questId });
        }

        private static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                PlayerLoop.RunFrame(() => WidgetHotFixMgr.Instance.Update(), () => WidgetHotFixMgr.Instance.FixedUpdate(), null);
            }
        }

        [Fact]
        public void J35_CompletingTheQuestOfAStorysPreConditionPlaysItsPiecesUntilTheirEnd()
        {
            var played = new List<Story>();
            EvtDispatcher.Register((int)EvtType.User_Play_Story, story => played.Add((Story)story));
            new StoryEventHandler();
            new StoryHash();

            // StoryHash row 1 starts when quest 100 is complete (its two StoryPiecesHash rows); another quest starts nothing.
            QuestComplete(101);
            Assert.Empty(played);
            QuestComplete(100);
            Assert.Equal(1, Assert.Single(played).CurStory.id);
            Assert.Equal(2, played[0].GetValues().Count);

            // The camera piece plays at once, the role piece (the model at its point) at 0.5 s; both end at 3 s, and the
            // story with them.
            Frames(2);
            GameObject scene = GameObject.Find("Story");
            GameObject camera = GameObject.Find("StoryCamera");
            Assert.True(camera.TryGetComponent(out Camera _));
            Frames(30);
            GameObject role = GameObject.Find("StoryRole");
            Assert.Equal(new Vector3(20, 0, 20), role.transform.position);
            Frames(100);
            Assert.True(scene == null && camera == null && role == null);
            Assert.DoesNotContain("Exception", _log.ToString());
        }
    }
}
