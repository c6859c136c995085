/*
 * A skill cell that hands itself to OnClickEvent, when one is set, instead of toggling the focus
 * frame.
 */
using Lannono.UI.Base;
using System;

namespace Lannono.UI.Culture.Skill
{
    public class ComboSkillGridWidget : BaseSkillGridWidget<ComboSkillGridWidget>
    {
        public Action<ComboSkillGridWidget> OnClickEvent { get; set; }

        protected override void OnClick()
        {
            OnClickEvent?.Invoke(this);
        }
    }
}
