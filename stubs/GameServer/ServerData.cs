// Stand-in for the game server: the rows of the client's data tables that the server reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;

namespace GameServer
{
    /// <summary>
    /// The tables read from the output folder's Resources/Data (one JSON array of rows per table, as the
    /// client reads them).
    /// </summary>
    internal class ServerData
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        public int Port;
        public List<SceneData> Scenes;
        public List<LayoutData> Layouts;
        public List<PortalData> Portals;
        public Dictionary<int, ClassesData> Classes = new Dictionary<int, ClassesData>();
        public Dictionary<int, SkillData> Skills = new Dictionary<int, SkillData>();
        public Dictionary<int, SkillComboData> Combos = new Dictionary<int, SkillComboData>();
        public Dictionary<int, QuestData> Quests = new Dictionary<int, QuestData>();

        public static ServerData Load()
        {
            ServerData data = new ServerData();
            // The server row of the Dir table is the one at 127.0.0.1.
            foreach (DirData dir in Read<DirData>("DirHash"))
            {
                if (dir.gated_host == "127.0.0.1")
                {
                    data.Port = dir.gated_port;
                    break;
                }
            }
            data.Scenes = Read<SceneData>("SceneHash");
            data.Layouts = Read<LayoutData>("LayoutHash");
            data.Portals = Read<PortalData>("Portals");
            foreach (ClassesData row in Read<ClassesData>("Career"))
            {
                data.Classes[row.id] = row;
            }
            foreach (SkillData row in Read<SkillData>("SkillHash"))
            {
                data.Skills[row.id] = row;
            }
            foreach (SkillComboData row in Read<SkillComboData>("SkillComboHash"))
            {
                data.Combos[row.id] = row;
            }
            foreach (QuestData row in Read<QuestData>("QuestHash"))
            {
                data.Quests[row.id] = row;
            }
            return data;
        }

        internal static List<T> Read<T>(string table)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", "Data", table + ".json");
            return JsonSerializer.Deserialize<List<T>>(File.ReadAllText(file), _options);
        }

        /// <summary>
        /// Where a new role starts: the first scene, at the first map point of its layout (the scene's
        /// origin when the layout has none).
        /// </summary>
        public void BirthPlace(out int sceneId, out Vec3 pos)
        {
            SceneData scene = Scenes[0];
            sceneId = scene.id;
            pos = new Vec3 { x = scene.origin_x, y = 0, z = scene.origin_z };
            foreach (LayoutData row in Layouts)
            {
                if (row.id == scene.layout_id && row.entity_type == (int)SpaceEntityType.SpaceEntityType_Map_Point)
                {
                    pos = new Vec3 { x = row.x, y = row.y, z = row.z };
                    break;
                }
            }
        }
    }
}
