/*
 * Small value structs that bundle values to pass together: an objective with a number, a unit with
 * position and direction, an effect kind with a stack amount, and a unit with an effect
 * definition.
 */
using CodeMonkey.Utils;
using NorraVan.Game.AI;
using NorraVan.Game.Combat.Effects;
using NorraVan.Game.Data;
using NorraVan.Game.Data.Objectives;
using UnityEngine;

namespace NorraVan.Game.ChannelSystem.Types
{
    public struct ObjectiveValue
    {
        public Objective Objective;
        public float Value;
    }

    public struct UnitPosition
    {
        public Unit Unit;
        public Vector3 Position;
        public Vector3 Direction;
    }

    public struct RelativeDirection
    {
        public Vector3 Position;
        public Vector3 Direction;
    }

    public struct Stacks
    {
        public StackableEffect Effect;
        public int Amount;
    }

    public struct UnitEffect
    {
        public Unit Unit;
        public EffectDefinition Effect;
    }
}
