using System;
using System.Reflection;
using NorraVan.Game.AI;
using NorraVan.Game.Gameplay.VFX;
using NorraVan.Game.Managers;
using NorraVan.Game.Player;
using NorraVan.Game.Stats;
using NorraVan.Host.Content;
using UnityEngine;

namespace NorraVan.Tests
{
    /// <summary>
    /// Helpers for tests that build the few objects they need directly with the stand-ins.
    /// </summary>
    public static class TestKit
    {
        /// <summary>Runs frames for the given seconds, calling each (if given) after every frame.</summary>
        public static void Run(float seconds, Action each = null)
        {
            for (float t = 0; t < seconds; t += Engine.FrameTime)
            {
                Engine.Step();
                each?.Invoke();
            }
        }

        /// <summary>An inactive object: its components wake on SetActive(true), after their fields are set.</summary>
        public static GameObject Off(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>Calls a method by name (non-public and base-class ones included).</summary>
        public static object Call(this object target, string method, params object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                       BindingFlags.DeclaredOnly;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetMethod(method, flags);
                if (info != null) return info.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }

            throw new MissingMethodException(target.GetType().Name, method);
        }

        /// <summary>Live stats, awake with full health.</summary>
        public static UnitStats Stats(float maxHealth, float power = 0f)
        {
            var go = Off("stats");
            var stats = go.Add<UnitStats>();
            stats.MaxHealth.UpdateBaseValue(maxHealth);
            stats.PhysicalPower.UpdateBaseValue(power);
            stats.AbilityPower.UpdateBaseValue(power);
            go.SetActive(true);
            return stats;
        }

        /// <summary>A world state with a sleeping player avatar (stats and talents set, nothing awake).</summary>
        public static WorldState World(UnitStats stats = null)
        {
            var go = Off("player");
            var avatar = go.Add<PlayerAvatar>().Set("_talents", go.Add<PlayerTalents>()).Set("_stats", stats);
            var world = Kit.Asset<WorldState>("world");
            world.IntroducePlayer(avatar);
            return world;
        }

        /// <summary>A started VFXManager whose status indicators and dash effects are plain objects.</summary>
        public static VFXManager Vfx(WorldState world = null)
        {
            StatusIndicator indicator;
            GameObject trail;
            DetachedFollowingObject dash;
            using (Engine.Assets())
            {
                indicator = new GameObject("indicator").Add<StatusIndicator>();
                trail = new GameObject("trail");
                dash = new GameObject("dash").Add<DetachedFollowingObject>();
            }

            var go = Off("vfx");
            var vfx = go.Add<VFXManager>().Set("_burnVFX", indicator).Set("_bleedVFX", indicator)
                .Set("_conduitVFX", indicator).Set("_worldState", world).Set("_dash", dash).Set("_dashTrail", trail);
            go.SetActive(true);
            Engine.Step();
            return vfx;
        }
    }
}
