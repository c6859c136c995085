/*
 * Shows the world map picture with buttons for scenes 10, 20 and 30 and one for the player's
 * current scene. Init hooks each button to call SetCurMap on the given CurMap and then close this
 * tab, so the minimap switches to the chosen scene.
 */
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Map
{
    using Scene = Lannono.Logic.Fight.Scene;
    public class WorldMapTab : Widget<WorldMapTab>
    {
        private Image _worldMap;
        private Button _map10;
        private Button _map20;
        private Button _map30;
        private Button _mapCur;

        public override void Awake()
        {
            _worldMap = Base.Utils.FindComponent<Image>(transform, "worldmap");
            _worldMap.sprite = ResourceMgr.LoadSprite("Scene/Map/dituzhujiemian-01");
            _map10 = Base.Utils.FindComponent<Button>(transform, "worldmap/map10");
            _map20 = Base.Utils.FindComponent<Button>(transform, "worldmap/map20");
            _map30 = Base.Utils.FindComponent<Button>(transform, "worldmap/map30");
            _mapCur = Base.Utils.FindComponent<Button>(transform, "worldmap/mapCur");
        }

        /// <summary>
        /// Listeners are added, not replaced, on each call; CurMap calls Init once, right after
        /// creating the tab.
        /// </summary>
        public void Init(CurMap curMap)
        {
            _map10.onClick.AddListener(() => {
                curMap.SetCurMap(10);
                PopLayout();
            });
            _map20.onClick.AddListener(() => {
                curMap.SetCurMap(20);
                PopLayout();
            });
            _map30.onClick.AddListener(() => {
                curMap.SetCurMap(30);
                PopLayout();
            });
            _mapCur.onClick.AddListener(() => {
                // The current-scene button reads the scene id at click time, not when Init runs.
                curMap.SetCurMap(Singleton<Scene>.Instance.Id);
                PopLayout();
            });
        }
    }
}
