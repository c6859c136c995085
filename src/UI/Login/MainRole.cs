/*
 * Display model for a role on the login screens. Init builds a Role from class and gender, then
 * Clothing creates equipment and hair parts and records them by mount through AddPart. When the
 * base Entity creates the model, OnModelCreate swaps in _clothes if it is set, attaches each
 * recorded part under the node named after its mount, and applies any stored animator controller.
 * OnModelPath picks the body prefab from the clothes equipment with gender adjusted, and OnDestroy
 * destroys _clothes and the recorded parts.
 */
using System.Collections.Generic;
using UnityEngine;

using Lannono.Logic;
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using Lannono.DataMgr;
using Lannono.Base;
using Lannono.View.Fight;
using Lannono.Proto.CS;
using Lannono.Proto.FM;
using Lannono.Proto.Com;
using Role = Lannono.Logic.Culture.Role;

namespace Lannono.UI.Login
{
	public class MainRole : Entity
	{
		protected Role _role;
		//服装部件
		protected Transform _clothes = null;
		/// <summary>
		/// One part per mount. AddPart keeps the first part for a mount and ignores later ones,
		/// though it still parents those to this transform.
		/// </summary>
		private Dictionary <UnitMount, Transform> _mounts = new Dictionary<UnitMount, Transform>();
		private RuntimeAnimatorController _rac = null;

		private Animator _animator;
		protected override void OnModelCreate()
		{
			base.OnModelCreate();

			//衣服
			if (_clothes != null)
			{
				// When _clothes is set, the model built from OnModelPath is thrown away and
				// _clothes takes its place.
				DestroyImmediate(ModelTf.gameObject);
				ModelTf = _clothes;
				Utils.SetParent(transform, ModelTf);
			}

			foreach(KeyValuePair<UnitMount, Transform> pair in _mounts)
			{
				AttachPart(pair.Key, pair.Value);
			}

			// Looked up after the swap, so the animator belongs to the model that is actually
			// shown.
			_animator = ModelTf.GetComponent<Animator>();
			if (_rac != null)
			{
				_animator.runtimeAnimatorController = _rac;
			}

			ModelTf.localScale = Vector3.one;
		}

		public Animator GetAnimator()
		{
			return _animator;
		}

		//Init dataID、性别、发型modelpath、服装
		public virtual void Init(int dataId,int gender,int hair,ICollection<EquipGridInfo> equips = null)
		{
			// The Role carries only class and gender here. OnModelPath relies on its ModelName and
			// IsMale.
			_role = new Role{RoleInfo = new RoleInfo{classes = dataId, gender = gender}};
			Clothing(equips,gender,hair);
		}

        protected override string OnModelPath()
        {
			int clothes = _role.EquipBar.Clothes();
			string path = "Character/Role/" + _role.ModelName();
			if(clothes != 0)
			{
				EquipData data = DataMgr.Wrapper.EquipHash.GetUnit(clothes);
				if(_role.IsMale())
				{
					path = "Character/Role/" + data.model;
				}
				else
				{
					// Turns the model name into its female form. "female" first becomes "male",
					// then every "male" becomes "female", so both "x_male" and "x_female" end as
					// "x_female".
					path = "Character/Role/" + data.model.Replace("female", "male").Replace("male", "female");
				}	
			}
            return path;
        }

        protected void AddPart(UnitMount mount, Transform part)
		{
			Utils.SetParent(transform, part);
			if (_mounts.ContainsKey(mount))
			{
				return;
			}
			else
			{
				_mounts.Add(mount, part);
			}
		}
		private void AttachPart(UnitMount mount, Transform part)
		{
			string name = mount.ToString();

			// Checks each direct child for its own child named after the mount, for example Hair.
			// The part goes under the first match and stays where it is if nothing matches.
			for(int i=0; i<transform.childCount; ++i)
			{
				Transform child = transform.GetChild(i).Find(name);
				if (child != null)
				{
					Utils.SetParent(child, part);
					return;
				}
			}
		}

        protected void Clothing(ICollection<EquipGridInfo> equips,int sex,int hair)
		{
			//加载发型
			HairData hd = DataMgr.Wrapper.HairHash.GetUnit(hair);
			bool showHelmetEquip = false;

            //遍历装备栏 加载已装备的装备 显示模型
            foreach (EquipGridInfo info in equips ?? new EquipGridInfo[0])
			{
				if(_role!=null&&_role.Equips!=null)
				{
					Equip equip = _role.Equips.Get(info.equip_id);
					EquipData data = equip.GetEquipData();
					// Weapons are left out of this display.
					if (info.wear_pos == (int)(EquipWearPos.EquipWearPosWeapon))
					{
						continue;
					}
					if (data.mount != 0)
					{
						GameObject go = Lannono.View.Base.Utils.GenEquipModel(data, sex);
						if (data.refine_effect != string.Empty)
						{
							EquipWearPos wPos = (EquipWearPos)data.wear_part[0];
							// The effect appears only if some refine record reaches the configured
							// level. The first record that qualifies adds it and ends the loop.
							int refineLv = DataMgr.Wrapper.MiscHash.GetUnit("ShowEquipEffectByRefineLV").value;
							foreach (var r in equip.EquipSpecInfo.refine_infos)
							{
								if (r.level >= refineLv)
								{
									// Substring(3) drops the first three characters of the
									// wear-position enum name to form the effect folder.
									GameObject effect = Lannono.Base.ResourceMgr.Instantiate("Prefabs/FX/Equip/" + wPos.ToString().Substring(3) + "/" + data.refine_effect);
									Utils.SetParent(go.transform, effect.transform);
									break;
								}
							}
						}
						if (go != null)
						{
							if (data.mount == (int)UnitMount.Helmet)
							{
								showHelmetEquip = true;
								// Only the player's own role honours the ShowHelmet setting. When
								// it is not 1, the helmet is destroyed and hair is loaded instead.
								if (_role.Id == Helper.MainRole.Id)
								{
									showHelmetEquip = PlayerPrefs.GetInt("ShowHelmet") == 1;
									if (!showHelmetEquip)
									{
										DestroyImmediate(go);
										continue;
									}
								}
							}
							if (info.wear_pos == (int)(EquipWearPos.EquipWearPosWearLeftHand))
							{
								AddPart(UnitMount.LeftArm, go.transform);
							}
							else if (info.wear_pos == (int)(EquipWearPos.EquipWearPosWearRightHand))
							{
								AddPart(UnitMount.RightArm, go.transform);
							}
							else
							{
								// Shoulder pieces are generated a second time for the matching
								// shank mount, so one item yields two parts.
								if (data.mount == (int)UnitMount.ShoulderRight)
								{
									AddPart(UnitMount.RightShank, Lannono.View.Base.Utils.GenEquipModel(data, sex).transform);
								}
								else if (data.mount == (int)UnitMount.ShoulderLeft)
								{
									AddPart(UnitMount.LeftShank, Lannono.View.Base.Utils.GenEquipModel(data, sex).transform);
								}
								AddPart((UnitMount)data.mount, go.transform);
							}
						}
					}
                }
            }
			// Hair is added only when no helmet is shown.
			if (!showHelmetEquip)
			{
				Transform hair1 = Lannono.Base.ResourceMgr.Instantiate("Prefabs/Character/Equip/Hair/" + hd.model).transform;
				AddPart(UnitMount.Hair, hair1);
			}
		}
		public void SetAnimator(RuntimeAnimatorController rac)
		{
			_rac = rac;
		}

        public override void OnDestroy()
        {
            base.OnDestroy();

			if (_clothes != null)
			{
				DestroyImmediate(_clothes.gameObject);
			}
			if (_mounts.Count > 0)
			{
				foreach (KeyValuePair<UnitMount, Transform> pair in _mounts)
				{
					Destroy(pair.Value);
				}
			}
        }
	}
}
