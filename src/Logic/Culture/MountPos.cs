/*
 * An internal subset of UnitMount whose thirteen names carry identical values, so a cast between
 * the two keeps each name.
 */
namespace Lannono.Logic.Culture
{
    internal enum MountPos
    {
        None = 0,
        Head = 10,
        Helmet = 14,
        Hair = 16,
        Chest = 20,
        Back = 21,
        LeftArm = 35,
        RightArm = 36,
        LeftHand = 37,
        RightHand = 38,
        LeftShank = 45,
        RightShank = 46,
        Bottom = 50,
    }
}
