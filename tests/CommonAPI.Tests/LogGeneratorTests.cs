/*
 * LogGenerator: a written line lands in a text file in the job's MigrationLogs folder.
 */
using System;
using System.IO;
using Xunit;

namespace CommonAPI.Tests
{
    public class LogGeneratorTests
    {
        [Fact]
        public void WriteLogAppendsToATextFileInTheJobLogFolder()
        {
            string jobId = Guid.NewGuid().ToString();
            new LogGenerator("LogGeneratorTests", jobId).WriteLog("copied 3 items");

            string logDir = Path.Combine(Path.GetDirectoryName(typeof(PathHelper).Assembly.Location), "Config", "Jobs", jobId, "MigrationLogs");
            string file = Assert.Single(Directory.GetFiles(logDir, "*.txt"));
            Assert.Contains("copied 3 items", File.ReadAllText(file));
        }
    }
}
