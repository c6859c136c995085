/*
 * Shows the guild's four buildings with their level, the cost of the next level and an upgrade
 * button, plus the guild money. At most one building is under a timed upgrade, described by
 * MainRole.Guild._buildTv (type is the building index, val the timer's length in seconds) together
 * with the start time _buildDt. UpdateBuild lays out one building and chooses between a normal
 * upgrade and a paid instant finish. Update redraws the running countdown about once a second
 * through UpdateProgress, and OnRefresh rebuilds all four buildings.
 */
using System.Collections.Generic;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using ProtoBuf;
using UnityEngine;
using UnityEngine.UI;
using Logger = Lannono.Base.Logger;

namespace Lannono.UI.Social.Guild
{
    public class GuildBuildWidget : Widget<GuildBuildWidget>
    {
        /// <summary>
        /// Matches the child nodes Building1 to Building4 and the indices 0 to 3 of build_levels,
        /// buildspend and buildtimer.
        /// </summary>
        private const int BuildCount = 4;

        /// <summary>
        /// Seconds gathered across frames for Update; being static it is shared by every instance,
        /// and starting at 1 lets the first Update redraw at once.
        /// </summary>
        static double _dt = 1;

        private readonly Transform[] _builds = new Transform[BuildCount];
        private Text _money;
        /// <summary>
        /// Point cost of finishing the running upgrade now, recomputed on each redraw; OnClickBtn
        /// sends the last value shown.
        /// </summary>
        private int _cost_total_point;

        public override void Awake()
        {
            _money = Utils.FindComponent <Text>(transform, 
                            "Text_cash/Text_value");
            _money.text              = MainRole.Guild.GuildInfo.money.ToString();
            for (var i = 0; i < BuildCount; ++i)
            {
                // Child names are 1-based: i = 0 looks up "Buildings/Building1".
                var name = $"Buildings/Building{i + 1}";
                _builds[i] = Utils.FindComponent<Transform>(transform, name);
            }
            for (var i = 0; i < BuildCount; ++i)
            {
                UpdateBuild(i, MainRole.Guild.GuildInfo.build_levels[i]);
            }
        }

        /// <summary>
        /// Lays out building idx at the given level, hiding the slider first so that only the
        /// building being upgraded shows it.
        /// </summary>
        private void UpdateBuild(int idx, int level)
        {
            var t    = _builds[idx];
            var btn  = Utils.FindComponent<Button>(t,    "btn_levelup");
            var text = Utils.FindComponent<Text>  (t,    "Text_level");
            text.text = level + "级";
            var slider = Utils.FindComponent<Slider>(t, "Slider");
            slider.gameObject.SetActive(false);
            var point     = Utils.FindComponent<Image>(t,  "point");
            var gold      = Utils.FindComponent<Image>(t,  "gold");
            var max_level =
                MiscHash.GetUnit("guild_max_level").value;
            // At or above the configured maximum level the cost icons and the button are all
            // hidden.
            if (level < max_level)
            {
                var money = Utils.FindComponent<Text>(gold.transform, "Text");
                // The cost comes from the next level's row: at level 3, GuildData row 4 supplies
                // buildspend[idx].
                money.text =
                    GuildHash.GetUnit<GuildData>(level + 1).buildspend[idx].ToString();
                btn.gameObject.SetActive(true);
                TypeVal tv = MainRole.Guild._buildTv;
                // 去掉OnClick旧的回调
                btn.onClick.RemoveAllListeners();
                // Only the building whose index matches tv.type while a timer runs (val not zero)
                // gets the instant finish button.
                if (tv.type == idx && tv.val != 0)
                {
                    var tbtn =
                        Utils.FindComponent<Text>(btn.transform, 
                            "Text");
                    tbtn.text = "立即完成";
                    slider.gameObject.SetActive(true);
                    gold.gameObject.SetActive(false);
                    point.gameObject.SetActive(true);
                    var count = GetCountDownTime(idx);
                    var minpoint =
                        MiscHash.GetUnit("guild_imm_uplevel_cost")
                            .value;
                    // The cost is whole started minutes times the per-minute rate: 125 seconds
                    // left gives 125 / 60 = 2.08, ceiling 3, so 3 * minpoint; a timer that has run
                    // out gives zero or less.
                    _cost_total_point =
                        (int) Mathf.Ceil(count / 60.0f) * minpoint;
                    var t2 = Utils.FindComponent<Text>(point.transform, "Text");
                    t2.text = _cost_total_point.ToString();
                    // idx is captured per call, so each button sends the index of its own
                    // building.
                    btn.onClick.AddListener(() => { OnClickBtn(idx, false); });
                }
                else
                {
                    var t2 = Utils.FindComponent<Text>(btn.transform, 
                        "Text");
                    t2.text = "升级";
                    gold.gameObject.SetActive(true);
                    point.gameObject.SetActive(false);
                    btn.onClick.AddListener(() => { OnClickBtn(idx, true); });
                }
            }
            else
            {
                gold.gameObject.SetActive(false);
                btn.gameObject.SetActive(false);
                point.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Sends a normal upgrade request, or an instant one carrying the point cost that was last
        /// computed for display.
        /// </summary>
        private void OnClickBtn(int idx, bool bLevelUp)
        {
            if (bLevelUp)
            {
                var req = new GuildBuildUpLevelReq();
                req.idx = idx;
                Helper.Channel.Send((int) CsCmd.EMSG_CS_GUILD_BUILD_UP_LEVEL_REQ,
                    req);
            }
            else
            {
                var req = new GuildBuildUpLevelImmReq();
                req.idx   = idx;
                req.point = _cost_total_point;
                Helper.Channel.Send(
                    (int) CsCmd.EMSG_CS_GUILD_BUILD_UP_LEVEL_IMM_REQ, req);
            }
        }

        /// <summary>
        /// Adds up frame time and redraws once a second has gathered, subtracting 1 rather than
        /// resetting so the remainder carries: 0.98 + 0.05 leaves 0.03.
        /// </summary>
        public override void Update()
        {
            _dt += Time.deltaTime;

            if (_dt < 1)
                return;

            _dt--;

            UpdateProgress();
        }

        /// <summary>
        /// Returns the seconds still left on building idx's timer, or 0 when no timer runs or a
        /// different building holds it; with val = 300 and 120 seconds elapsed it returns 180, and
        /// it turns negative once the time has passed.
        /// </summary>
        private int GetCountDownTime(int idx)
        {
            TypeVal tv = MainRole.Guild._buildTv;
            if (tv.val == 0)
            {
                return 0;
            }

            if (idx != tv.type)
            {
                return 0;
            }

            var n = (int) (System.DateTime.Now - MainRole.Guild._buildDt).TotalSeconds;
            var l = tv.val - n;
            return l;
        }

        /// <summary>
        /// Refreshes only the building named by tv.type: its slider, the remaining-time text and
        /// the instant-finish cost.
        /// </summary>
        private void UpdateProgress()
        {
            TypeVal tv = MainRole.Guild._buildTv;
            if (tv.val == 0)
            {
                return;
            }

            var idx   = tv.type;
            var level = MainRole.Guild.GuildInfo.build_levels[idx];
            var slider =
                Utils.FindComponent<Slider>(_builds[idx], 
                    "Slider");
            var n = (int) (System.DateTime.Now - MainRole.Guild._buildDt).TotalSeconds;
            var l = tv.val - n;
            // The full duration of the next level's upgrade; the slider shows the fraction left,
            // so 180 left of 600 gives 0.3.
            var max =
                GuildHash.GetUnit<GuildData>(level + 1).buildtimer[idx];
            slider.value = (float) l / (float) max;
            var str = string.Format("剩余时间：{0}秒", l);
            var text =
                Utils.FindComponent<Text>(slider.transform, "Text");
            text.text = str;

            var point =
                Utils.FindComponent<Image>(_builds[idx],"point");
            var minpoint =
                MiscHash.GetUnit("guild_imm_uplevel_cost").value;
            _cost_total_point = (int) Mathf.Ceil(l / 60.0f) * minpoint;
            var tpoint = Utils.FindComponent<Text>(point.transform, "Text");
            tpoint.text = _cost_total_point.ToString();
        }

        /// <summary>
        /// Draws the progress once on start so that a running timer shows before the first tick.
        /// </summary>
        public override void Start()
        {
            base.Start();

            UpdateProgress();
        }

        /// <summary>
        /// Command ids this widget registers for: the build-end notice and the responses to both
        /// kinds of upgrade request.
        /// </summary>
        protected override void GetRegisterMsg(List<int> registerCmds)
        {
            registerCmds.AddRange(new List<int>
            {
                (int) CsCmd.EMSG_CS_GUILD_BUILD_END_INFO_TRAP,
                (int) CsCmd.EMSG_CS_GUILD_BUILD_UP_LEVEL_IMM_RES,
                (int) CsCmd.EMSG_CS_GUILD_BUILD_UP_LEVEL_RES
            });
        }

        /// <summary>
        /// Rebuilds every building first, which hides all sliders, then lets UpdateProgress fill in
        /// the one being upgraded.
        /// </summary>
        protected override void OnRefresh()
        {
            base.OnRefresh();
            for (var i = 0; i < BuildCount; ++i)
            {
                UpdateBuild(i, MainRole.Guild.GuildInfo.build_levels[i]);
            }

            UpdateProgress();
        }
    }
}
