/*
 * Shows a unit's head as a 3D model rendered to a RawImage. Init clears both renderers and picks
 * one of them. Units with a Career row use HeadIconModel keyed by the unit's Id, and other units
 * use InstanceRawImage keyed by its DataId. The _off flag mirrors the enabled state: OnDisable and
 * OnEnable forward to both renderers, and a switch-off set by Switch is applied to a newly built
 * model at the end of SetHeadPic.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Fight;
using Lannono.Proto.FM;
using Lannono.UI.Common;
using Lannono.UI.Playing.Instance;
using UnityEngine;
using UnityEngine.UI;
using Img = UnityEngine.UI.Image;

namespace Lannono.UI.Scene
{
    internal class HeadIcon
    {
        private Unit _role;
        private GameObject _rawImage;
        private MonsterHeadData _curMonsterHead;
        private Camera _curCamera;
        private Vector3 _modelPos;
        private ModelToRawImage _curModelRawImage;
        protected HeadIconModel _roleModel;
        protected InstanceRawImage _monsterModel;
        private bool _off;
        public HeadIcon()
        {
            _roleModel = new HeadIconModel();
            _monsterModel = new InstanceRawImage();
        }

        public void Init(Unit role, GameObject rawImage, Vector3 modelPos)
        {
            Clear();
            _role = role;
            _rawImage = rawImage;
            _modelPos = modelPos;
            SetHeadPic();
        }

        public void OnDisable()
        {
            _off = true;
            _roleModel.OnDisable();
            _monsterModel.OnDisable();
        }

        public void OnEnable()
        {
            _off = false;
            _roleModel.OnEnable();
            _monsterModel.OnEnable();
        }

        private void Clear()
        {
            _roleModel.Clear();
            _monsterModel.Clear();
        }

        public void OnDestroy()
        {
            Clear();
        }

        public void Switch(bool isOn)
        {
            _off = !isOn;
        }

        private void SetHeadPic()
        {
            MonsterHeadData mh;
            var classes = Career.GetUnit(_role.DataId, false);
            if (classes != null)
            {
                // Player heads are looked up at monster_head plus the role's gender value; other
                // units use DataId directly.
                mh = MonsterHeadHash.GetUnit(classes.monster_head + _role.CltUnit.RoleInfo.gender);
            }
            else
            {
                mh = MonsterHeadHash.GetUnit(_role.DataId);
            }
            // Follows only one redirect hop; a redirect target's own redirect is not followed.
            if (mh.redirect != 0)
            {
                mh = MonsterHeadHash.GetUnit(mh.redirect);
            }
            Debug.Log("mh:"+mh);
            Debug.Log("classes:" + classes);
            if (classes != null)
            {
                _monsterModel.Clear();
 
                _roleModel.Init(_role.Id,_rawImage,_modelPos,2.5f, false, false);
                _curCamera = _roleModel.GetCamera();
                _curModelRawImage = _roleModel;
            }    
            else
            {
                _roleModel.Clear();
                _monsterModel.Init((ulong)_role.DataId, _rawImage, _modelPos, 2.5f, false, false);
                _curCamera = _monsterModel.GetCamera();
                _curModelRawImage = _monsterModel;
            }
            _curMonsterHead = mh;
            // Re-applies a stored switch-off to the renderer that was just initialised.
            if (_off)
            {
                OnDisable();
            }

        }

        private Transform FindMount(Transform parentTF, string mountName)
        {
            // Searches depth-first: each child is checked by name, then its subtree, before the
            // next sibling. For example, if child A has a descendant named X and a later child B
            // is named X, A's descendant is returned.
            for (int i = 0; i < parentTF.childCount; i++)
            {
                var child = parentTF.GetChild(i);
                if (child.name == mountName)
                {
                    return child;
                }

                var ret = FindMount(child, mountName);
                if (ret != null) return ret;
            }

            return null;
        }


    }
}
