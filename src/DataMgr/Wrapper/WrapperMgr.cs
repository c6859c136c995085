/*
 * Rebuilds every static data table in a fixed order. Each table's Load calls Read, which finds the
 * table's JSON text under Resources/Data and deserializes it into a list of rows. The table then
 * indexes those rows in its own DataHash, DataMultiHash or Dictionary. Load must finish before
 * lookups return table rows, because until then each table holds the empty container its field
 * starts with.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Lannono.DataMgr.Wrapper
{
    /// <summary>
    /// Loads every data table from its file Resources/Data/&lt;table&gt;: a JSON array of rows whose
    /// property names are the row fields.
    /// </summary>
    public static class WrapperMgr
    {
        /// <summary>
        /// IncludeFields makes System.Text.Json fill public fields as well as properties. Without
        /// it, row fields such as id or count would stay at their defaults. Name matching stays
        /// case-sensitive, because PropertyNameCaseInsensitive is left false.
        /// </summary>
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Loading again rebuilds every table from its file.
        /// </summary>
        public static void Load()
        {
            // The calls run one after another with no catch. When Read throws, the shown tables
            // have already swapped in a new, empty container, so the failing table is left empty.
            // Tables earlier in the list are rebuilt, and tables later in the list keep their old
            // rows.
            Language.Load();
            MiscHash.Load();
            DirHash.Load();
            DistortHash.Load();
            Career.Load();
            HairHash.Load();
            MiscRoleModelHash.Load();
            LoadingTipsHash.Load();
            ServerLevelHash.Load();
            ServerOpenDateHash.Load();
            ExpHash.Load();
            SensitiveWords.Load();
            AudioHash.Load();
            UiEffectHash.Load();
            UIFX.Load();
            EffectHash.Load();

            ItemHash.Load();
            EquipHash.Load();
            EquipDurableHash.Load();
            EquipUpgradeHash.Load();
            WingUpgradeHash.Load();
            AmuletUpgradeHash.Load();
            SuitHash.Load();
            RefineUpgradeHash.Load();
            RefineDecomposeHash.Load();
            RefineEquipModelPos.Load();
            ItemComposeHash.Load();
            DropHash.Load();
            PetHash.Load();
            PetEvolutionHash.Load();
            ClassesPointHash.Load();

            SkillHash.Load();
            SkillComboHash.Load();
            SkillTreeHash.Load();
            CultiveCommSkillUpHash.Load();
            CultiveAttackSkillUpHash.Load();
            PhaseHash.Load();
            PhaseTrailHash.Load();
            BuffHash.Load();
            BuffRangeHash.Load();
            GroupColorHash.Load();
            WeaponTrailHash.Load();

            SceneHash.Load();
            LayoutHash.Load();
            SceneReviveHash.Load();
            Portals.Load();
            MapData.Load();
            Points.Load();
            RefresherHash.Load();
            TriggerHash.Load();
            NpcHash.Load();
            MonsterHash.Load();
            MonsterColliderHash.Load();
            MonsterHeadHash.Load();

            DialogHash.Load();
            DialogOptions.Load();
            GuideHash.Load();
            StoryHash.Load();
            StoryPiecesHash.Load();
            TipHash.Load();
            QuestHash.Load();
            QuestGuideData.Load();
            QuestActiveAward.Load();

            PlayingHash.Load();
            PlayingActionHash.Load();
            PlayingActionChainHash.Load();
            PlayingAutoHash.Load();
            PlayingMapHash.Load();
            PlayingMatchingLvHash.Load();
            PlayingTriesLimit.Load();

            MailContentHash.Load();
            GuildHash.Load();
            GuildQuestHash.Load();
            EmojiPath.Load();
            MotionButtonData.Load();
            GeneralShopHash.Load();
            SpecialShopHash.Load();
            ShopHash.Load();

            WelfareDaily.Load();
            WelfarePhase.Load();
            WelfareLotto.Load();
            WelfareGrowthFund.Load();
            WelfareShop.Load();
            PhasePray.Load();
        }

        /// <summary>
        /// The rows of the data file Resources/Data/&lt;name&gt;.
        /// </summary>
        internal static List<T> Read<T>(string name)
        {
            // Resources.Load takes a path relative to a Resources folder and without the file
            // extension, so "Data/" + "SkillHash" finds the TextAsset Data/SkillHash.
            TextAsset asset = Resources.Load<TextAsset>("Data/" + name);
            if (asset == null)
            {
                // A missing file is reported by name and ends the whole Load at this table.
                throw new InvalidOperationException("data file Data/" + name + " not found");
            }
            // Deserialize throws JsonException on malformed text or on values that do not fit the
            // field types. An empty array gives an empty list, and so an empty table.
            return JsonSerializer.Deserialize<List<T>>(asset.text, _options);
        }
    }
}
