/*
 * A normal-skill cell that reports its clicks through OnClickEvent, when one is set, instead of
 * toggling the focus frame.
 */
using Lannono.UI.Base;
using System;

namespace Lannono.UI.Culture.Skill
{
    public class NormalSkillGridWidget : BaseSkillGridWidget<NormalSkillGridWidget> {
        public Action<NormalSkillGridWidget> OnClickEvent
        {
            get; set;
        }
        protected override void OnClick()
        {
            OnClickEvent?.Invoke(this);
        }
    }
}
