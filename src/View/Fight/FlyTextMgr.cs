/*
 * A singleton, created on first access, that pools FlyText objects in a two-level map keyed by
 * FlyTextType and then by the raw hit_modes mask. ShowFlyText creates a new text when the pool is
 * missing or has no Valid entry. Otherwise it reuses the first Valid one through ReInit. Texts are
 * never taken out of a pool, so each pool grows to the largest number shown at the same time.
 */
using System.Collections.Generic;
using Lannono.Proto.CS;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class FlyTextMgr
    {
        private static FlyTextMgr _instance;
        public static FlyTextMgr Instance
        {
            get
            {
                // The constructor runs on first access, so UIRoot must already contain
                // "UICamera/FlyTextRoot" at that point.
                if (_instance == null)
                {
                    _instance = new FlyTextMgr();
                }
                return _instance;
            }
        }

        private Dictionary<FlyTextType, Dictionary<uint, List<FlyText>>> _flyTexts =
 new Dictionary<FlyTextType, Dictionary<uint, List<FlyText>>>();
        private Transform _flyTextRoot;

        public FlyTextMgr()
        {
            GameObject flyTextRoot = Helper.UIRoot.Find("UICamera/FlyTextRoot").gameObject;
            _flyTextRoot = flyTextRoot.transform;
        }

        private FlyText CreateFlyText(FlyTextType prefab, Transform startNode, HitInfo hitInfo)
        {
            // Each text comes from the "Fight/Damage" UI prefab and is parented under FlyTextRoot
            // before Init positions it.
            FlyText text = FlyText.Create<FlyText>("Fight/Damage");
            Lannono.UI.Base.Utils.SetParent(_flyTextRoot, text.transform);
            text.Init(startNode, prefab, hitInfo);
            return text;
        }

        /// <summary>
        /// A linear scan that returns the first Valid text, or null when every text in the pool is
        /// still playing.
        /// </summary>
        private FlyText GetValidText(List<FlyText> flyTexts)
        {
            FlyText text = null;
            for (int i = 0; i < flyTexts.Count; i++)
            {
                FlyText t = flyTexts[i];
                if (t.Valid)
                {
                    text = t;
                    break;
                }
            }
            return text;
        }

        /// <summary>
        /// Pools are split by hit_modes because Init fixes the font from them and ReInit keeps it.
        /// For example, two crits on screen at once leave the first one not Valid, so a second text
        /// is created. Later crits reuse whichever text has reset.
        /// </summary>
        public void ShowFlyText(FlyTextType prefab, Transform startNode, HitInfo hitInfo)
        {
            if (!_flyTexts.ContainsKey(prefab))
            {
                List<FlyText> flyTexts  = new List<FlyText>();
                FlyText text            = CreateFlyText(prefab, startNode, hitInfo);
                flyTexts.Add(text);

                Dictionary<uint, List<FlyText>> info = new Dictionary<uint, List<FlyText>>();
                info.Add(hitInfo.hit_modes, flyTexts);
                _flyTexts.Add(prefab, info);
            } else
            {
                if (!_flyTexts[prefab].ContainsKey(hitInfo.hit_modes))
                {
                    List<FlyText> flyTexts  = new List<FlyText>();
                    FlyText text            = CreateFlyText(prefab, startNode, hitInfo);
                    flyTexts.Add(text);
                    _flyTexts[prefab].Add(hitInfo.hit_modes, flyTexts);
                } else
                {
                    List<FlyText> flyTexts  = _flyTexts[prefab][hitInfo.hit_modes];
                    FlyText text            = GetValidText(flyTexts);

                    if (text != null)
                    {
                        text.ReInit(startNode, hitInfo);
                    } else
                    {
                        text = CreateFlyText(prefab, startNode, hitInfo);
                        flyTexts.Add(text);
                    }
                }
            }
        }
    }
}
