/*
 * Runs an NPC conversation panel. SetDialog looks up the NPC's first dialog line, and ShowDialog
 * fills in the speaker name, the text and the option buttons. Option clicks either advance to the
 * next line or close the panel. The joystick is hidden while the panel is open. The panel closes
 * itself when the main role moves farther than a configured distance from where it stood at
 * opening, or when that role dies; subclasses reshape text, buttons, ending and closing through
 * the virtual methods.
 */
using Lannono.Base;
using Lannono.DataMgr;
using Lannono.Logic;
using Lannono.Proto.FM;
using Lannono.UI.Base;
using System.Collections.Generic;
using Lannono.View.Fight;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Wrapper = Lannono.DataMgr.Wrapper;

namespace Lannono.UI.Story
{
    /// <summary>
    /// The self-referencing constraint lets Create return the concrete subclass type, so each
    /// subclass gets a correctly typed instance.
    /// </summary>
    public class DialogWidget<T> : Widget<T> where T : DialogWidget<T>, new()
    {
        public static T CreateDialogWidget(string path = "Story/DialogWidget")
        {
            T dialog = Widget<T>.Create(path);
            dialog.PushLayout(false);
            return dialog;
        }

        public override void Awake()
        {
            // The threshold and the position captured here are what Update compares against; the
            // position is taken once, at opening.
            _dis = Hades.DataMgr.Wrapper.MiscHash.GetUnit("npc_approached_distance", true).value;
            _pos = SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.position;
            _closeZone = Lannono.UI.Base.Utils.FindComponent<Button>(transform, "dialoginfo/closezone");
            _closeZone.onClick.AddListener(Close);
            _buttons = transform.Find("dialoginfo/button/npc");
            _name = Lannono.UI.Base.Utils.FindComponent<Text>(transform, "dialoginfo/name");
            _desc = Lannono.UI.Base.Utils.FindComponent<Text>(transform, "dialoginfo/desc");
            transform.Find("dialoginfo/model").gameObject.SetActive(false);
            // _endDialog defaults to Close, but EndDialog in this class is empty and does not
            // invoke it.
            _endDialog = Close;

            UIRoot.CloseJoystick(true);

            WidgetHotFixMgr.Instance.AddToUpdate(this);
            // Registered with the main role's id, so only its death closes the panel; OnDestroy
            // removes the same registration.
            EvtDispatcher.Register((int)EvtType.ActorDie, OnMainRoleDie, MainRole.Id);
        }

        private void OnMainRoleDie(object obj)
        {
            UIRoot.CloseJoystick(false);
            PopLayoutMyself();
        }

        protected virtual void ShowDialog()
        {
            // Speaker 0 means the main role, whose own name is shown; any other speaker is an NPC
            // id resolved through the language table.
            if (_curDialog.speaker == 0)
            {
                _name.text = Helper.MainRole.RoleInfo.name;
            }
            else
            {
                _name.text = Wrapper.Language.GetStr(Wrapper.NpcHash.GetUnit(_curDialog.speaker, true).name);
                SingletonBehaviour<View.Fight.Scene>.Instance.GetNPC(_curDialog.speaker);
            }

            _desc.text = DialogText();
            Utils.DestroyChilds(_buttons);
            InitButtons();
            // InitButtons above ran on the line just shown; only then does _curDialog step to
            // next_id, so the next call (from a DialogAccept option) shows the following line. On
            // the last line (next_id 0) _curDialog stays put and the EndDialog hook runs.
            if (_curDialog.next_id != 0)
            {
                _curDialog = Wrapper.DialogHash.GetUnit(_curDialog.next_id, true);
            }
            else
            {
                EndDialog();
            }
        }

        protected virtual string DialogText()
        {
            return _curDialog.content;
        }

        protected virtual void EndDialog()
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            EvtDispatcher.Remove((int)EvtType.ActorDie, OnMainRoleDie, MainRole.Id);
        }

        public virtual void SetDialog(int npcID)
        {
            _npc = Wrapper.NpcHash.GetUnit(npcID, true);
            _curDialog = Wrapper.DialogHash.GetUnit(_npc.dialogue_id, true);
            ShowDialog();
        }

        public override void Update()
        {
            // Closes once the main role is more than _dis away from the position recorded in
            // Awake, checked on every update.
            if (Vector3.Distance(SingletonBehaviour<View.Fight.Scene>.Instance.MainRole.transform.position, _pos) > _dis)
            {
                Close();
            }
        }

        protected string _tabPath = "Prefabs/UI/Common/NPCDialogDefaultTab";

        protected virtual void Close()
        {
            UIRoot.CloseJoystick(false);
            PopLayout();
        }

        protected virtual void InitButtons()
        {
            // Options are keyed by dialog id; a line with no options of its own falls back to the
            // set stored under key 0.
            var buttonNames = Wrapper.DialogOptions.GetUnit(_curDialog.id, false);
            if (buttonNames.Count == 0)
            {
                buttonNames = Wrapper.DialogOptions.GetUnit(0, false);
            }

            foreach (var buttonName in buttonNames)
            {
                InitButton(buttonName);
            }
        }

        protected virtual GameObject InitButton(DialogOptionsData dialogOption)
        {
            GameObject go = ResourceMgr.Instantiate(_tabPath);
            Utils.FindComponent<Text>(go.transform, "Text").text = DataMgr.Wrapper.Language.GetStr(dialogOption.button_desc);
            go.GetComponent<Toggle>().onValueChanged.AddListener((isOn) =>
            {
                OnButtonClick(dialogOption.value);
            });
            Utils.SetParent(_buttons, go.transform);
            return go;
        }

        protected virtual void OnButtonClick(int buttonValue)
        {
            // The option value is read as an event type: DialogAccept shows the next line,
            // DialogCancel closes, and any other value does nothing.
            switch ((EvtType)buttonValue)
            {
                case EvtType.DialogAccept:
                    ShowDialog();
                    break;
                case EvtType.DialogCancel:
                    Close();
                    break;
            }
        }

        private Vector3 _pos;
        private float _dis;
        protected Transform _buttons;
        protected Button _closeZone;
        protected Text _name;
        protected Text _desc;
        protected NpcData _npc;
        protected DialogData _curDialog;
        protected UnityAction _endDialog;
    }
}
