/*
 * Declares an empty internal class with no members.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Scene
{
    internal class HeadRawImage
    {
    }
}
