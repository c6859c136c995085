/*
 * Turns gameplay events about the main role into on-screen feedback: prompt boxes for money,
 * experience, items, skills and level-ups, quick-use popups for new items and better equipment, a
 * death panel, a gold-conversion panel and face-to-face trade dialogs. The constructor subscribes
 * each handler to its event type on EvtDispatcher, and the finalizer removes the same handler
 * pairs. Handlers that read their payload cast it to the type their event carries. OnNewPlayer and
 * OnAddExp act through Helper.TimerHeap callbacks, and OnLvUp uses one to remove its effect.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Login;
using Lannono.Net;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Login;
using Lannono.UI.Scene;
using Lannono.UI.Trade;
using Lannono.View.Fight;
using UnityEngine;

namespace Lannono.UI
{
    public class RoleMessage
    {
        /// <summary>
        /// Countdown length handed to MessageBox.OpenWithCountDown for incoming trade requests.
        /// </summary>
        private float _countDown = 30f;
        public RoleMessage()
        {
            EvtDispatcher.Register((int)Logic.EvtType.FirstGuide, OnNewPlayer);
            EvtDispatcher.Register((int)Logic.EvtType.AddMoney, OnAddMoney);
            EvtDispatcher.Register((int)Logic.EvtType.AddExp, OnAddExp);
            EvtDispatcher.Register((int)Logic.EvtType.LvUp, OnLvUp);
            EvtDispatcher.Register((int)Logic.EvtType.AddItem, OnAddItem);
            EvtDispatcher.Register((int)Logic.EvtType.AddEquip, OnAddEquip);
            EvtDispatcher.Register((int)Logic.EvtType.LearnSkill, OnLearnSkill);
            EvtDispatcher.Register((int)Logic.EvtType.UpSkill, OnUpSkill);
            // The death handler is the only one registered with the main role's id as an extra
            // key, and the finalizer removes it with the same id, so Helper.MainRole must already
            // exist when this object is built.
            EvtDispatcher.Register((int)Logic.EvtType.FightDie, OnFightDie, Helper.MainRole.Id);
            EvtDispatcher.Register((int)Logic.EvtType.RoleGoldToBindGold, OnGoldToBindGold);
            EvtDispatcher.Register((int)Logic.EvtType.FTFSwapTrap, OnFTFSwapTrap);
            EvtDispatcher.Register((int)Logic.EvtType.FTFSwapOn, OnFTFSwapOn);
        }

        /// <summary>
        /// Removes exactly the pairs the constructor added; a finalizer runs only when the garbage
        /// collector finalizes the object, not at a defined time, and it reads Helper.MainRole.Id
        /// again to match the death registration.
        /// </summary>
        ~RoleMessage()
        {
            EvtDispatcher.Remove((int)Logic.EvtType.FirstGuide, OnNewPlayer);
            EvtDispatcher.Remove((int)Logic.EvtType.AddMoney, OnAddMoney);
            EvtDispatcher.Remove((int)Logic.EvtType.AddExp, OnAddExp);
            EvtDispatcher.Remove((int)Logic.EvtType.LvUp, OnLvUp);
            EvtDispatcher.Remove((int)Logic.EvtType.AddItem, OnAddItem);
            EvtDispatcher.Remove((int)Logic.EvtType.AddEquip, OnAddEquip);
            EvtDispatcher.Remove((int)Logic.EvtType.LearnSkill, OnLearnSkill);
            EvtDispatcher.Remove((int)Logic.EvtType.UpSkill, OnUpSkill);
            EvtDispatcher.Remove((int)Logic.EvtType.FightDie, OnFightDie, Helper.MainRole.Id);
            EvtDispatcher.Remove((int)Logic.EvtType.RoleGoldToBindGold, OnGoldToBindGold);
            EvtDispatcher.Remove((int)Logic.EvtType.FTFSwapTrap, OnFTFSwapTrap);
            EvtDispatcher.Remove((int)Logic.EvtType.FTFSwapOn, OnFTFSwapOn);
        }

        private void OpenDelayedPromptBox(string msg, float time)
        {
        }

        /// <summary>
        /// For minors, picks one of three login notices by online time, then separately opens the
        /// registration widget for any player not yet registered. The 300-minute test comes before
        /// the 180-minute one so the longer threshold wins: 200 minutes gives the 3-hour text, 320
        /// gives the 5-hour text, 60 keeps the plain login text.
        /// </summary>
        private void InitAntiAddiction()
        {
            if (!Player.Instance.IsAdult)
            {
                string text = Language.GetStr("ui_addiction_minor_login");
                if (Player.Instance.OnlineTime >= System.TimeSpan.FromMinutes(300.0))
                {
                    text = Language.GetStr("ui_addiction_minor_login_5hours");
                }
                else if (Player.Instance.OnlineTime >= System.TimeSpan.FromMinutes(180.0))
                {
                    text = Language.GetStr("ui_addiction_minor_login_3hours");
                }
                MiniTextTipsWidget.Open(text, "提示");
            }
            if (!Player.Instance.IsAntiAddictionRegisterd)
            {
                Widget<PreventAddictionWidget>.Create("").SinkWidget();
            }
        }

        private void OnLearnSkill(object obj)
        {
            TypeVal val = (TypeVal)obj;
            // A missing skill record (null) skips the prompt.
            SkillData unit = DataMgr.Wrapper.SkillHash.GetUnit(val.type, false);
            if (unit != null)
            {
                PromptBoxMgr.Open(string.Format(Language.GetStr("ui_skill_learntips"), Language.GetStr(unit.name)));
            }
        }

        private void OnUpSkill(object obj)
        {
            TypeVal val = (TypeVal)obj;
            SkillData unit = DataMgr.Wrapper.SkillHash.GetUnit(val.type, false);
            // Records with type 1 get no upgrade prompt; val.val is the second format argument
            // after the skill name.
            if (unit != null && unit.type != 1)
            {
                PromptBoxMgr.Open(string.Format(Language.GetStr("ui_skill_uptips"), Language.GetStr(unit.name), val.val));
            }
        }

        private void OnNewPlayer(object ovj)
        {
            // Widget creation is deferred through a 1000 timer delay rather than done inside the
            // event dispatch.
            Helper.TimerHeap.CreateTimer(1000, delegate
            {
                Widget<NewPlayerWidget>.Create("Scene/NewPlayerWidget").SinkWidgetEX();
            });
        }

        private void OnAddMoney(object obj)
        {
            MoneyInfo val = (MoneyInfo)obj;
            // Zero or negative amounts produce no prompt.
            if (val.m_val > 0)
            {
                PromptBoxMgr.Open(string.Format(Language.GetStr("ui_rolemsg_addmoney"), val.m_val, Utils.GetCurrencyName(val.m_type)));
            }
        }

        private void OnAddExp(object obj)
        {
            // The text is formatted now from the long payload and captured, so the prompt shown
            // after the 1000 timer delay carries this event's amount even if more experience
            // arrives meanwhile.
            string tips = string.Format(Language.GetStr("ui_rolemsg_exp"), (long)obj);
            Helper.TimerHeap.CreateTimer(1000, delegate
            {
                PromptBoxMgr.Open(tips);
            });
        }

        private void OnLvUp(object obj)
        {
            // Shows whatever level RoleInfo holds when LvUp is handled.
            PromptBoxMgr.Open(string.Format(Language.GetStr("ui_rolemsg_lvup"), (int)Helper.MainRole.RoleInfo.level));
            // Re-broadcasts the level-up as RoleLevelUp with a TypeParamVal whose val is the
            // current level.
            TypeParamVal val = new TypeParamVal();
            val.type = 10102;
            val.param = 0;
            val.val = (int)Helper.MainRole.RoleInfo.level;
            EvtDispatcher.Dispatch((int)Logic.EvtType.RoleLevelUp, val);
            // The effect record supplies the prefab path under Prefabs/FX and the scale; the
            // instance is attached under the main role's scene view.
            EffectData unit = EffectHash.GetUnit(50110005, true);
            GameObject gameObject = ResourceMgr.Instantiate("Prefabs/FX/" + unit.path);
            Lannono.UI.Base.Utils.SetParent(SingletonBehaviour<Lannono.View.Fight.Scene>.Instance.MainRole.transform, gameObject.transform);
            gameObject.transform.localScale = Vector3.one * unit.scale;
            // DestroyEffect receives the effect GameObject as the timer argument and removes it
            // after a 5000 timer delay.
            Helper.TimerHeap.CreateTimer(5000, DestroyEffect, gameObject);
            CreateTipWidget();
        }

        /// <summary>
        /// Picks the tip for the next level threshold above the role's level and shows it in a
        /// single TipWidget. Nothing happens once the level reaches the last entry's level. The
        /// loop walks backwards, overwriting tipData while entries are above the level and stopping
        /// at the first one at or below it: with tip levels 10, 20, 30 and level 15 it keeps 30,
        /// then 20, stops at 10 and shows the tip for 20. If every entry is above the level, the
        /// first entry is used.
        /// </summary>
        public void CreateTipWidget()
        {
            System.Collections.Generic.List<TipData> units = TipHash.GetUnits();
            int num = Helper.MainRole.RoleInfo.level;
            if (num < units[units.Count - 1].level)
            {
                TipData tipData = null;
                for (int i = units.Count - 1; i >= 0; i--)
                {
                    if (num >= units[i].level)
                    {
                        break;
                    }
                    tipData = units[i];
                }
                // Reuses an open TipWidget so repeated level-ups update one panel instead of
                // stacking new ones.
                TipWidget tipWidget = WidgetMgr.GetPanelControl<TipWidget>();
                if (tipWidget == null)
                {
                    tipWidget = Widget<TipWidget>.Create("");
                    tipWidget.SinkWidgetEX();
                }
                tipWidget.Init(tipData);
            }
        }

        private void OnAddItem(object obj)
        {
            ItemInfo itemInfo = (ItemInfo)obj;
            // Ignores null payloads, data id 0 and non-positive counts before any table lookup.
            if (itemInfo == null || itemInfo.data_id == 0 || itemInfo.overlap_count <= 0)
            {
                return;
            }
            ItemData unit = DataMgr.Wrapper.ItemHash.GetUnit(itemInfo.data_id, true);
            if (unit == null)
            {
                return;
            }
            PromptBoxMgr.Open(string.Format(Language.GetStr("ui_rolemsg_additem"), Language.GetStr(unit.name)) + " * " + itemInfo.overlap_count);
            MainWidget widget = Widget<MainWidget>.GetWidget();
            // The quick-use popup appears only while the main widget is active and the item's
            // classify is 3; it is keyed by the instance id, not the data id.
            if (widget != null && widget.IsActive && unit.classify == 3)
            {
                ItemQuickWidget itemQuickWidget = Widget<ItemQuickWidget>.Create("Culture/Item/QuickWidget");
                itemQuickWidget.Id = itemInfo.id;
                itemQuickWidget.SinkWidget();
            }
        }

        /// <summary>
        /// Plays the configured drop sound from Audio/Drop; an empty drop_audio only logs a debug
        /// message naming the item and its id.
        /// </summary>
        private void PlayDropVoice(ItemData dtItem)
        {
            if (dtItem.drop_audio != "")
            {
                Lannono.View.Base.Utils.PlayVoice("Audio/Drop/" + dtItem.drop_audio);
            }
            else
            {
                UnityEngine.Debug.Log(Language.GetStr(dtItem.name) + "id为:" + dtItem.id + "没有配置掉落音效");
            }
        }

        private void OnAddEquip(object obj)
        {
            // Unlike OnAddItem, no count or data-id check is made; only a null payload or a
            // missing item record ends the handler.
            ItemInfo itemInfo = (ItemInfo)obj;
            if (itemInfo == null)
            {
                return;
            }
            ItemData unit = DataMgr.Wrapper.ItemHash.GetUnit(itemInfo.data_id, true);
            if (unit == null)
            {
                return;
            }
            PromptBoxMgr.Open(string.Format(Language.GetStr("ui_rolemsg_additem"), Language.GetStr(unit.name)));
            PlayDropVoice(unit);
            // The quick-equip popup needs all three: the item can be equipped, the main widget is
            // active, and GetPowerUpWearPos returns a non-zero position for it.
            if (Helper.MainRole.Equips.CanBeEquip(itemInfo.id))
            {
                MainWidget widget = Widget<MainWidget>.GetWidget();
                if (widget != null && widget.IsActive && Helper.MainRole.EquipBar.GetPowerUpWearPos(itemInfo.id) != 0)
                {
                    EquipQuickWidget equipQuickWidget = Widget<EquipQuickWidget>.Create("Culture/Item/QuickWidget");
                    equipQuickWidget.Id = itemInfo.id;
                    equipQuickWidget.SinkWidget();
                }
            }
        }

        private void OnFightDie(object obj)
        {
            UnityEngine.Debug.LogError("创建死亡界面");
            // RoleDeadWidget.Created keeps a second death panel from opening when FightDie arrives
            // again.
            if (ShowDeadWidget() && !RoleDeadWidget.Created)
            {
                Widget<RoleDeadWidget>.Create("");
            }
        }

        /// <summary>
        /// Returns false while the role is in a playing whose data has category 7 or tag_name 6,
        /// and true otherwise, including when not in a playing at all.
        /// </summary>
        private bool ShowDeadWidget()
        {
            Lannono.Logic.Playing.Playing playing = RoleHash.MainRole.Playing;
            if (playing.InPlaying && playing.GetPlayingData().category == 7)
            {
                return false;
            }
            if (playing.InPlaying && playing.GetPlayingData().tag_name == 6)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A payload that is not a GameObject, or one already destroyed (Unity's null comparison),
        /// is ignored.
        /// </summary>
        private void DestroyEffect(object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject.gameObject);
            }
        }

        private void OnGoldToBindGold(object obj)
        {
            // Opens the conversion panel only if none is already open and the role holds some
            // gold; the long payload becomes the requested amount, which Init clamps to the gold
            // held.
            if (WidgetMgr.GetPanelControl<GoldToBindGoldPanel>() == null && Utils.CheckMoney(MoneyType.MT_MONEY_GOLD) > 0)
            {
                GoldToBindGoldPanel goldToBindGoldPanel = Widget<GoldToBindGoldPanel>.Create("Trade/BuyItemPanel");
                goldToBindGoldPanel.Init((long)obj);
                goldToBindGoldPanel.SinkWidget();
            }
        }

        private void OnFTFSwapOn(object obj)
        {
            // The requester's name and level come from the social record for user1_id, and the
            // dialog callback sends accept or decline for that same id.
            FTFSwapStartUpTrap trap = obj as FTFSwapStartUpTrap;
            SocialInfo socialInfo = Logic.Social.SocialInfoHash.SocialInfo(trap.user1_id);
            MessageBox.OpenWithCountDown(string.Format("{0} Lv{1}向您发起交易请求", socialInfo.name, socialInfo.level), _countDown, delegate (bool accept)
            {
                Swap(trap.user1_id, accept);
            });
        }

        private void Swap(System.UInt64 id, bool agree)
        {
            Helper.MainRole.FTFSwap.SwapAgreeReq(id, agree);
        }

        private void OnFTFSwapTrap(object obj)
        {
            // Opens the trade widget only when the local role has agreed to the swap.
            if (Helper.MainRole.FTFSwap.AgreeSwap)
            {
                GoldTopWidget.CreateTopAndWidget<FTFSwapWidget>("交易", "");
            }
        }
    }
}
