/*
 * Enumerates milestone and quest states, and the result codes for accepting a quest or claiming a
 * milestone.
 */
namespace GooglePlayGames.BasicApi.Quests
{
    /// <summary>
    /// MilestoneState and QuestState start at 1, so a default or zero value matches no named
    /// member.
    /// </summary>
    public enum MilestoneState
    {
        NotStarted = 1,
        NotCompleted = 2,
        CompletedNotClaimed = 3,
        Claimed = 4
    }

    public enum QuestAcceptStatus
    {
        Success,
        BadInput,
        InternalError,
        NotAuthorized,
        Timeout,
        QuestNoLongerAvailable,
        QuestNotStarted
    }

    public enum QuestClaimMilestoneStatus
    {
        Success,
        BadInput,
        InternalError,
        NotAuthorized,
        Timeout,
        MilestoneAlreadyClaimed,
        MilestoneClaimFailed
    }

    public enum QuestState
    {
        Upcoming = 1,
        Open = 2,
        Accepted = 3,
        Completed = 4,
        Expired = 5,
        Failed = 6
    }
}
