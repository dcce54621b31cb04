/*
 * PathHelper: the job files and folders beside the assembly, and the choice of the next numbered
 * XML file.
 */
using System;
using System.IO;
using Xunit;

namespace CommonAPI.Tests
{
    public class PathHelperTests
    {
        /// <summary>
        /// All expected paths are built from the directory holding the assembly, the same root
        /// PathHelper is expected to use.
        /// </summary>
        private static readonly string BaseDir = Path.GetDirectoryName(typeof(PathHelper).Assembly.Location);

        [Fact]
        public void JobFileGettersUseTheJobFolderAndCreateIt()
        {
            var getters = new (Func<string, string> Get, string Name)[]
            {
                (PathHelper.GetExecutionStatusFilePath, "executionStatus.xml"),
                (PathHelper.GetUserProgressFilePath, "progressStatus.xml"),
                (PathHelper.GetFileProgressFilePath, "fileprogressStatus.xml"),
                (PathHelper.GetCredFilePath, "CD.XML"),
                (PathHelper.GetUserMappingFilePath, "UM.XML"),
                (PathHelper.GetSessionsListFilePath, "sessions.xml"),
                (PathHelper.GetResendFailedItemsFilePath, "resendFailedItems.xml"),
                (PathHelper.GetEntireUsersMappingPath, "entireUsersMapping.json"),
            };
            foreach (var (get, name) in getters)
            {
                // A fresh GUID means the job folder cannot exist beforehand, so the Exists check
                // below shows that the getter itself created it.
                string jobId = Guid.NewGuid().ToString();
                string jobDir = Path.Combine(BaseDir, "Config", "Jobs", jobId);

                Assert.Equal(Path.Combine(jobDir, name), get(jobId));
                // The file name is the assertion message, so a failure names the getter at fault.
                Assert.True(Directory.Exists(jobDir), name);
            }

            // GetJobFilePath takes no job ID; JD.XML sits directly in Jobs and not in a job
            // folder.
            Assert.Equal(Path.Combine(BaseDir, "Config", "Jobs", "JD.XML"), PathHelper.GetJobFilePath());
            // The role's enum name becomes the folder under OC, Source or Destination.
            Assert.Equal(Path.Combine(BaseDir, "Config", "OC", "Source", "Cred.xml"), PathHelper.GetO365CredFactoryPath(EnumDomainRole.Source));
            Assert.Equal(Path.Combine(BaseDir, "Config", "OC", "Destination", "Cred.xml"), PathHelper.GetO365CredFactoryPath(EnumDomainRole.Destination));
        }

        [Fact]
        public void SessionAndDatabasePathsFollowTheirLayout()
        {
            string sessionDir = Path.Combine(BaseDir, "Config", "Jobs", "j1", "sessions", "s1");

            // The layout is sessions/<session>/<item type name>/<user>, and the directory is
            // expected to be created.
            string details = PathHelper.GetMigrationDetailsDirectoryPath("j1", "s1", TypeEnum.Email, "u1");
            Assert.Equal(Path.Combine(sessionDir, "Email", "u1"), details);
            Assert.True(Directory.Exists(details));
            Assert.Equal(Path.Combine(sessionDir, "UM.XML"), PathHelper.GetUserItemDirPathForSession("j1", "s1"));

            // Passing null for both domain and folder is expected to use "root" as the domain
            // folder; the file name is 64 lowercase hex digits followed by .db.
            string db = PathHelper.GetDatabaseFilePath(null, "u1", "u2", TypeEnum.Drive, null);
            Assert.Equal(Path.Combine(BaseDir, "DB", "root", "u1", "u2", "Drive"), Path.GetDirectoryName(db));
            Assert.Matches("^[0-9a-f]{64}\\.db$", Path.GetFileName(db));
            // Passing "root" for both gives the same path, so null is expected to stand for "root"
            // in both places.
            Assert.Equal(db, PathHelper.GetDatabaseFilePath("root", "u1", "u2", TypeEnum.Drive, "root"));
            // Changing only the folder changes the file name while the directory stays the same.
            Assert.NotEqual(db, PathHelper.GetDatabaseFilePath("root", "u1", "u2", TypeEnum.Drive, "Inbox"));
        }

        [Fact]
        public void NextSequenceFileRollsOverInNumberOrder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

            // The directory does not exist yet, and 0.xml is expected as the first file.
            Assert.Equal(Path.Combine(dir, "0.xml"), PathHelper.GetNextSequenceFilePath(dir, 10));

            File.WriteAllText(Path.Combine(dir, "0.xml"), "12345");
            // 0.xml holds 5 bytes, which is below the limit of 10, so it is reused.
            Assert.Equal(Path.Combine(dir, "0.xml"), PathHelper.GetNextSequenceFilePath(dir, 10));

            File.WriteAllText(Path.Combine(dir, "2.xml"), "1");
            File.WriteAllText(Path.Combine(dir, "10.xml"), "1234567890");
            // Files 0, 2 and 10 exist. Taken by number, the highest is 10, whereas text order
            // would put "2" last. 10.xml holds exactly 10 bytes, which reaches the limit, so
            // 11.xml comes next.
            Assert.Equal(Path.Combine(dir, "11.xml"), PathHelper.GetNextSequenceFilePath(dir, 10));

            Directory.Delete(dir, true);
        }

        [Fact]
        public void EnsureLongPathPrefixesOnlyLongRootedPaths()
        {
            // One slash plus 300 letters makes a 301-character rooted path.
            string longPath = "/" + new string('a', 300);

            // A relative path is left unchanged, and so is a short rooted path below, so only long
            // rooted paths get the \\?\ prefix.
            Assert.Equal("a/b", LongPathHandler.EnsureLongPath("a/b"));
            Assert.Equal(@"\\?\" + longPath, LongPathHandler.EnsureLongPath(longPath));
            Assert.Equal("/tmp/a", LongPathHandler.EnsureLongPath("/tmp/a"));

            string sharePath = @"\\server\share\" + new string('a', 300);
            // For a share path the leading \\ is replaced by \\?\UNC\, and the change is made in
            // place through ref.
            new LongPathHandler().HandleLongFilePath(ref sharePath);
            Assert.Equal(@"\\?\UNC\server\share\" + new string('a', 300), sharePath);
        }
    }
}
