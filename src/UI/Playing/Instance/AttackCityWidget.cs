/*
 * A dungeon widget that adds nothing to DungeonWidget's behaviour.
 */
namespace Lannono.UI.Playing.Instance
{
    class AttackCityWidget : DungeonWidget<AttackCityWidget>
    {
        
    }
}
