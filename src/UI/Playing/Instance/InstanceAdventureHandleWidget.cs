/*
 * Frame widget with a title and a close button that pops the layout. CreateHandleAndWidget builds
 * the frame, sets its title and pushes its layout, then creates the inner widget T from the given
 * path, or from an empty path when none is given, sinks it and returns it to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.Logic.Playing;
using Lannono.Logic.Target;
using Lannono.Net;
using Lannono.Proto;
using Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using Lannono.UI.Common;
using Lannono.UI.Culture.Item;
using Lannono.UI.Fight;
using Lannono.UI.Playing.Instance;
using Lannono.UI.Login;
using Lannono.UI.Scene;
using Lannono.View.Fight;
using Lannono.UI.Playing;

namespace Lannono.UI.Playing.Instance
{
    public class InstanceAdventureHandleWidget : Widget<InstanceAdventureHandleWidget>
    {
        private Text _title;

        public override void Awake()
        {
            _title = Utils.FindComponent<Text>(transform, "handle/title/text");
        }

        public override void Start()
        {
            base.Start();

            // Closing pops the frame's layout.
            Utils.FindComponent<Button>(transform, "close").onClick.AddListener(delegate() 
                { 
                    PopLayout(); 
                });
        }

        public static T CreateHandleAndWidget<T>(string title = null, string path = null) where T : Widget<T>, new()
        {
            InstanceAdventureHandleWidget i = Create("");
            // SetMainName writes to _title, which Awake fills, so Create must already have run
            // Awake on the frame.
            i.SetMainName(title);
            i.PushLayout(false);

            // A null path falls back to the same empty path used for the frame.
            T t = path == null ? Widget<T>.Create("") : Widget<T>.Create(path);
            t.SinkWidget(false);

            return t;
        }

        private void SetMainName(string title)
        {
            _title.text = title;
        }

    }
}
