/*
 * Singleton that spawns the sky prefab on its first Start and, each LateUpdate, moves itself to
 * the main role's position so the sky stays centred on that role.
 */
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.View.Base;
using UnityEngine;

namespace Lannono.View
{
    public class SkyBoxController : SingletonBehaviour<SkyBoxController>
    {
        private string _path = "Prefabs/Scene/xs_sky_04";

        private bool _started;
        public override void Start()
        {
            // The flag stops a repeated Start call from spawning the prefab again.
            if(_started) return;
            _started = true;

            GameObject o = ResourceMgr.Instantiate(_path);
            
            transform.SetParent2(o.transform);
        }

        public override void LateUpdate()
        {
            // While there is no main role or transform, the sky keeps its last position.
            if (SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole != null && SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform != null)
            {
                Vector3 pos = SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform.position;
                transform.position = pos;
            }
        }
    }
}
