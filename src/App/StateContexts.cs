/*
 * Drives scene changes. SceneTransition listens for the SceneTransition event, records the
 * previous and target scene names, and loads the Loading scene. Once Loading is done, Transited
 * hands the target name to a StateContext that holds these states: "Login" is added as
 * LoginSceneState, and the context is constructed with a FightSceneState. CommonState's exit hook
 * is shared by both states. It drops the camera look-at, clears all UI layouts, unloads unused
 * assets and forces a garbage collection.
 */
using System.Linq;
using System;
using System.Security.Cryptography;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.UI.Base;
using Lannono.UI;
using Lannono.View.Base;
using Lannono.UI.Login;
using Lannono.Logic;
using Lannono.Logic.Culture;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace Lannono.App {
    public class CommonState : IState
    {
        public virtual void OnEnter(string name)
        {
        }

        public virtual void OnExit(string name)
        {
            SingletonBehaviour<View.CameraController>.Instance.ExitCameraLookAt();
            UI.Base.WidgetMgr.ClearAllLayout();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
    public class LoginSceneState : CommonState
    {
        public override void OnEnter(string name)
        {
            base.OnEnter(name);
            UIRoot.ResetUISize();
            // The agreement widget keeps appearing until the FirstLogin preference holds exactly
            // 1, and a missing key reads as 0.
            if (PlayerPrefs.GetInt("FirstLogin", 0) != 1)
            {
                Widget<UserAgreementWidget>.Create().PushLayoutEX(false);
            }
            else
            {
                Widget<Login>.Create().PushLayoutEX(false);
                // LoginCreated is dispatched only on the Login branch, and it carries no payload.
                EvtDispatcher.Dispatch((uint)EvtType.LoginCreated);
            }
        }

        public override void OnExit(string name)
        {
            base.OnExit(name);

            // Runs after the shared cleanup and passes ten role show animator prefab paths to
            // ResourceMgr.DontDestroyOnLoad.
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/ds_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/ds_female_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/js_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/js_female_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/hf_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/hf_female_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/gjs_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/gjs_female_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/lf_male_show");
            ResourceMgr.DontDestroyOnLoad("Prefabs/Character/Role/animator/lf_female_show");
        }
    }

    public class FightSceneState : CommonState
    {
        public override void OnEnter(string name)
        {
            base.OnEnter(name);
            UIRoot.CutUISize();
            SingletonBehaviour<View.Fight.Scene>.Instance.Init(UIRoot.UICamera);
            Widget<UI.Scene.MainWidget>.Create().PushLayoutEX(false);
            // The BGM event carries the logic scene's Id as its payload.
            EvtDispatcher.Dispatch((uint)EvtType.PlayBGM, Singleton<Logic.Fight.Scene>.Instance.Id);
            View.Base.Utils.SetSceneLight();
        }
    }

    public class SceneTransition : Singleton<SceneTransition>
    {
        public SceneTransition()
        {
            _transitionSC.AddState("Login", new LoginSceneState());
            EvtDispatcher.Register((uint)EvtType.SceneTransition, (param) => Transit((string)param));
        }

        public string LastSceneName
        {
            get;
            private set;
        }

        public string TransitSceneName
        {
            get;
            private set;
        } = string.Empty;

        /// <summary>
        /// This is a field initializer, so the context already exists when the constructor body
        /// calls AddState.
        /// </summary>
        private StateContext _transitionSC = new StateContext(new FightSceneState());

        public void Transit(string name)
        {

            UIRoot.ResetUISize();
            // Shifts the names along: after Transit("Login") and then Transit("A"), LastSceneName
            // is "Login". The first call stores string.Empty, because TransitSceneName starts
            // there.
            LastSceneName = TransitSceneName;
            TransitSceneName = name;
            IAsyncTask loading = ResourceMgr.LoadSceneAsync("Loading", LoadSceneMode.Single);
            // The loading scene's Loading loads the target scene and calls Transited.
            loading.OnCompleted += () => new Loading().Start();
            loading.Start();
        }

        public void Transited()
        {
            // SceneTransitioning is dispatched with false only after the state context has
            // switched.
            _transitionSC.Transit(TransitSceneName);
            EvtDispatcher.Dispatch((uint)EvtType.SceneTransitioning, false);

        }
    }
}
