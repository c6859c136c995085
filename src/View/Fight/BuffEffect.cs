/*
 * Effect subclass whose load hook does nothing with the loaded effect.
 */
using UnityEngine;

namespace Lannono.View.Fight
{
    class BuffEffect : Effect
    {
        protected override void OnLoad(Transform effectTf)
        {
            
        }
    }
}
