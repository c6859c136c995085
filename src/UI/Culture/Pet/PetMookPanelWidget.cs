/*
 * Shows the details of one pet, picked by data id. Awake binds the text fields by child path. Each
 * assignment to Id redraws them at once from the PetHash table, so Id should only be set after
 * Awake has run.
 */
using Lannono.Base;
using Lannono.DataMgr.Wrapper;
using Lannono.Logic.Culture;
using Lannono.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Lannono.UI.Culture.Pet
{
    public class PetMookPanelWidget : Widget<PetMookPanelWidget>
    {
        private ulong _id;
        private Text txtPetDesc;
        private Text txtPetDescVal;
        private Text txtPetGain;
        private Text txtPetGainVal;
        private Text txtPeFeature;
        private Text txtPeFeatureVal;
        private Text txtPetName;
        private Text txtPetPower;

        public ulong Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnRefresh();
            }
        }

        public override void Awake()
        {
            txtPetDesc = Base.Utils.FindComponent<Text>(transform, "txtPetDesc");
            // Value texts are children of their label texts, hence the two-level paths.
            txtPetDescVal = Base.Utils.FindComponent<Text>(transform, "txtPetDesc/txtPetDescVal");
            txtPetGain = Base.Utils.FindComponent<Text>(transform, "txtPetGain");
            txtPetGainVal = Base.Utils.FindComponent<Text>(transform, "txtPetGain/txtPetGainVal");
            txtPeFeature = Base.Utils.FindComponent<Text>(transform, "txtPeFeature");
            txtPeFeatureVal = Base.Utils.FindComponent<Text>(transform, "txtPeFeature/txtPeFeatureVal");
            txtPetName = Base.Utils.FindComponent<Text>(transform, "txtPetName");
            txtPetPower = Base.Utils.FindComponent<Text>(transform, "txtPetPower");
        }

        protected override void OnRefresh()
        {
            var pd = DataMgr.Wrapper.PetHash.GetUnit((int)Id, false);
            // An id with no PetHash entry returns early and leaves whatever text was shown before.
            if (pd == null)
                return;
            txtPetDescVal.text = Language.GetStr(pd.desc);
            // Gain and feature are shown as stored, without going through Language.GetStr as the
            // name and description do.
            txtPetGainVal.text = pd.gain;
            txtPeFeatureVal.text = pd.feature;
            txtPetName.text = Language.GetStr(pd.name);
            var ped = PetEvolutionHash.GetUnit(pd.id, false);
            // A pet counts as evolvable when PetEvolutionHash has an entry keyed by its id.
            txtPetPower.text = ped != null ? Language.GetStr("可进化") : Language.GetStr("不可进化"); 
        }
    }
}
