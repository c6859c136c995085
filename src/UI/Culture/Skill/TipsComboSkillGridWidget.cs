/*
 * A read-only skill cell. It hides the level badge, always loads the full-colour icon whether or
 * not the skill is learned, and does nothing on click.
 */
using Lannono.Base;
using Lannono.UI.Base;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Skill
{
    public class TipsComboSkillGridWidget : BaseSkillGridWidget<TipsComboSkillGridWidget>
    {
        protected override void SetSkillLevel(int nLv)
        {
            _bgLevel.gameObject.SetActive(false);
        }

        protected override void SetSkillIcon(string szPath)
        {
            _icon.sprite = ResourceMgr.LoadSprite(SkillIconPath + szPath);
        }
        protected override void OnClick()
        {

        }
    }
}
