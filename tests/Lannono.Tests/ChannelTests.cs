/*
 * Tests the game's client `Channel` against a loopback socket, where the test plays the game
 * server. The constructor opens a listener and creates the client, then accepts the connection. It
 * also routes the two wait-widget events into `_waitSignals`. A test sends through `Channel` and
 * reads the frame on the server side with `Frames`, then writes a reply and calls `Pump` to run
 * player-loop frames until a handler has seen it. `Dispose` undoes every registration and resets
 * `PlayerLoop`, because the dispatcher and the loop are static and shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Herm;
using Lannono.Base;
using Lannono.Logic;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;
using Xunit;
using Sockets = System.Net.Sockets;
using TcpClient = Lannono.Net.TcpClient;

namespace Lannono.Tests
{
    // The test plays the game server on a loopback socket; the client is TcpClient/Channel as the game uses them.
    public class ChannelTests : IDisposable
    {
        private readonly Sockets.TcpListener _listener;
        private readonly Sockets.TcpClient _server;
        private readonly Stream _serverStream;
        private readonly TcpClient _client;
        /// <summary>
        /// One entry per event, in the order raised: `true` for `CreateWaitingWidget`, `false` for
        /// `WaitCMDBack`.
        /// </summary>
        private readonly List<bool> _waitSignals = new List<bool>();

        public ChannelTests()
        {
            // Reset here and again in `Dispose`, so each test starts the client on a fresh
            // `PlayerLoop`.
            PlayerLoop.Reset();
            // Port 0 lets the OS pick a free port, which is read back from the bound endpoint.
            _listener = new Sockets.TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            int port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            // Wired as Logic/Login/Login.cs does; PreDispatcher.WaitCMD raises the events WaitWidgetHandle hears.
            EvtDispatcher.Register((int)EvtType.CreateWaitingWidget, OnCreateWaitingWidget);
            EvtDispatcher.Register((int)EvtType.WaitCMDBack, OnWaitCMDBack);
            _client = TcpClient.Create("127.0.0.1", port, CSHotFixMain.Instance.TimerHeap,
                                       UI.PreDispatcher.OnPreDispatch, UI.PreDispatcher.WaitCMD, null);
            // `AcceptTcpClient` blocks until the client's connection arrives, so it has to come
            // after `Create`.
            _server = _listener.AcceptTcpClient();
            // With a 5 second receive timeout, a `ReadFrame` for a frame the client never sent
            // fails instead of hanging the test.
            _server.ReceiveTimeout = 5000;
            _serverStream = _server.GetStream();
        }

        public void Dispose()
        {
            TcpClient.Destroy(_client);
            EvtDispatcher.Remove((int)EvtType.CreateWaitingWidget, OnCreateWaitingWidget);
            EvtDispatcher.Remove((int)EvtType.WaitCMDBack, OnWaitCMDBack);
            _server.Close();
            _listener.Stop();
            PlayerLoop.Reset();
        }

        private void OnCreateWaitingWidget(object obj)
        {
            _waitSignals.Add(true);
        }

        private void OnWaitCMDBack(object obj)
        {
            _waitSignals.Add(false);
        }

        /// <summary>
        /// Stands for one unit's handler; each decoded attack it receives is kept so the test can
        /// count and inspect them.
        /// </summary>
        private class UnitRecorder
        {
            public readonly List<FightAttackRly> Attacks = new List<FightAttackRly>();

            public void OnFightAttackRly(MsgBody mb, int extId)
            {
                // The payload travels as the extension field numbered by the message id, so the id
                // handed to the handler selects it.
                Attacks.Add(mb.GetValue<FightAttackRly>(extId));
            }
        }

        [Fact]
        public void AnAttackSentUnderCsMsgIdReachesOnlyItsUnitsHandlerUnderMsgIdsCsUntilRemoved()
        {
            var unitA = new UnitRecorder();
            var unitB = new UnitRecorder();
            // As Logic/Fight/Unit.cs registers each unit, and MainRole.SendAttackRly sends.
            _client.Channel.Register(101UL, (int)MSG_IDS_CS.FightAttackRly, unitA.OnFightAttackRly);
            _client.Channel.Register(202UL, (int)MSG_IDS_CS.FightAttackRly, unitB.OnFightAttackRly);
            var rly = new FightAttackRly { attacker_id = 101, attack_seq = 7, phase_id = 3001, target_pos = new Vec3 { x = 1.5f, y = 0f, z = -2f } };
            rly.defer_ids.AddRange(new ulong[] { 202, 303 });
            // Sent under the `Cs.CSMsgId` number, but the assert below expects the frame to carry
            // `MsgNo.FightAttackRly`, which checks the mapping between the two id sets.
            _client.Channel.Send((int)Cs.CSMsgId.FIGHT_ATTACK_RLY, rly);

            MsgBody sent = ReadFrame();
            Assert.Equal(MsgNo.FightAttackRly, sent.msg_id);
            // Echoes the decoded payload back with `unit_id` 101, so only the handler registered
            // for unit 101 should get it.
            RelayToUnit(sent.GetValue<FightAttackRly>(sent.msg_id), 101);
            Pump(() => unitA.Attacks.Count > 0);

            FightAttackRly got = Assert.Single(unitA.Attacks);
            Assert.Equal(101UL, got.attacker_id);
            Assert.Equal(7u, got.attack_seq);
            Assert.Equal(3001, got.phase_id);
            Assert.Equal(-2f, got.target_pos.z);
            // The repeated `defer_ids` field must survive the full round trip, client to server
            // and back.
            Assert.Equal(new ulong[] { 202, 303 }, got.defer_ids);
            Assert.Empty(unitB.Attacks);

            // As Unit.DestroySelf removes it: a new delegate of the same method.
            _client.Channel.Remove(101UL, (int)MSG_IDS_CS.FightAttackRly, unitA.OnFightAttackRly);
            RelayToUnit(rly, 101);
            RelayToUnit(rly, 202);
            // Frames are dispatched in order, so once unitB's frame has arrived the one for 101
            // has already been handled; unitA must still hold just one attack.
            Pump(() => unitB.Attacks.Count > 0);
            Assert.Single(unitA.Attacks);
            Assert.Single(unitB.Attacks);
        }

        [Fact]
        public void NeedWaitSendKeepsTheWaitingSignalUpUntilEveryAwaitedAnswerHasArrived()
        {
            var loginRes = new List<LoginRes>();
            int signInAnswers = 0;
            // As UI/Login/Login.cs and Logic/Welfare/Welfare.cs register, and Logic/Login/Login.cs sends.
            _client.Channel.Register((int)MessageID.ID_LoginRes, (mb, id) => loginRes.Add(mb.GetValue<LoginRes>(id)));
            _client.Channel.Register((uint)MessageId.DailyActGetSignInInfoRes, (mb, id) => signInAnswers++);

            // The first awaited send raises the waiting signal once, as the next assert shows.
            _client.Channel.NeedWaitSend((ushort)MSGID.MID_LOGIN_REQ, new LoginReq { account = "acc1", sign = "s" }, (ushort)MSGID.MID_LOGIN_RES);
            Assert.Equal(new[] { true }, _waitSignals);
            // A second awaited request, this time with no body, waiting on its own answer.
            _client.Channel.NeedWaitSend((uint)MessageId.DailyActGetSignInInfoReq, (uint)MessageId.DailyActGetSignInInfoRes);

            MsgBody req = ReadFrame();
            Assert.Equal(MsgNo.LoginReq, req.msg_id);
            Assert.Equal("acc1", req.GetValue<LoginReq>(req.msg_id).account);
            Assert.Equal(MsgNo.DailyActGetSignInInfoReq, ReadFrame().msg_id);

            // The sign-in answer comes first; no `false` may appear, because the login answer is
            // still awaited.
            WriteFrame(new MsgBody { msg_id = MsgNo.DailyActGetSignInInfoRes }, null);
            Pump(() => signInAnswers > 0);
            Assert.DoesNotContain(false, _waitSignals);

            WriteFrame(new MsgBody { msg_id = MsgNo.LoginRes }, new LoginRes { active_role_id = 42 });
            Pump(() => loginRes.Count > 0);
            // The last signal is checked rather than the count, since how many raises happened in
            // between is not fixed by this test.
            Assert.False(_waitSignals[_waitSignals.Count - 1]);
            Assert.Equal(42, loginRes[0].active_role_id);
        }

        // The server hands an attack to the unit it concerns (MsgBody.unit_id).
        private void RelayToUnit(FightAttackRly rly, ulong unitId)
        {
            WriteFrame(new MsgBody { msg_id = MsgNo.FightAttackRly, unit_id = unitId }, rly);
        }

        private MsgBody ReadFrame()
        {
            return Frames.Read(_serverStream);
        }

        private void WriteFrame(MsgBody mb, object msg)
        {
            Frames.Write(_serverStream, mb, msg);
        }

        // Runs frames, as the host does, until the condition holds (received frames are dispatched on the timer tick).
        private static void Pump(Func<bool> done)
        {
            // A 5 second deadline, so a message that never comes ends in the assert below instead
            // of an endless loop.
            DateTime end = DateTime.UtcNow.AddSeconds(5);
            while (!done() && DateTime.UtcNow < end)
            {
                PlayerLoop.RunFrame(null, null, null);
                Thread.Sleep(5);
            }
            // Three more frames run even once the condition holds, so a dispatch that wrongly
            // happens later still shows up in the asserts that follow.
            for (int i = 0; i < 3; i++)
            {
                PlayerLoop.RunFrame(null, null, null);
            }
            Assert.True(done(), "the awaited message was not dispatched");
        }
    }
}
