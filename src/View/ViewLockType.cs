/*
 * View lock modes from VLT_None = 0 to VLT_2_5D = 3, with VLT_None as the default.
 */
namespace Lannono.View
{
    public enum ViewLockType
    {
        VLT_None = 0,
        VLT_2D = 1,
        VLT_3D = 2,
        VLT_2_5D = 3,
    }
}
