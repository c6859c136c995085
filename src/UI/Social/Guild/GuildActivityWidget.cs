/*
 * Builds a guild activity list. On Awake it finds the scroll view's content transform and fills it
 * with two reward-item rows. Each row is given a title, a description, a button label, a number
 * and a schedule text, then linked to its own button handler. GuildActivity is an empty widget
 * type.
 */
using Lannono.UI.Base;
using Lannono.View;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Social.Guild {
	public class GuildActivity : Widget<GuildActivity>{
		
	}
	public class GuildActivityWidget :  Widget<GuildActivityWidget>
	{
        private Transform _content;
		public override void Awake(){
            // The content transform must be found before CreateItem runs, because each new row is
            // parented under it.
            _content = Utils.FindComponent<Transform>(transform, "ScrollView/Content");
            CreateItem();
		}
		public override void Start () {
			base.Start ();
		}
		protected override void OnRefresh(){
			base.OnRefresh ();
		}
        public void CreateItem()
        {
            // Rows are added in call order, so the guild battle row comes before the guild quest
            // row.
            GuildRewardItem guild1 = Widget<GuildRewardItem>.Create("");
            guild1.Init("公会战", "在硝烟四起的战场中，为公会的荣耀而战", "查看", 60, "周二、周四、20：00-22：45");
            Utils.SetParent(_content, guild1.transform);
            guild1.SetBtnEvent(OpenGuildBattle);

            GuildRewardItem guild2 = Widget<GuildRewardItem>.Create("");
            guild2.Init("公会任务", "执行任务为公会获取资源，增强公会实力", "前往", 0, "全天");
            Utils.SetParent(_content, guild2.transform);
            guild2.SetBtnEvent(GoGuildQuest);
        }
        private void OpenGuildBattle()
        {
            
        }
        private void GoGuildQuest()
        {
            
        }


		public override void OnDestroy(){
			base.OnDestroy();

		}
	}
}
