/*
 * SizeConverter's units, and a Job as XmlSerializer writes and reads it.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Xunit;

namespace CommonAPI.Tests
{
    public class FormatTests
    {
        [Fact]
        public void FormatBytesUsesTheLargestUnitUpToPB()
        {
            // 1023 is below 1024, so the value stays in bytes and is shown without decimals.
            Assert.Equal("1023 B", SizeConverter.FormatBytes(1023));
            // 1536 / 1024 = 1.5, so one step up to KB.
            Assert.Equal("1.5 KB", SizeConverter.FormatBytes(1536));
            // 1 << 60 is 1024^6 bytes; PB is the top unit, so the result stays at 1024 PB instead
            // of moving up to a further unit.
            Assert.Equal("1024 PB", SizeConverter.FormatBytes(1L << 60));
        }

        [Fact]
        public void JobComesBackFromXml()
        {
            var job = new Job
            {
                Id = "job1",
                Name = "Contoso to Fabrikam",
                SourceCredential = new Credential { TenantId = "t1", Domain = "contoso.com" },
                DestinationCredential = new Credential { TenantId = "t2", Domain = "fabrikam.com" },
                UserMappingList = new List<UserMapping>
                {
                    new UserMapping { SourceUser = new User { UserId = "a" }, DestinationUser = new User { UserId = "b" }, MatchStatus = MatchingStatusEnum.Matched }
                },
                EnumScheduleType = ScheduleType.Scheduled,
            };
            var serializer = new XmlSerializer(typeof(Job));
            // A StringWriter keeps the XML in memory, so the round trip needs no file on disk.
            var writer = new StringWriter();
            serializer.Serialize(writer, job);

            // Id and Name are expected as attributes of the root element, written in this order.
            Assert.Contains("Id=\"job1\" Name=\"Contoso to Fabrikam\"", writer.ToString());
            var back = (Job)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal("job1", back.Id);
            Assert.Equal("contoso.com", back.SourceCredential.Domain);
            Assert.Equal("fabrikam.com", back.DestinationCredential.Domain);
            var mapping = Assert.Single(back.UserMappingList);
            Assert.Equal("b", mapping.DestinationUser.UserId);
            Assert.Equal(MatchingStatusEnum.Matched, mapping.MatchStatus);
            // status was never set, so the zero member, NotStarted, is what comes back.
            Assert.Equal(StatusEnum.NotStarted, mapping.status);
            // Scheduled is not the zero value, so getting it back shows it was written to the XML
            // and not just left at its default.
            Assert.Equal(ScheduleType.Scheduled, back.EnumScheduleType);
        }
    }
}
