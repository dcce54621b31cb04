/*
 * Describes a user on one side, with flags for whether drive and mail apply. Also pairs a source
 * user with a destination user; a new pairing starts unselected and Unmatched.
 */
namespace CommonAPI
{
    public class User
    {
        public string UserId { get; set; }
        public string Name { get; set; }

        public bool isDrive { get; set; } = false;

        public bool isMail { get; set; } = false;
    }


    public class UserMapping
    {

        public User SourceUser { get; set; }
        public User DestinationUser { get; set; }

        public bool isSelected = false;

        public MatchingStatusEnum MatchStatus = MatchingStatusEnum.Unmatched;

        public string Type = "";
        public string Remark = "";

        public StatusEnum status; 
    }
}
