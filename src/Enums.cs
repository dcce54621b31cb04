/*
 * The enums the other files share: the kinds of item a job copies, whose names become folder names,
 * the two sides of a migration, and the states of a user mapping and of a job's schedule. Each
 * enum's first member is its zero value, which is what a new field holds.
 */
namespace CommonAPI
{
    public enum TypeEnum
    {
        Drive,
        Email,
        Contacts,
        Calendar,
        Tasks
    }

    public enum EnumDomainRole
    {
        Source,
        Destination
    }

    public enum MatchingStatusEnum
    {
        Unmatched,
        Matched
    }

    public enum StatusEnum
    {
        NotStarted,
        InProgress,
        Completed,
        Failed
    }

    public enum ScheduleType
    {
        Immediate,
        Scheduled
    }
}
