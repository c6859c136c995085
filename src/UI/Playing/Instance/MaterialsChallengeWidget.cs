/*
 * Dungeon tab for materials playings; the tag is assigned before base.Awake runs, so it is in
 * place during the base setup.
 */
using Lannono.DataMgr;

namespace Lannono.UI.Playing.Instance
{
    class MaterialsChallengeWidget : DungeonWidget<MaterialsChallengeWidget>
    {
        public override void Awake()
        {
            _playingType = PlayingTag.Materials;
            base.Awake();
        }
    }
}
