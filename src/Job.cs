/*
 * Holds one migration job as XmlSerializer sees it. Id and Name become XML attributes, and the
 * other public properties and fields become child elements: the two credentials, the user
 * mappings, the schedule and the flags that choose which content types are copied. Fields keep
 * their initial values when their element is absent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CommonAPI
{
    public class Job
    {
        [XmlAttribute]
        public string Id { get; set; }
        public string SessionId { get; set; }
        [XmlAttribute]
        public string Name { get; set; }

        public Credential SourceCredential { get; set; }

        public Credential DestinationCredential { get; set; }

        public List<UserMapping> UserMappingList { get; set; }

        public List<User> ListDestinationUsers { get; set; }

        public string Remark { get; set; }

        public ScheduleType EnumScheduleType = ScheduleType.Immediate;
        public string ScheduleStatus = "";

        public bool isDriveSelected = false;
        public bool isMailBoxSelected = false;

        public bool isContactsSelected = false;
        public bool isEmailSelected = false;
        public bool isCalendarSelected = false;
        public bool isTasksSelected = false;
        public string DesDomainName;
        public bool isDrivePermissions = false;
    }
}
