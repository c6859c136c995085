/*
 * Models any role on the client and resolves its career data, gender and model names from RoleInfo
 * when present, otherwise from SocialInfo.
 */
using Lannono.DataMgr;
using Lannono.Net;
using Lannono.Proto;
using CS = Lannono.Proto.CS;
using Lannono.Proto.Com;
using Lannono.Proto.FM;

namespace Lannono.Logic.Culture
{
    public class Role : Unit
    {
        public EquipHash Equips { get; set; }
        public EquipBarHash EquipBar { get; set; }
        public SkillHash Skills { get; set; }
        public ComboSkillBarHash ComboSkillBar { get; set; }
        public NormalSkillBarHash NomalSkillBar { get; set; }
        public ItemSkillBarHash ItemSkillBar { get; set; }
        public SocialInfo SocialInfo { get; set; }
        public PetHash Pets { get; set; }

        /// <summary>
        /// Equips is built before EquipBar, and Skills before the three skill bars, because each
        /// bar is handed the collection it draws from.
        /// </summary>
        public void Init(ulong id)
        {
            base.Init(id);
            Equips = new EquipHash(id);
            EquipBar = new EquipBarHash(id, Equips);
            Pets = new PetHash(id);

            Skills = new SkillHash(id);
            ComboSkillBar = new ComboSkillBarHash(id, Skills);
            NomalSkillBar = new NormalSkillBarHash(id, Skills);
            ItemSkillBar = new ItemSkillBarHash(id, Skills);
        }

        /// <summary>
        /// 职业数据
        /// </summary>
        /// <returns></returns>
        public override ClassesData Data()
        {
            // RoleInfo takes priority over SocialInfo, and with neither set the result is null.
            // ModelName and AnimatorControllerName read the result without a null check, so they
            // need one of the two to be set.
            if (RoleInfo != null)
                return DataMgr.Wrapper.Career.GetUnit(RoleInfo.classes, true);
            if (SocialInfo != null)
                return DataMgr.Wrapper.Career.GetUnit(SocialInfo.career, true);
            return null;
        }

        public override bool IsMale()
        {
            if (RoleInfo != null)
                return RoleInfo.gender == (int)CS.GenderType.MALE;
            // Without RoleInfo, a role that also lacks SocialInfo counts as male.
            return SocialInfo == null || SocialInfo.gender == (int)CS.GenderType.MALE;
        }

        public override bool IsChar()
        {
            // The career lookup runs with its log flag off, and a missing career row gives false.
            if (RoleInfo != null)
                return DataMgr.Wrapper.Career.GetUnit(RoleInfo.classes, false) != null;
            return SocialInfo != null && DataMgr.Wrapper.Career.GetUnit(SocialInfo.career, false) != null;
        }

        public override string ModelName()
        {
            ClassesData data = Data();
            string strModel = data.model;
            if (!IsMale())
            {
                // For a female role, every "male" in the career model name is replaced, so
                // "hero_male" becomes "hero_female".
                strModel = data.model.Replace("male", "female");

            }

            return strModel;
        }

        public override string AnimatorControllerName()
        {
            string anim = string.Empty;
            ClassesData data = Data();
            if (data.animator_controller != 0)
            {
                // Borrows the model name of the first role whose career data id equals
                // animator_controller. A value of 0, or no such role, gives an empty string.
                Role other = RoleHash.Get(data.animator_controller);
                if (other != null)
                    anim = other.ModelName();
            }
            return anim;
        }
    }
}
