// Stand-in for the weapon-trail plug-in's MeleeWeaponTrail component (third party, not available here).
using UnityEngine;

namespace Lannono.View.WeaponTrail
{
    // Draws a trail behind a weapon between two points; nothing is drawn here, it keeps its settings.
    public class MeleeWeaponTrail : MonoBehaviour
    {
        private Transform _start;
        private Transform _end;
        private float _width;
        private Color[] _colors;

        // Whether the trail is being emitted.
        public bool Emit { get; set; }

        public Material Mat { get; set; }

        public void SetTailColor(Color[] colors)
        {
            _colors = colors;
        }

        public void SetTrail(Transform start, Transform end, float width)
        {
            _start = start;
            _end = end;
            _width = width;
        }
    }
}
