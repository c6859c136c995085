/*
 * Effect variant for drop items. It mounts on the owner transform itself rather than on a named
 * child, scales uniformly by the table scale, and is placed one unit above the owner.
 */
using Lannono.Logic;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.View.Fight
{
    class DropItemEffect : Effect
    {
        protected override Transform Mount(EffectData dEffect)
        {
            return _owerTf;
        }

        protected override Vector3 GetScale(EffectData dEffect)
        {
            return dEffect.scale * Vector3.one;
        }

        protected override Vector3 GetOffsetPosition()
        {
            return Vector3.up;
        }
    }
}
