/*
 * Keeps the visible equipment, hair and equipment effects of one role model in step with the
 * role's equip bar. It hangs generated models under child transforms of the model container that
 * are named after UnitMount values. Init stores the logic entity, role and container, subscribes
 * to wear, take-off and effect events filtered by the entity id, and dresses the model once. The
 * event handlers then route into WearEquip, TackOffEquip and ShowEffect, which all end in
 * AttachPart. _attachedEquips maps each tracked mount to the equipment hung there, and IsBattleOn
 * and IsBattleOff move weapon and off-hand entries between hand mounts and the Back2 and Back3
 * mounts.
 */
using System;
using System.Collections.Generic;
using Lannono.Base;
using Lannono.Logic;
using Lannono.View.Base;
using Lannono.Proto.FM;
using Lannono.Proto.CS;
using UnityEngine;

namespace Lannono.View.Fight
{
    public class MountMgr
    {
        /// <summary>
        /// Record of one equipment model hung on a mount: its show data id and count (the count is
        /// compared against the refine-level threshold in ShowEffect), the generated model
        /// transform, its equip table row and the refine effect object, if any.
        /// </summary>
        public class AttachedEquipInfos
        {
            public Proto.Com.DataIdCount EquipDataIdCount { get; set; }

            public Transform Part { get; set; }

            public EquipData DEquip { get; set; }

            public GameObject Effect { get; set; }
        }

        /// <summary>
        /// 角色容器
        /// </summary>
        private Transform _modelTF;

        private Logic.Fight.Entity _logicEntity;

        private Logic.Culture.Role _cultureRole;

        /// <summary>
        /// While false, weapon and off-hand are mapped to the back mounts for most classes; see
        /// EquipWearPosToUnitMount.
        /// </summary>
        private bool _isBattle = false;

        /// <summary>
        /// Holds only parts attached with an info object; hair and equipment with no model have no
        /// entry, so lookups here can miss.
        /// </summary>
        private Dictionary<Logic.UnitMount, AttachedEquipInfos> _attachedEquips = new Dictionary<Logic.UnitMount, AttachedEquipInfos>();

        /// <summary>
        /// True while a Back item is worn; Back2 and Back3 parts are kept hidden then.
        /// </summary>
        private bool _haveWing = false;

        public void Init(Logic.Fight.Entity logicEntity, Logic.Culture.Role cultureRole, Transform modelTF)
        {
            _logicEntity = logicEntity;
            _cultureRole = cultureRole;
            _modelTF = modelTF;

            // Registrations are filtered by the entity id so only this role's equipment events
            // arrive; Destroy removes the same three with the same id.
            EvtDispatcher.Register((int)EvtType.EquipWearEquip, OnEquipWearEquip, _logicEntity.Id);
            EvtDispatcher.Register((int)EvtType.EquipTackOffEquip, OnEquipTakeOffEquip, _logicEntity.Id);
            EvtDispatcher.Register((int)EvtType.EquipShowEquipEffect, OnEquipShowEquipEffect, _logicEntity.Id);

            // A distorted role skips hair and its equip bar and shows only the weapon and off-hand
            // listed in the DistortData row for its class and gender; an id of 0 means no item in
            // that slot.
            if (!_logicEntity.Distort)
            {
                AttachHair();
                foreach (var v in _cultureRole.EquipBar.WearEquips())
                {
                    WearEquip(v.Key, v.Value);
                }
            }
            else
            {
                DistortData dData = GetDistortData();
                if (dData.weapon_id != 0)
                {
                    WearDistortEquip(dData.weapon_id);
                }

                if (dData.offHand_id != 0)
                {
                    WearDistortEquip(dData.offHand_id);
                }
            }
        }

        /// <summary>
        /// Builds the model for one worn item and attaches it at the mount EquipWearPosToUnitMount
        /// picks for the current battle state; items with an empty model string or no mapped mount
        /// show nothing, and whatever was on that mount is replaced by AttachPart.
        /// </summary>
        private void WearEquip(EquipWearPos wearPos, Proto.Com.DataIdCount equipDataIdCount)
        {
            EquipData dEquip = DataMgr.Wrapper.EquipHash.GetUnit(equipDataIdCount.data_id);
            if (dEquip.model == string.Empty)
            {
                return;
            }

            UnitMount unitMount = EquipWearPosToUnitMount(wearPos, dEquip, _isBattle, _cultureRole.RoleInfo.classes);
            if (unitMount == UnitMount.None && wearPos != EquipWearPos.Shank)
            {
                return;
            }

            AttachedEquipInfos aei = new AttachedEquipInfos();
            aei.EquipDataIdCount = equipDataIdCount;
            aei.DEquip = dEquip;

            Transform tmp = Utils.GenEquipModel(dEquip, _cultureRole.RoleInfo.gender).transform;
            // The hair is cleared first for any helmet. For the main role, unless the ShowHelmet
            // player preference is 1, the generated helmet is destroyed, the helmet mount emptied
            // and the hair put back, so a missing preference (read as 0) hides the helmet.
            if (wearPos == EquipWearPos.Helmet)
            {
                AttachPart(UnitMount.Hair, null);
                if (_logicEntity.Id == Helper.MainRole.Id)
                {
                    if (PlayerPrefs.GetInt("ShowHelmet") != 1)
                    {
                        UnityEngine.Object.Destroy(tmp.gameObject);
                        AttachPart(UnitMount.Helmet, null);
                        // 重新安装显示头发
                        AttachHair();
                        return;
                    }
                }
            }
            else if (wearPos == EquipWearPos.Shank)
            {
                AttachPart(UnitMount.LeftShank, tmp, aei);
                // A second model is generated because one transform cannot sit under both shank
                // mounts; each gets its own info object.
                AttachPart(UnitMount.RightShank, Utils.GenEquipModel(dEquip, _cultureRole.RoleInfo.gender).transform, new AttachedEquipInfos { EquipDataIdCount = equipDataIdCount, DEquip = dEquip });
                return;
            }

            // 武器特效
            if (wearPos == EquipWearPos.Weapon)
            {
                // When a WeaponTrail row exists for this equip id, the trail prefab is hung under
                // the weapon model's first child (or the model itself if it has none), with start
                // and end marker objects under the trail at the table's local offsets.
                WeaponTrailData weaponTrail = DataMgr.Wrapper.WeaponTrailHash.GetUnit(dEquip.id, false);
                if(weaponTrail != null)
                {
                    Transform parent = tmp;
                    if(parent.childCount > 0) { parent = parent.GetChild(0); }
                    GameObject trailObj = ResourceMgr.Instantiate("Prefabs/Character/WeaponTrail");
                    Vector3 start = new Vector3(weaponTrail.start_x, weaponTrail.start_y, weaponTrail.start_z);
                    Vector3 end = new Vector3(weaponTrail.end_x, weaponTrail.end_y, weaponTrail.end_z);
                    parent.SetParent2(trailObj.transform);
                    GameObject endObj = new GameObject("end");
                    trailObj.transform.SetParent2(endObj.transform);
                    GameObject startObj = new GameObject("start");
                    trailObj.transform.SetParent2(startObj.transform);
                    startObj.transform.localPosition = start;
                    endObj.transform.localPosition = end;

                    var trail = trailObj.GetComponent<WeaponTrail.MeleeWeaponTrail>();
                    if (trail == null)
                    {
                        trail = trailObj.AddComponent<WeaponTrail.MeleeWeaponTrail>();
                    }

                    // The trail takes the prefab's shared renderer material, tinted white at alpha
                    // 0.2, and starts with emission off.
                    Material mat = trailObj.GetComponent<MeshRenderer>().sharedMaterial;
                    trail.Mat = mat;
                    trail.Mat.color = new Color(1, 1, 1, 0.2f);
                    trail.SetTrail(startObj.transform, endObj.transform, 0.1f);
                    trail.Emit = false;
                }
            }

            // Setting the wing flag before the attach hides any weapon or off-hand already sitting
            // on Back2 or Back3.
            if (unitMount == UnitMount.Back)
            {
                EquipWing(true);
            }

            AttachPart(unitMount, tmp, aei);
        }

        /// <summary>
        /// Sets the wing flag and hides Back2 and Back3 parts while a wing is worn, or shows them
        /// again when it is removed; later Back2 and Back3 attaches read the flag in AttachPart.
        /// </summary>
        private void EquipWing(bool bequip)
        {
            _haveWing = bequip;
            ShowPart(UnitMount.Back2, !bequip);
            ShowPart(UnitMount.Back3, !bequip);
        }

        /// <summary>
        /// Receives a ulong equip id, finds its grid in the equip bar (nothing happens if it is
        /// absent), and refreshes the refine effect of the item shown at that wear position with
        /// its current show count. The mount is recomputed with the current battle state.
        /// </summary>
        private void OnEquipShowEquipEffect(object obj)
        {
            if (_logicEntity.Distort)
            {
                return;
            }

            ulong equipID = (ulong)obj;
            Proto.Com.EquipGridInfo pegi = _cultureRole.EquipBar.Get(equipID, false);
            if (pegi != null)
            {
                EquipWearPos ewp = (EquipWearPos)pegi.wear_pos;
                // Armor never has an entry in the attached map, so there is no effect to refresh for
                // it.
                if (ewp == EquipWearPos.Armor) { return; }

                Proto.Com.DataIdCount didc = _cultureRole.EquipBar.GetShowEquipDataIdCount(ewp);

                EquipData dEquip = DataMgr.Wrapper.EquipHash.GetUnit(didc.data_id);
                UnitMount unitMount = EquipWearPosToUnitMount(ewp, dEquip, _isBattle, _cultureRole.RoleInfo.classes);

                // Nothing is refreshed if this mount has no attached entry, for example when the
                // equipment has no model.
                AttachedEquipInfos aei;
                if (!_attachedEquips.TryGetValue(unitMount, out aei)) { return; }
                aei.EquipDataIdCount = _cultureRole.EquipBar.GetShowEquipDataIdCount(ewp);
                ShowEffect(unitMount, aei);

                // Shank items occupy two mounts, so the right shank entry gets the same count and
                // its effect is refreshed too.
                if (unitMount == UnitMount.LeftShank && _attachedEquips.TryGetValue(UnitMount.RightShank, out aei)) { aei.EquipDataIdCount = _cultureRole.EquipBar.GetShowEquipDataIdCount(ewp); ShowEffect(UnitMount.RightShank, aei); }
            }
        }

        /// <summary>
        /// The payload is either an EquipGridTrap or an EquipPosLevel; any other type is ignored,
        /// as are all events while distorted.
        /// </summary>
        private void OnEquipTakeOffEquip(object obj)
        {
            if (_logicEntity.Distort)
            {
                return;
            }

            if (obj is EquipGridTrap)
            {
                MainRoleTackOffEquip(obj as EquipGridTrap);
            }
            else if(obj is Proto.Com.EquipPosLevel)
            {
                RoleTackOffEquip(obj as Proto.Com.EquipPosLevel);
            }           
        }

        /// <summary>
        /// Uses the position and data id carried in the event itself.
        /// </summary>
        private void RoleTackOffEquip(Proto.Com.EquipPosLevel epl)
        {
            EquipData dEquip = DataMgr.Wrapper.EquipHash.GetUnit(epl.data_id);
            TackOffEquip((EquipWearPos)epl.pos, dEquip);
        }

        /// <summary>
        /// Acts only when the grid info in the event has wear_pos 0; the position to clear then
        /// comes from the equip bar's entry for that equip id, and the table row from the role's
        /// equip store.
        /// </summary>
        private void MainRoleTackOffEquip(EquipGridTrap egt)
        {
            if (egt.grid_info.wear_pos == 0)
                {
                    Proto.Com.EquipGridInfo pegi = _cultureRole.EquipBar.Get(egt.grid_info.equip_id, false);
                    EquipData dEquip = _cultureRole.Equips.Get(egt.grid_info.equip_id).GetEquipData();
                    TackOffEquip((EquipWearPos)pegi.wear_pos, dEquip);
                }
        }

        /// <summary>
        /// The payload is the wear position; the shown item for it is read from the equip bar and
        /// then worn in place of whatever that mount held.
        /// </summary>
        private void OnEquipWearEquip(object obj)
        {
            EquipWearPos ewp = (EquipWearPos)obj;
            Proto.Com.DataIdCount didc = _cultureRole.EquipBar.GetShowEquipDataIdCount(ewp);

            if (_logicEntity.Distort)
            {
                return;
            }

            WearEquip(ewp, didc);          
        }

        /// <summary>
        /// Hangs the hair model for the role's hair id on the Hair mount; an unknown id leaves the
        /// mount as it is. Hair is attached without an info object, so it never enters
        /// _attachedEquips.
        /// </summary>
        private void AttachHair()
        {
            HairData dHair = DataMgr.Wrapper.HairHash.GetUnit(_cultureRole.RoleInfo.hair, false);
            if (dHair != null)
            {
                GameObject effect = ResourceMgr.Instantiate("Prefabs/Character/Equip/Hair/" + dHair.model);
                AttachPart(UnitMount.Hair, effect.transform);
            }
        }

        private DistortData GetDistortData()
        {
            int ncareer = _cultureRole.RoleInfo.classes;
            int ngender = _cultureRole.RoleInfo.gender;
            return DataMgr.Wrapper.DistortHash.GetData(ncareer, ngender);
        }

        /// <summary>
        /// Wears a table item that is not on the equip bar: the wear position is the item's first
        /// wear_part and the count is 0, so ShowEffect adds a refine effect only if the
        /// ShowEquipEffectByRefineLV threshold is 0 or less.
        /// </summary>
        private void WearDistortEquip(int equipid)
        {
            EquipData dequip = DataMgr.Wrapper.EquipHash.GetUnit(equipid);
            Proto.Com.DataIdCount didc = new Proto.Com.DataIdCount();
            didc.data_id = equipid;
            didc.count = 0;

            EquipWearPos ewp = (EquipWearPos)dequip.wear_part[0];
            WearEquip(ewp, didc);
        }

        /// <summary>
        /// Replaces the refine effect on a mount. With data id 0 nothing changes, not even an
        /// existing effect. Otherwise the old effect is destroyed and a new one is made only when
        /// the item has a refine_effect name and the count reaches the ShowEquipEffectByRefineLV
        /// value; with a threshold of 5, a count of 4 shows nothing and 5 shows it. The mount must
        /// already be in _attachedEquips, which AttachPart ensures before calling here.
        /// </summary>
        private void ShowEffect(UnitMount mount, AttachedEquipInfos attachedEquipInfos)
        {
            if (attachedEquipInfos.EquipDataIdCount.data_id != 0)
            {
                DestroyEffect(mount);
                EquipData dequip = attachedEquipInfos.DEquip;
                if (string.Empty != dequip.refine_effect)
                {
                    EquipWearPos oper = (EquipWearPos)dequip.wear_part[0];
                    MiscData mdata = DataMgr.Wrapper.MiscHash.GetUnit("ShowEquipEffectByRefineLV");
                    int nlv = mdata.value;

                    if (attachedEquipInfos.EquipDataIdCount.count >= nlv)
                    {
                        // The effect folder is the wear position's enum name without its first
                        // three characters; the effect is hung under the equipment model so it
                        // moves with it.
                        GameObject item = ResourceMgr.Instantiate("Prefabs/FX/Equip/" + oper.ToString().Substring(3) + "/" + dequip.refine_effect);
                        attachedEquipInfos.Part.SetParent2(item.transform);
                        _attachedEquips[mount].Effect = item;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the mount an item occupied: both shank mounts for Shank, otherwise the mapped
        /// mount, restoring hair for a helmet and unhiding Back2 and Back3 for a back item before
        /// the mount is emptied.
        /// </summary>
        private void TackOffEquip(EquipWearPos equipWearPos, EquipData dequip)
        {
            UnitMount unitMount = EquipWearPosToUnitMount(equipWearPos, dequip, _isBattle, _cultureRole.RoleInfo.classes);

            if (equipWearPos == EquipWearPos.Shank)
            {
                AttachPart(UnitMount.LeftShank, null);
                AttachPart(UnitMount.RightShank, null);
            }
            else
            {
                if (unitMount == UnitMount.Helmet)
                {
                    AttachHair();
                }
                if (unitMount == UnitMount.Back)
                {
                    EquipWing(false);
                }
                AttachPart(unitMount, null);
            }
        }

        /// <summary>
        /// Finds the container child named after the mount, destroys its tracked effect and all its
        /// current children, then hangs the new part there. A null part clears the mount and drops
        /// its entry; a part without info stays untracked. Tracked Back2 and Back3 parts start
        /// hidden while a wing is worn. If the container has no such child, nothing is attached or
        /// recorded.
        /// </summary>
        public void AttachPart(UnitMount mount, Transform part, AttachedEquipInfos aei = null)
        {
            string mountStr = mount.ToString();
            Transform newMountTF = _modelTF.Find(mountStr);
            DestroyEffect(mount);

            Utils.DestroyChilds(newMountTF);
            if (null != newMountTF)
            {
                if (null != part)
                {
                    newMountTF.SetParent2(part);

                    if (aei != null)
                    {
                        aei.Part = part;
                        if (!_attachedEquips.ContainsKey(mount))
                        {
                            _attachedEquips.Add(mount, aei);
                        }
                        else
                        {
                            _attachedEquips[mount] = aei;
                        }

                        ShowEffect(mount, aei);

                        if (mount == UnitMount.Back2 || mount == UnitMount.Back3)
                        {
                            part.gameObject.SetActive(!_haveWing);
                        }
                    }
                }
                else
                {
                    _attachedEquips.Remove(mount);
                }
            }
        }

        /// <summary>
        /// Destroys and clears the effect recorded for a mount; untracked mounts and mounts without
        /// an effect are left alone.
        /// </summary>
        private void DestroyEffect(UnitMount mount)
        {
            if (_attachedEquips.ContainsKey(mount) && _attachedEquips[mount].Effect != null)
            {
                GameObject.Destroy(_attachedEquips[mount].Effect);
                _attachedEquips[mount].Effect = null;
            }
        }

        /// <summary>
        /// Outside battle the weapon goes to Back2 unless classes is 2, and the off-hand to Back3
        /// unless classes is 2 or 5. In battle, or for those classes, the equip's configured mount
        /// is used, with 38 turned into RightHand for a weapon and 37 into LeftHand for an
        /// off-hand. Shank maps to LeftShank, and positions not listed, such as Armor, give None.
        /// </summary>
        public static UnitMount EquipWearPosToUnitMount(EquipWearPos ewp, EquipData dequip, bool isBattle, int classes)
        {
            switch (ewp)
            {
                case EquipWearPos.Weapon:
                    if ((isBattle == false) && (classes != 2))
                    {
                        return UnitMount.Back2;
                    }
                    return dequip.mount == 38 ? UnitMount.RightHand : (UnitMount)dequip.mount;
                case EquipWearPos.OffHand:
                    if ((isBattle == false) && (classes != 5) && (classes != 2))
                    {
                        return UnitMount.Back3;
                    }
                    return dequip.mount == 37 ? UnitMount.LeftHand : (UnitMount)dequip.mount;
                case EquipWearPos.Helmet:
                    return UnitMount.Helmet;
                case EquipWearPos.LeftArm:
                    return UnitMount.LeftArm;
                case EquipWearPos.RightArm:
                    return UnitMount.RightArm;
                case EquipWearPos.Back:
                    return UnitMount.Back;
                case EquipWearPos.Shank:
                    return UnitMount.LeftShank;
                default:
                    return UnitMount.None;
            }
        }

        /// <summary>
        /// Leaving battle moves the weapon from its hand mount to Back2 and, unless classes is 5,
        /// the off-hand to Back3, matching the out-of-battle mapping; classes 2 keeps everything in
        /// place. With a wing worn, both back parts are then hidden.
        /// </summary>
        public void IsBattleOff()
        {
            _isBattle = false;
            if (_cultureRole.RoleInfo.classes == 2)
            {
                return;
            }

            UnitMount weapon = FindHandMount(EquipWearPos.Weapon);
            ChangeMount(weapon, UnitMount.Back2);
            if (_cultureRole.RoleInfo.classes != 5)
            {
                UnitMount offhand = FindHandMount(EquipWearPos.OffHand);
                ChangeMount(offhand, UnitMount.Back3);
            }
            if (_haveWing)
            {
                ShowPart(UnitMount.Back2, _isBattle);
                ShowPart(UnitMount.Back3, _isBattle);
            }
        }

        /// <summary>
        /// Returns the configured mount of the first tracked item whose first wear_part equals the
        /// position, or None when no such item is tracked.
        /// </summary>
        private UnitMount FindHandMount(EquipWearPos ewp)
        {
            foreach (var v in _attachedEquips)
            {
                if (v.Value.DEquip.wear_part[0] == (int)ewp)
                {
                    return (UnitMount)v.Value.DEquip.mount;
                }
            }
            return UnitMount.None;
        }

        /// <summary>
        /// Entering battle moves Back2 and Back3 items to their configured mounts, then makes the
        /// RightHand and LeftHand parts active again, since parts hidden on the back by a wing keep
        /// that state when moved.
        /// </summary>
        public void IsBattleOn()
        {
            _isBattle = true;
            if (_cultureRole.RoleInfo.classes == 2)
            {
                return;
            }

            if (_attachedEquips.ContainsKey(UnitMount.Back2))
            {
                ChangeMount(UnitMount.Back2, (UnitMount)_attachedEquips[UnitMount.Back2].DEquip.mount);
            }
            if (_attachedEquips.ContainsKey(UnitMount.Back3))
            {
                ChangeMount(UnitMount.Back3, (UnitMount)_attachedEquips[UnitMount.Back3].DEquip.mount);
            }

            ShowPart(UnitMount.RightHand, _isBattle);
            ShowPart(UnitMount.LeftHand, _isBattle);
        }

        /// <summary>
        /// Sets the active state of a tracked part; untracked mounts are skipped.
        /// </summary>
        private void ShowPart(UnitMount unitMount, bool show)
        {
            if (_attachedEquips.ContainsKey(unitMount))
            {
                _attachedEquips[unitMount].Part.gameObject.SetActive(show);
            }
        }

        /// <summary>
        /// Moves a tracked part and its entry from one mount to another, effect included since it
        /// hangs under the part. It acts only when the source transform exists and has children;
        /// then the source must be tracked and the target untracked, or the dictionary indexer or
        /// Add throws. If the target transform is missing, nothing moves.
        /// </summary>
        private void ChangeMount(UnitMount sourceMount, UnitMount targetMount)
        {
            string sourceMountStr = sourceMount.ToString();
            Transform sourceMountTF = _modelTF.Find(sourceMountStr);
            if (null != sourceMountTF && sourceMountTF.childCount != 0)
            {
                AttachedEquipInfos aei = _attachedEquips[sourceMount];

                string targetMountStr = targetMount.ToString();
                Transform targetMountTF = _modelTF.Find(targetMountStr);
                if (null != targetMountTF)
                {
                    targetMountTF.SetParent2(aei.Part);
                    _attachedEquips.Remove(sourceMount);
                    _attachedEquips.Add(targetMount, aei);
                }
            }
        }

        /// <summary>
        /// Removes the three subscriptions from Init with the same entity id, which is read before
        /// _logicEntity is cleared; the attached models themselves are not destroyed here.
        /// </summary>
        public void Destroy()
        {
            EvtDispatcher.Remove((int)EvtType.EquipWearEquip, OnEquipWearEquip, _logicEntity.Id);
            EvtDispatcher.Remove((int)EvtType.EquipTackOffEquip, OnEquipTakeOffEquip, _logicEntity.Id);
            EvtDispatcher.Remove((int)EvtType.EquipShowEquipEffect, OnEquipShowEquipEffect, _logicEntity.Id);
            _logicEntity = null;
            _cultureRole = null;
            _attachedEquips.Clear();
        }
    }
}
