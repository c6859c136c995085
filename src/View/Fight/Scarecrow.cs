/*
 * Spawns the scarecrow prefab at pos, lifted to the fight scene's ground height and scaled
 * uniformly from the UnitScale setting.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using UnityEngine;

namespace Lannono.View.Fight
{
    class Scarecrow
    {
        public static Transform Create(Vector3 pos)
        {
            GameObject root_obj = ResourceMgr.CreateObj<GameObject>("Prefabs/Character/scarecrows");

            bool error;
            float height = Singleton<Logic.Fight.Scene>.Instance.Height(pos, out error);
            root_obj.transform.position = new Vector3(pos.x, height, pos.z);

            // The setting is divided by 10000; for example, 15000 gives a scale of 1.5.
            float scale = MiscHash.GetUnit("UnitScale", true).value / 10000.0f;
            root_obj.transform.localScale = Vector3.one * scale;

            return root_obj.transform;
        }
    }
}
