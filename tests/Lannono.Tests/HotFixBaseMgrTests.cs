/*
 * Checks the frames on which HotFixBaseMgr calls a HotFixBase's lifecycle hooks, using a subclass
 * that records each hook's name in call order.
 */
using System.Collections.Generic;
using Lannono.Base;
using UnityEngine;
using Xunit;

namespace Lannono.Tests
{
    public class HotFixBaseMgrTests
    {
        /// <summary>
        /// Each override only appends its hook's name, so the asserts check both the order of the
        /// calls and how many there were.
        /// </summary>
        private class Recorder : HotFixBase
        {
            public readonly List<string> Log = new List<string>();
            public override void Start() { Log.Add("Start"); }
            public override void Update() { Log.Add("Update"); }
            public override void Destroying() { Log.Add("Destroying"); }
            public override void OnDestroy() { Log.Add("OnDestroy"); }
        }

        [Fact]
        public void StartRunsTheFrameAfterRegistrationAndOnDestroyWaitsForFixedUpdate()
        {
            var mgr = new HotFixBaseMgr();
            var go = new GameObject("w");
            var c = new Recorder();
            c.InitGameObject(go);
            mgr.AddGameObject(go, c);
            mgr.AddStart(c);
            mgr.AddToUpdate(c);

            // The first Update after registration runs no hook; Start comes on the second one,
            // just before Update.
            mgr.Update();
            Assert.Empty(c.Log);
            mgr.Update();
            Assert.Equal(new[] { "Start", "Update" }, c.Log);

            // After Destroy, the next Update logs only Destroying. OnDestroy waits for FixedUpdate
            // and runs once, since a second FixedUpdate adds nothing.
            mgr.Destroy(go);
            mgr.Update();
            Assert.Equal("Destroying", c.Log[2]);
            Assert.Equal(3, c.Log.Count);
            mgr.FixedUpdate();
            Assert.Equal("OnDestroy", c.Log[3]);
            mgr.FixedUpdate();
            Assert.Equal(4, c.Log.Count);
        }
    }
}
