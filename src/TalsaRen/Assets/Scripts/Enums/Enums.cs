/*
 * Enums for player movement and character animation states, gender, item categories, socketing
 * filters and sort order.
 */
namespace TalsaRen.Assets.Scripts.Enums
{
    public enum PlayerState
    {
        Idle,
        Walk,
        Run,
        Air,
        StartJump,
        EndJump
    }
    public enum CharacterStateEnum
    {
        IdleStarted,
        IdleInProgress,
        IdleLongStared,
        InAirStarted,
        InAir,
        LandingStarted,
        LandingInProgress,
        IsMovingStarted,
        IsMoving,
        JumpStarted
    }

    [System.Serializable]
    public enum Gender
    {
        HumanMale,
        HumanFemale,
        OrcMale,
        All
    }

    public enum ItemCategory
    {
        Item,
        Skin
    }

    /// <summary>
    /// All is 0 here, whereas in Gender All is the last member, 3.
    /// </summary>
    public enum SocketingType
    {
        All,
        CanBeInSocket,
        NotCanBeInSocket
    }

    /// <summary>
    /// None has value 0, so an unset OrderType field defaults to it.
    /// </summary>
    public enum OrderType
    {
        None,
        Ascending,
        Descending
    }
}
