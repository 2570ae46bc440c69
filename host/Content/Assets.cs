/*
 * Holds the shared ScriptableObjects in static fields and builds them all in Create, inside the
 * scope returned by Engine.Assets(). Create first makes the input channels, settings, pools and
 * event channels, then calls the partial Create methods in a fixed order. The other parts of the
 * class fill those methods and read fields set before them, as CreateUI reads WorldState and
 * GameSettings. Each call to Create puts new instances in these fields, and anything still holding
 * an older instance keeps it.
 */
using NorraVan.Game.AI;
using NorraVan.Game.ChannelSystem.Channels;
using NorraVan.Game.Data;
using Qualador.Library.ChannelSystem.Channels;
using UnityEngine;

namespace NorraVan.Host.Content
{
    /// <summary>
    /// The project's shared assets (ScriptableObjects and prefabs), made anew for each run. Each
    /// part of the content adds its own in its Assets.&lt;Part&gt;.cs.
    /// </summary>
    public static partial class Assets
    {
        /// <summary>
        /// These statics are null until Create has run, and other parts and the scene builders read
        /// them.
        /// </summary>
        public static WorldState WorldState;
        public static PoolSystems PoolSystems;
        public static GameSettings GameSettings;
        public static PlayerInputChannel PlayerInput;
        public static UIInputChannel UIInput;

        // Channels, named for what they carry.
        public static StringChannel Notification;
        public static UnitChannel DirectHit;
        public static UnitPositionChannel Hit;
        public static WeaponChannel WeaponEquipped;
        public static PowerUpChannel PowerUpOffered;
        public static VoidChannel OpenAbilityPanel;
        public static TalentDefinitionChannel TalentLearned;
        public static UnitChannel TargetChanged;
        public static VoidChannel TargetLost;
        public static VoidChannel PlayerDeath;
        public static DamageChannel PlayerDealtDamage;
        public static DamageChannel KillingBlow;
        public static VoidChannel PlayerDealtCriticalDamage;
        public static UnitEffectChannel StackApplied;
        public static Vector3Channel SlamAttack;
        public static FloatChannel AddAftershockTime;
        public static VoidChannel DodgeStarted;
        public static VoidChannel DodgeFinished;
        public static RelativeDirectionChannel AttackInFront;

        public static void Create()
        {
            // The scope is disposed only after every partial Create method has returned, so
            // everything they build is made inside it.
            using (Engine.Assets())
            {
                PlayerInput = Kit.Asset<PlayerInputChannel>("PlayerInput");
                UIInput = Kit.Asset<UIInputChannel>("UIInput");
                GameSettings = Kit.Asset<GameSettings>("GameSettings");
                PoolSystems = Kit.Asset<PoolSystems>("PoolSystems");
                Notification = Kit.Asset<StringChannel>("Notification");
                DirectHit = Kit.Asset<UnitChannel>("DirectHit");
                Hit = Kit.Asset<UnitPositionChannel>("Hit");
                WeaponEquipped = Kit.Asset<WeaponChannel>("WeaponEquipped");
                PowerUpOffered = Kit.Asset<PowerUpChannel>("PowerUpOffered");
                OpenAbilityPanel = Kit.Asset<VoidChannel>("OpenAbilityPanel");
                TalentLearned = Kit.Asset<TalentDefinitionChannel>("TalentLearned");
                TargetChanged = Kit.Asset<UnitChannel>("TargetChanged");
                TargetLost = Kit.Asset<VoidChannel>("TargetLost");
                PlayerDeath = Kit.Asset<VoidChannel>("PlayerDeath");
                PlayerDealtDamage = Kit.Asset<DamageChannel>("PlayerDealtDamage");
                KillingBlow = Kit.Asset<DamageChannel>("KillingBlow");
                PlayerDealtCriticalDamage = Kit.Asset<VoidChannel>("PlayerDealtCriticalDamage");
                StackApplied = Kit.Asset<UnitEffectChannel>("StackApplied");
                SlamAttack = Kit.Asset<Vector3Channel>("SlamAttack");
                AddAftershockTime = Kit.Asset<FloatChannel>("AddAftershockTime");
                DodgeStarted = Kit.Asset<VoidChannel>("DodgeStarted");
                DodgeFinished = Kit.Asset<VoidChannel>("DodgeFinished");
                AttackInFront = Kit.Asset<RelativeDirectionChannel>("AttackInFront");
                // StackApplied is created above, so WorldState's _onStackApplied gets a live
                // channel. Moving this line above it would store null.
                WorldState = Kit.Asset<WorldState>("WorldState").Set("_onStackApplied", StackApplied);

                // Order matters: talents before the player (its storage), the player before the
                // scenes that place it, enemies before the levels that spawn them.
                CreateTalents();
                CreatePlayer();
                // CreateUI uses WorldState and GameSettings, which are both set above.
                CreateUI();
                CreateEnemies();
                CreateHub();
                CreateInvasion();
            }
        }

        /// <summary>
        /// If no part implements a partial void method, the compiler drops it along with its call,
        /// and Create still builds the remaining content.
        /// </summary>
        static partial void CreateTalents();
        static partial void CreatePlayer();
        static partial void CreateUI();
        static partial void CreateEnemies();
        static partial void CreateHub();
        static partial void CreateInvasion();
    }
}
