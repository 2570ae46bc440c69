/*
 * Plain data types for gameplay: Bezier path and free-space search settings, eight offset
 * directions, stacking modes, stat increases and follower entries; the [Serializable] ones can be
 * edited in the Unity inspector.
 */
using System;
using UnityEngine;

namespace NorraVan
{
    public struct BezierPathCreatorSettings
    {
        public int NumberOfPoints;
        public float ControlHeight;
        public float ControlLerp;
    }

    public struct FreeSpaceDetectionSettings
    {
        public float MinRange;
        public float MaxRange;
        public float RequiredSpace;
        public int NumberOfPositions;
    }

    /// <summary>
    /// Members run clockwise from Front; Unity saves enum fields such as Follower.Offset by integer
    /// value, so reordering members changes saved data.
    /// </summary>
    public enum OffsetPosition
    {
        Front,
        FrontRight,
        Right,
        BehindRight,
        Behind,
        BehindLeft,
        Left,
        FrontLeft
    };
}

namespace NorraVan.Game.Data
{
    public enum StackType
    {
        Refresh,
        IndividualTtl,
    }

    [Serializable]
    public struct StatIncrease
    {
        public float MaxHealth;
        public float BaseDamage;
        public float AbilityPower;
        public float PhysicalPower;
    }

    [Serializable]
    public struct Follower
    {
        public AI.Unit Unit;
        public OffsetPosition Offset;
    }

    public enum SkillAimType
    {
        None,
        Direction,
        Area,
        Target
    }
}
