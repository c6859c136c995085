/*
 * Boots and drives the hot-fix side of the game. Awake hooks the sky-box start to the main-role
 * update event, then initializes resources and the UI root. It keeps the camera and sky-box
 * objects across scene loads, shares the host's timer heap, loads data, pins frequently used
 * assets, starts the scene singleton and transits to Login. It then registers the widget and view
 * managers, and Update and FixedUpdate tick them every frame. LateUpdate drives only input, camera
 * and sky box; the other lifecycle overrides do nothing.
 */
using Lannono.View.Fight;
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic.Login;
using Lannono.UI.Common;
using Lannono.UI.Fight;
using Lannono.UI.Map;
using Lannono.UI.Scene;
using Lannono.UI.Social.Chat;
using Lannono.View;
using UnityEngine;
using Lannono.UI.Base;
using Lannono.UI;
using Lannono.View.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using System.Diagnostics;

namespace Lannono.App
{
    public class Main : IGameHotFixInterface
    {
        /// <summary>
        /// Ticked in insertion order by Update and FixedUpdate; filled once in Awake, widgets
        /// before views.
        /// </summary>
        private List<HotFixBaseMgr> _hotFixBaseMgrs = new List<HotFixBaseMgr>();
        // 主ui 及其它一些常用ui及资源不能销毁 不然又要加载回来  
        public TimerHeap TimerHeap { get; private set; }
        /// <summary>
        /// Each path is passed to ResourceMgr.DontDestroyOnLoad so it survives scene changes; the
        /// prefixes ds, js, hf, gjs and lf each get male, female and two show variants, 20
        /// animators in all.
        /// </summary>
        private void InitDontDestroyOnLoad()
        {
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/ds_male");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/ds_female");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/ds_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/ds_female_show");

            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/js_male");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/js_female");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/js_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/js_female_show");

            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/hf_male");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/hf_female");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/hf_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/hf_female_show");

            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/gjs_male");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/gjs_female");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/gjs_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/gjs_female_show");

            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/lf_male");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/lf_female");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/lf_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/lf_female_show");
            
            // These paths come from GetUIPath, so moving one of these classes to another namespace
            // changes the pinned path.
            ResourceMgr.DontDestroyOnLoad(GetUIPath<MapWidget>());
            ResourceMgr.DontDestroyOnLoad(GetUIPath<BottomWidget>());
            ResourceMgr.DontDestroyOnLoad(GetUIPath<SkillBoard>());
            ResourceMgr.DontDestroyOnLoad(GetUIPath<MenuWidget>());
            ResourceMgr.DontDestroyOnLoad(GetUIPath<ButtonWidget>());
            ResourceMgr.DontDestroyOnLoad(GetUIPath<LeftTabWidget>());
            ResourceMgr.DontDestroyOnLoad("Prefabs/UI/Scene/UIHead");
            ResourceMgr.DontDestroyOnLoad(GetUIPath<PKModeWidget>());
            ResourceMgr.DontDestroyOnLoad(GetUIPath<ChatWidget>());
            ResourceMgr.DontDestroyOnLoad(GetUIPath<ChatMainWidget>());

            ResourceMgr.DontDestroyOnLoad(GetUIPath<CurMap>());
            ResourceMgr.DontDestroyOnLoad("Atlas/Culture.Item.Icon");
            ResourceMgr.DontDestroyOnLoad("Atlas/Culture.Skill.Icon");
            ResourceMgr.DontDestroyOnLoad("Atlas/Culture.Equip.Icon");

            ResourceMgr.DontDestroyOnLoad("Atlas/Scene.map.Icon");

            ResourceMgr.DontDestroyOnLoad("Prefabs/FX/UI/Uitx_zdlbh_10019");
            ResourceMgr.DontDestroyOnLoad("Prefabs/FX/UI/Uitx_bag_10010_light_02");
            ResourceMgr.DontDestroyOnLoad("Prefabs/FX/UI/Uitx_bag_10010_light_03");
            ResourceMgr.DontDestroyOnLoad("Prefabs/FX/UI/Uitx_bag_10010_light_04");
            ResourceMgr.DontDestroyOnLoad("Prefabs/FX/UI/Uitx_bag_10010_light_06");
            ResourceMgr.DontDestroyOnLoad("Prefabs/FX/UI/Uitx_rwwc_10018");

            string prePath = "Prefabs/Character/Role/";
            DistortData dData = null;
            // The loop visits every integer from RoleClassesBudding to RoleClassesMystic, so each
            // value in that range needs DistortHash data for both sexes; each clothes name is
            // appended to "Prefabs/Character/Role/".
            for (RoleClassesType classT = RoleClassesType.RoleClassesBudding; classT <= RoleClassesType.RoleClassesMystic; classT++)
            {
                dData = DistortHash.GetData((int)classT, (int)RoleSex.RoleSexMale);
                ResourceMgr.DontDestroyOnLoad(prePath + dData.clothes_name);

                dData = DistortHash.GetData((int)classT, (int)RoleSex.RoleSexFemale);
                ResourceMgr.DontDestroyOnLoad(prePath + dData.clothes_name);
            }
        }

        /// <summary>
        /// Drops "Lannono" from the namespace and turns dots into slashes, so Lannono.UI.Map.MapWidget
        /// gives "Prefabs/UI/Map/MapWidget".
        /// </summary>
        private string GetUIPath<T>()
        {
            Type type = typeof(T);
            string path = type.Namespace.Replace("Lannono", "");
            path = path.Replace(".", "/");
            // The leading dot left after removing "Lannono" becomes the slash after "Prefabs"; the
            // removal applies anywhere in the namespace, not only at its start.
            return "Prefabs" + path + "/" + type.Name;
        }

        public override void Awake()
        {
            // Registered first, so the sky box starts only when UpdateMainRoleSuccess fires, not
            // during Awake.
            EvtDispatcher.Register(EventID.UpdateMainRoleSuccess, InitSkyBox);

            // Resource and UI setup come before every asset load and pin below.
            ResourceMgr.Initialize();
            UIRoot.Init();

            // Reading Instance creates these singletons and their GameObjects if needed;
            // DontDestroyOnLoad keeps them through Single-mode scene loads.
            GameObject.DontDestroyOnLoad(SingletonBehaviour<CameraController>.Instance.gameObject);
            GameObject.DontDestroyOnLoad(SingletonBehaviour<SkyBoxController>.Instance.gameObject);

            // The seed is only the millisecond part of the current time, so it takes values 0 to
            // 999.
            UnityEngine.Random.InitState(DateTime.Now.Millisecond);

            // One timer heap, owned by CSHotFixMain, is shared with Login and Helper.
            TimerHeap = CSHotFixMain.Instance.TimerHeap;
            Singleton<Login>.Instance.TimerHeap = TimerHeap;
            Helper.AddTimerHeap(TimerHeap);
            Hades.DataMgr.Wrapper.WrapperMgr.Load();

            InitDontDestroyOnLoad();

            SingletonBehaviour<Scene>.Instance.Start();
            Singleton<SceneTransition>.Instance.Transit("Login");

            _hotFixBaseMgrs.Add(WidgetHotFixMgr.Instance);
            _hotFixBaseMgrs.Add(ViewHotFixBaseMgr.Instance);
            PromptBoxMgr._IMaxBoxNum = MiscHash.GetUnit("PromptBoxMessageNumMax").value;

        }

        private void InitSkyBox(object obj)
        {            
            SingletonBehaviour<SkyBoxController>.Instance.Start();
        }

        public override void Update()
        {
            // An exception from input, scene or any manager is logged and ends this frame's tick,
            // so later managers skip that frame; the next frame starts again from input.
            try
            {
                Singleton<InputManager>.Instance.Update();
                SingletonBehaviour<Scene>.Instance.Update();
                for (int i = 0; i < _hotFixBaseMgrs.Count; i++)
                {
                    _hotFixBaseMgrs[i].Update();
                }
            }
            catch (UnityException e)
            {
                UnityEngine.Debug.LogError(e);
            }
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e);
			}
        }

        public override void FixedUpdate()
        {
            // Each manager first runs its pending OnDestroy calls, then ticks its started objects.
            for (int i = 0; i < _hotFixBaseMgrs.Count; i++)
            {
                _hotFixBaseMgrs[i].FixedUpdate();
            }

        }

        public override void LateUpdate()
        {
            // No HotFixBaseMgr.LateUpdate is called here; only these three singletons get a late
            // tick.
            Singleton<InputManager>.Instance.LateUpdate();
            SingletonBehaviour<CameraController>.Instance.LateUpdate();
            SingletonBehaviour<SkyBoxController>.Instance.LateUpdate();
        }

        public override void OnDestroy()
        {
        }

        public override void OnApplicationQuit()
        {
        }

        /// <summary>
        /// Every call from the host side returns null; func and data are ignored.
        /// </summary>
        public override object OnMono2GameDll(string func, params object[] data)
        {
            return null;
        }

        public override void Start()
        {
           
        }

        private static Stopwatch watch = new Stopwatch();
    }
}
