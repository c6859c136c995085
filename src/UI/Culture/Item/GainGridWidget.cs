/*
 * Rows that each describe one way to obtain an item. Awake finds the name, description, image and
 * goto button; Start wires the button, shows it according to IsShowBtn, and calls Init, which
 * fills text and sprite from virtual getters that subclasses override. The generic T is the
 * subclass itself, so Widget<T> helpers resolve per row type. A goto click first raises
 * OnClickEvent, then the subclass may auto-move or open a screen. GainInfo must hold its values
 * before Init, because the getters read it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.Com;
using Lannono.Proto.CS;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Trade;
using Lannono.Proto.FM;
using Utils = Lannono.UI.Base.Utils;

namespace Lannono.UI.Culture.Item
{
    public class GainGridWidget<T> : Widget<T> where T : Widget<T>, new()
    {
        /// <summary>
        /// Item data id; of the subclasses here, only the market row forwards it, to the market
        /// tab.
        /// </summary>
        public int DataId;
        /// <summary>
        /// The meaning of param and val depends on the subclass: an NPC id, a playing id, or a map
        /// flag plus a monster id in val.
        /// </summary>
        public TypeParamVal GainInfo;

        /// <summary>
        /// Raised before any subclass navigation; skipped when unset.
        /// </summary>
        public Action OnClickEvent { set; get; }

        private Text _methodName;
        private Text _methodDesc;
        private Button _goto;
        private Image _methodImg;

        public override void Awake()
        {
            _methodName = transform.FindComponent<Text>("methodName");
            _methodDesc = transform.FindComponent<Text>("methodDesc");
            _methodImg = transform.FindComponent<Image>("methodImg");
            _goto = transform.FindComponent<Button>("goto");
        }

        public override void Start()
        {
            // The listener and button visibility are set once in Start; OnRefresh does not
            // re-evaluate IsShowBtn.
            _goto.onClick.AddListener(OnClickGoTo);
            _goto.gameObject.SetActive(IsShowBtn());
            Init();
        }

        public void Init()
        {
            _methodName.text = GetMethodName();
            _methodDesc.text = GetMethodDesc();
            string path = GetImgPath();
            // The sprite is replaced only for a non-empty path, and the base getter returns empty,
            // so the prefab image stays by default.
            if (!string.IsNullOrEmpty(path))
            {
                _methodImg.sprite = ResourceMgr.LoadSprite(path);
            }
        }

        protected override void OnRefresh()
        {
            Init();
        }

        protected virtual void OnClickGoTo()
        {
            if(OnClickEvent != null)
            {
                OnClickEvent();
            }
        }

        protected virtual bool IsShowBtn()
        {
            return true;
        }

        protected virtual string GetMethodName()
        {
            return string.Empty;
        }

        protected virtual string GetMethodDesc()
        {
            return string.Empty;
        }

        protected virtual string GetImgPath()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// A label-only row: IsShowBtn returns false, so the goto button stays hidden.
    /// </summary>
    public class CashShopGainGridWidget : GainGridWidget<CashShopGainGridWidget>
    {
        protected override string GetMethodName()
        {
            string name = Language.GetStr("ui_gaintype_cashshop");
            return name;
        }

        protected override bool IsShowBtn()
        {
            return false;
        }
    }

    public class NpcShopGainGridWidget : GainGridWidget<NpcShopGainGridWidget>
    {
        protected override string GetMethodName()
        {
            string name = Language.GetStr("ui_gaintype_npcshop");
            // The NPC's name is appended after "->" only when the lookup finds it.
            NpcData npc = NpcHash.GetUnit(GainInfo.param);
            if(npc != null)
            {
                name += "->" + Language.GetStr(npc.name);
            }
            return name;
        }

        protected override void OnClickGoTo()
        {
            base.OnClickGoTo();
            
            // Auto-moves to the NPC id in param after the click event has been raised.
            MoveToTarget.Instance.AutoMove(GainInfo.param, SpaceEntityType.Npc);
        }
    }

    public class MonsterGainGridWidget : GainGridWidget<MonsterGainGridWidget>
    {
        protected override string GetMethodName()
        {
            string name = Language.GetStr("ui_gaintype_monster");
            // A nonzero param appends fixed text, then a nonzero val appends the monster name
            // looked up from the monster table.
            if (GainInfo.param != 0)
            {
                name += "地图名称";
            }
            if(GainInfo.val != 0)
            {
                MonsterData monster = MonsterHash.GetUnit(GainInfo.val);
                if (monster != null)
                {
                    name += Language.GetStr(monster.name);
                }
            }
            return name;
        }

        protected override void OnClickGoTo()
        {
            base.OnClickGoTo();
            // Monster rows path to the monster id in val, not param.
            MoveToTarget.Instance.AutoMove(GainInfo.val, SpaceEntityType.Monster);
        }
    }

    public class MarketGainGridWidget : GainGridWidget<MarketGainGridWidget>
    {
        protected override string GetMethodName()
        {
            string name = Language.GetStr("ui_text_exchange");
            return name;
        }

        protected override void OnClickGoTo()
        {
            base.OnClickGoTo();
            // The top bar is pushed first, then the market tab opens on DataId beneath it.
            MainTopWidget topWidget = Widget<MainTopWidget>.Create("Common/TopWidget");
            topWidget.Title = Language.GetStr("ui_text_exchange");
            topWidget.PushLayout();
            MarketTabWidget widget = Widget<MarketTabWidget>.Create("Common/LeftTabWidget");
            widget.DataId = DataId;
            widget.SinkWidget();
        }
    }

    public class ComposeGainGridWidget : GainGridWidget<ComposeGainGridWidget>
    {
        protected override string GetMethodName()
        {
            string name = Language.GetStr("ui_etipsbtntype_compose");
            return name;
        }
    }

    public class DeComposeGainGridWidget : GainGridWidget<DeComposeGainGridWidget>
    {
        protected override string GetMethodName()
        {
            string name = Language.GetStr("ui_etipsbtntype_resolve");
            return name;
        }
    }

    public class InstanceGainGridWidget : GainGridWidget<InstanceGainGridWidget>
    {
        private PlayingData _playing;

        protected override string GetMethodName()
        {
            string name = Language.GetStr("ui_text_adventure");
            // The looked-up playing data is kept here because OnClickGoTo reads its enter_id, so
            // GetMethodName must run first through Init.
            _playing = PlayingHash.GetUnit(GainInfo.param);
            if (_playing != null)
            {
                name += "->" + Language.GetStr(_playing.name);
            }
            return name;
        }

        protected override void OnClickGoTo()
        {
            base.OnClickGoTo();

            // Moves to the entry point with SpaceEntityType.Empty, not to an NPC or a monster.
            MoveToTarget.Instance.AutoMove(_playing.enter_id, SpaceEntityType.Empty);
        }
    }

    public class ActivityGainGridWidget : GainGridWidget<ActivityGainGridWidget>
    {
        protected override string GetMethodName()
        {
            return Language.GetStr("ui_playing_adventure");
        }

        protected override bool IsShowBtn()
        {
            return false;
        }
    }

    public class PayGainGridWidget : GainGridWidget<PayGainGridWidget>
    {
        protected override string GetMethodName()
        {
            return Language.GetStr("ui_gaintype_pay");
        }

        protected override bool IsShowBtn()
        {
            return false;
        }
    }

    public class ExchangeGainGridWidget : GainGridWidget<ExchangeGainGridWidget>
    {
        protected override string GetMethodName()
        {
            return Language.GetStr("ui_gaintype_exchange");
        }

        protected override bool IsShowBtn()
        {
            return false;
        }
    }
}
