/*
 * Dungeon tab for Instance-tagged playings; _playingType is assigned before base.Awake runs, so it
 * is in place during the base setup.
 */
using Lannono.DataMgr;

namespace Lannono.UI.Playing.Instance
{
    public class MultiInstanceWidget : DungeonWidget<MultiInstanceWidget>
    {
        public override void Awake()
        {
            _playingType = PlayingTag.Instance;
            base.Awake();
        }
    }
}
