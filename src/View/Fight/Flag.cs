/*
 * Base for the floating name labels over units. Awake caches the text meshes of the UnitFlag
 * prefab. Start asks subclasses for the mount, the name and the colour format, writes the coloured
 * name plus a black copy into the back text, and adds a UnitFlagHelper bound to the scene's UI
 * camera and the mount. Subclasses extend it through OnAwake and OnStart.
 */
using DG.Tweening;
using Lannono.Base;
using Lannono.Logic.Fight;
using Lannono.Proto.FM;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class Flag : HotFixBase
    {
        Transform _mount;

        protected TextMesh _nameText;
        protected TextMesh _guildText;
        protected TextMesh _honorText;

        protected Transform _killMode;

        protected TextMesh _backNameText;
        protected TextMesh _backGuildText;
        protected TextMesh _backHonorText;

        #region Inherited

        public override void Awake()
        {
            _nameText           = transform.Find("UnitFlag/name").GetComponent<TextMesh>();
            _guildText          = transform.Find("UnitFlag/guild").GetComponent<TextMesh>();
            // The honor text and kill-mode node are found under the name text, not under UnitFlag,
            // so they follow the name's transform.
            _honorText          = _nameText.transform.Find("tips/honor").GetComponent<TextMesh>();
            _killMode           = _nameText.transform.Find("tips/killMode");
            _backNameText       = transform.Find("UnitFlag/backname").GetComponent<TextMesh>();
            _backGuildText      = transform.Find("UnitFlag/backguild").GetComponent<TextMesh>();
            _backHonorText      = _backNameText.transform.Find("tips/honor").GetComponent<TextMesh>();
            OnAwake();
        }

        protected virtual void OnAwake()
        {
            
        }

        public override void OnDestroy()
        {
            
        }

        public override void Start()
        {
            // Start depends on Awake having filled the text fields, and on subclass state such as
            // DropFlag's item having been set beforehand.
            _mount = GetMount();
            _nameText.text = GetName();
            SetFlagColor();
            OnStart();
            gameObject.AddComponent<UnitFlagHelper>().Init(SingletonBehaviour<Scene>.Instance.UICamera, _mount);
        }

        protected virtual void OnStart()
        {
            
        }

        #endregion

        protected virtual Transform GetMount()
        {
            return null;
        }

        protected virtual string GetName()
        {
            return string.Empty;
        }

        /// <summary>
        /// GetColor supplies a format string whose {0} receives the name. The back text is the same
        /// markup recoloured black.
        /// </summary>
        public void SetFlagColor()
        {
            _nameText.text = string.Format(GetColor(), GetName());
            _backNameText.text = SetColorBlack(_nameText.text);
        }

        protected virtual string GetColor()
        {
            return DataMgr.Wrapper.Language.GetStr("ui_role_name_white");
        }

        protected virtual void OnUpdate()
        {
            
        }

        /// <summary>
        /// Replaces the eight characters after the first '#' with 000000FF; for example
        /// "&lt;color=#FF0000FF&gt;x&lt;/color&gt;" becomes
        /// "&lt;color=#000000FF&gt;x&lt;/color&gt;". The input needs a '#' followed by at least
        /// eight characters.
        /// </summary>
        public string SetColorBlack(string str)
        {
            int index = str.IndexOf('#');
            return str.Substring(0, index + 1) + "000000FF" + str.Substring(index + 9);
        }
    }
}
