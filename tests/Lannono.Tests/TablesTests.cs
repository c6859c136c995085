/*
 * Checks the tables as loaded from the shipped data files: lookups by id or key and when a miss is
 * logged, the server list built from the dir rows, and the rows read at start. The constructor
 * loads the tables before pointing Console output and error at one StringWriter, so whatever
 * loading prints stays out of the log the tests inspect. Dispose restores both writers and resets
 * the player loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Login;
using Lannono.Proto.CS;
using UnityEngine;
using Xunit;

namespace Lannono.Tests
{
    // The tables as WrapperMgr.Load() reads them from the shipped data files (Resources/Data in the output folder).
    public class TablesTests : IDisposable
    {
        /// <summary>
        /// The writers in place before the redirect, put back in Dispose.
        /// </summary>
        private readonly TextWriter _out = Console.Out;
        private readonly TextWriter _err = Console.Error;
        /// <summary>
        /// One sink for both standard output and error, so a logged miss shows here whichever
        /// stream it uses.
        /// </summary>
        private readonly StringWriter _log = new StringWriter();

        public TablesTests()
        {
            PlayerLoop.Reset();
            WrapperMgr.Load();
            Console.SetOut(_log);
            Console.SetError(_log);
        }

        public void Dispose()
        {
            Console.SetOut(_out);
            Console.SetError(_err);
            PlayerLoop.Reset();
        }

        // The log flag decides whether a miss is logged; a hit never is.
        [Fact]
        public void LookupsFindPresentKeysAndLogAMissOnlyWithTheLogFlag()
        {
            Assert.Equal(1, ItemHash.GetUnit(1).id);
            Assert.NotNull(MiscHash.GetUnit("PromptBoxMessageNumMax"));
            Assert.Equal("", _log.ToString());

            // With the flag false, a missing key gives null and writes nothing.
            Assert.Null(ItemHash.GetUnit(987654, false));
            Assert.Null(MiscHash.GetUnit("noSuchMiscKey", false));
            Assert.Equal("", _log.ToString());

            // With the default flag, the miss is logged with its key in the message.
            Assert.Null(ItemHash.GetUnit(987654));
            Assert.Contains("987654", _log.ToString());
            Assert.Null(MiscHash.GetUnit("noSuchMiscKey"));
            Assert.Contains("noSuchMiscKey", _log.ToString());

            Assert.Equal("{0}", Language.GetStr("ui_font_color_Blue"));
            // A missing text key comes back as the key itself.
            Assert.Equal("ui_no_such_text", Language.GetStr("ui_no_such_text"));
        }

        // Dir (Logic/Login/Dir.cs) builds the server list from DirHash.GetDirs; Login connects to Dir.Address().
        [Fact]
        public void TheServerListGroupsTheDirRowsByGroupAndGivesTheLoopbackServersAddress()
        {
            // The expected groups come from the same JSON the tables load, so the test follows
            // whatever rows ship.
            var rows = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "DirHash.json")))
                .RootElement.EnumerateArray().ToList();
            var dir = new Dir();

            // GroupBy keeps groups in order of first appearance and rows in file order, so the Dir
            // must list both in that order too.
            var expected = rows.GroupBy(r => r.GetProperty("group").GetString())
                .Select(g => g.Key + ":" + string.Join(",", g.Select(r => r.GetProperty("id").GetInt32())));
            var actual = dir.ServerDataGroups.Select(g => g.group_name + ":" + string.Join(",", g.server_datas.Select(s => s.id)));
            Assert.Equal(expected, actual);

            // First throws if no row has the loopback host.
            JsonElement local = rows.First(r => r.GetProperty("gated_host").GetString() == "127.0.0.1");
            dir.CurServerId = local.GetProperty("id").GetInt32();
            Assert.Equal("127.0.0.1", dir.Address().First);
            Assert.Equal(local.GetProperty("gated_port").GetInt32(), dir.Address().Second);
        }

        // What Main.Awake and the screens up to the main HUD read at start.
        [Fact]
        public void TheStartsTableReadsSucceedOnTheShippedData()
        {
            for (var c = RoleClassesType.RoleClassesBudding; c <= RoleClassesType.RoleClassesMystic; c++)
            {
                foreach (var sex in new[] { RoleSex.RoleSexMale, RoleSex.RoleSexFemale })
                {
                    // The ?. turns a missing row into a failed assertion naming the class and sex,
                    // not an exception.
                    Assert.False(string.IsNullOrEmpty(DistortHash.GetData((int)c, (int)sex)?.clothes_name), c + " " + sex);
                }
            }
            // Main.Awake, Logic/Social/ChatMgr, UI/Social/Chat, UI/Login, View/Fight (Scene, Actor, MainRole), Logic/Fight/MainRole.
            foreach (var key in new[] { "PromptBoxMessageNumMax", "maxChatRecordCount", "worldChatItemID", "chatMaxNumber",
                                        "ShowEquipEffectByRefineLV", "player_view_range", "UnitScale", "MoveSpeed",
                                        "target_select_range", "sync_move_prejudge", "AutoQuestLevel" })
            {
                // The flag is false, so a missing key fails the assertion with its name instead of
                // logging.
                Assert.True(MiscHash.GetUnit(key, false) != null, key);
            }
            Assert.True(MiscHash.GetUnit("PromptBoxMessageNumMax").value > 0);
            Assert.Equal("", _log.ToString());
        }
    }
}
