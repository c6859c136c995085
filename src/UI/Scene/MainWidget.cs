/*
 * Builds the main in-game HUD: Start creates each scene widget (map, bottom bar, skill board,
 * menus, left tab, both heads, PK mode, chat) and sinks it, leaving the chat main window inactive.
 * Helper objects that listen for events or need per-frame updates live in static fields and are
 * built only while still null. They therefore survive this widget being destroyed and re-created,
 * and are never built twice. SimpleMove and the playing handler get GameObjects near the bottom
 * canvas and join WidgetHotFixMgr's update list. Start ends by reopening the joystick and starting
 * the voice handler.
 */
using Lannono.DataMgr.Wrapper;
using UnityEngine;

namespace Lannono.UI.Scene
{
    using Logic.Fight;
    using Base;
    using Target;
    using View.Fight;
    using Fight;
    using Story;
    using Friend = Social.Friend;
    using Playing = Playing.Playing;
    using Voice = Voice.VoiceEventHandler;

    public class MainWidget : Widget<MainWidget>
    {
        /// <summary>
        /// Static so the single handler, whose constructor registers events, persists across HUD
        /// rebuilds.
        /// </summary>
        private static LostConnectionHandle _lostConnectionHandle;
        private static Common.SimpleMove _simpleMove;
        private static GuideEventHandler _guideEventHandler;
        private static Dialog _dialog;
        private static StoryEventHandler _storyEventHandler;
        private static Lannono.UI.Social.Friend.FriendMessageBox _friendMessageBox;
        private static Playing _playing;
        private static RoleMessage _roleMessage;
        private static Lannono.UI.Voice.VoiceEventHandler _voiceEventHandler;
        private static Common.FXEventHander _fXEventHander;
        private Vector3 _mainHeadPos = new Vector3(0,0,0);
        private Vector3 _targetHeadPos = new Vector3(410,0,0);

        public override void Awake()
        {
            if (_simpleMove == null)
            {
                // Looks for "SimpleMove" under the bottom canvas's parent, beside the canvas
                // rather than inside it.
                var root = UIRoot.GetCanvas(CanvasLevel.Bottom).parent.Find("SimpleMove").gameObject;
                _simpleMove = new Common.SimpleMove();
                _simpleMove.SetGameObject(root);
                _simpleMove.Init();
                // Added only on first creation, so the update list never holds it twice.
                WidgetHotFixMgr.Instance.AddToUpdate(_simpleMove);
            }
            if (_voiceEventHandler == null)
            {
                _voiceEventHandler = new Lannono.UI.Voice.VoiceEventHandler();
            }
        }
        
        public override void Start()
        {
            base.Start();

            Widget<MapWidget>.Create().SinkWidgetEX(false);
            Widget<BottomWidget>.Create().SinkWidgetEX(false);
            Widget<SkillBoard>.Create().SinkWidgetEX(false);
            Widget<MenuWidget>.Create().SinkWidgetEX(false);
            Widget<ButtonWidget>.Create().SinkWidgetEX(false);
            Widget<LeftTabWidget>.Create().SinkWidgetEX(false);
            // Both heads are created with the same "Scene/UIHead" argument.
            Widget<MainHead>.Create("Scene/UIHead").SinkWidgetEX(false);
            Widget<PKModeWidget>.Create().SinkWidgetEX(false);
            Widget<TargetHeadWidget>.Create("Scene/UIHead").SinkWidgetEX(false);
            Widget<Social.Chat.ChatWidget>.Create().SinkWidgetEX(false);
            Widget<Social.Chat.ChatMainWidget>.Create().SinkWidgetEX(false).gameObject.SetActive(false);

            #region oth
            if (_lostConnectionHandle == null)
            {
                _lostConnectionHandle = new LostConnectionHandle();
            }
            
            if (_fXEventHander==null)
            {
                _fXEventHander = new Common.FXEventHander();
            }
            
            if (_roleMessage == null)
            {
                _roleMessage = new RoleMessage();
            }
            // Runs on every Start, unlike the construction above, so each HUD build gets its tip
            // widget.
            _roleMessage.CreateTipWidget();

            if (_friendMessageBox == null)
            {
                _friendMessageBox = new Social.Friend.FriendMessageBox(); 
            }
            
            if (_guideEventHandler == null)
            {
                _guideEventHandler = new GuideEventHandler();
            }

            if (_dialog == null)
            {
                _dialog = new Dialog();
            }
            
            if (_storyEventHandler == null)
            {
                _storyEventHandler = new StoryEventHandler();
            }

            if (_playing == null)
            {
                _playing = new Playing();
                // Root is created at runtime under the bottom canvas, unlike SimpleMove, which
                // reuses an existing object.
                var root = new GameObject("Playing");
                Utils.SetParent(UIRoot.GetCanvas(CanvasLevel.Bottom), root.transform);
                _playing.SetGameObject(root);
                WidgetHotFixMgr.Instance.AddToUpdate(_playing);
            }
            #endregion
            // Passes false, the opposite of the true passed by LostConnectionHandle.ReLogin on the
            // way back to login.
            UIRoot.CloseJoystick(false);
            _voiceEventHandler.Start();
        }

    }
}
