/*
 * Builds, and creates on demand, the folders where the tool keeps job settings, progress, logs,
 * session data and copied-item databases. Almost every path sits under the directory holding this
 * assembly, in Config/Jobs/{job id}. Each path goes through LongPathHandler.EnsureLongPath, so
 * deep paths carry the long-path prefix. Every getter creates the missing directory as a side
 * effect, but never the file itself. Most getters catch errors and return an empty string or null,
 * so callers must check the result; GetDatabaseFilePath and the two sequence helpers let
 * exceptions reach the caller instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

namespace CommonAPI
{
    public static class PathHelper
    {
        internal const int MaxPath = 260;
        private const string LongPathPrefix = @"\\?\";


        /// <summary>
        /// Returns executionStatus.xml in the job's folder. On failure the message goes to the
        /// console and an empty string comes back.
        /// </summary>
        public static string GetExecutionStatusFilePath(string jobGUID)
        {
            String ExecutionStatusFilePath = "";
            try
            {


                // The folder is found from the assembly's location rather than the current
                // directory, so it is the same however the process was started. A null jobGUID
                // makes Path.Combine throw, which the catch turns into an empty return.
                string CustomDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)),
                    "Config", "Jobs", jobGUID);

                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                ExecutionStatusFilePath = Path.Combine(CustomDir, "executionStatus.xml");

                ExecutionStatusFilePath = LongPathHandler.EnsureLongPath(ExecutionStatusFilePath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return ExecutionStatusFilePath;

        }

        /// <summary>
        /// Returns Migration_Engine.exe beside this assembly; whether the file exists is not
        /// checked.
        /// </summary>
        public static string GetBackendExePath()
        {
            String ExecutablePath = "";
            try
            {
                ExecutablePath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)), "Migration_Engine.exe");
                ExecutablePath = LongPathHandler.EnsureLongPath(ExecutablePath);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return ExecutablePath;

        }

        /// <summary>
        /// Returns progressStatus.xml in the same job folder as executionStatus.xml, with the same
        /// empty-string fallback.
        /// </summary>
        public static string GetUserProgressFilePath(string jobGUID)
        {
            String UserProgressFilePath = "";
            try
            {


                string CustomDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)),
                    "Config", "Jobs", jobGUID);

                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                UserProgressFilePath = Path.Combine(CustomDir, "progressStatus.xml");

                UserProgressFilePath = LongPathHandler.EnsureLongPath(UserProgressFilePath);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return UserProgressFilePath;

        }

        /// <summary>
        /// Returns fileprogressStatus.xml, a separate file from the progressStatus.xml given by
        /// GetUserProgressFilePath, in the same job folder.
        /// </summary>
        public static string GetFileProgressFilePath(string jobGUID)
        {
            String FileProgressFilePath = "";
            try
            {


                string CustomDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)),
                    "Config", "Jobs", jobGUID);

                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                FileProgressFilePath = Path.Combine(CustomDir, "fileprogressStatus.xml");

                FileProgressFilePath = LongPathHandler.EnsureLongPath(FileProgressFilePath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return FileProgressFilePath;

        }
        /// <summary>
        /// Logs go to a MigrationLogs subfolder of the job folder. LogGenerator passes a
        /// timestamped name here and appends to whatever comes back, so an empty return makes its
        /// writes fail silently.
        /// </summary>
        public static string GetLogFilePath(string jobGUID, string FileNameWithExtAndWithoutDir)
        {
            String LogFilePath = "";
            try
            {


                string CustomDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)),
                    "Config", "Jobs", jobGUID, "MigrationLogs");
                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                LogFilePath = Path.Combine(CustomDir, FileNameWithExtAndWithoutDir);

                LogFilePath = LongPathHandler.EnsureLongPath(LogFilePath);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);

            }

            return LogFilePath;

        }
        /// <summary>
        /// JD.XML sits directly in Config/Jobs rather than in a per-job folder, so all jobs share
        /// the one file; errors are swallowed and give an empty string.
        /// </summary>
        public static string GetJobFilePath()
        {
            String JobFilePath = "";
            try
            {
                // Works even if Main is in another project
                string AppDir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));

                String RelativeDir = Path.Combine("Config", "Jobs");

                String CustomDir = Path.Combine(AppDir, RelativeDir);

                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                JobFilePath = Path.Combine(CustomDir, "JD.XML");

                JobFilePath = LongPathHandler.EnsureLongPath(JobFilePath);

            }
            catch (Exception ex)
            {

            }

            return JobFilePath;

        }

        /// <summary>
        /// Returns Cred.xml under Config/OC/{role}, so each EnumDomainRole value keeps its own
        /// file, apart from any job.
        /// </summary>
        public static string GetO365CredFactoryPath(EnumDomainRole EnumRole)
        {
            String CredPath = "";
            try
            {
                // Works even if Main is in another project
                string AppDir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));

                String RelativeDir = Path.Combine("Config", "OC",EnumRole.ToString());


                String CustomDir = Path.Combine(AppDir, RelativeDir);


                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                CredPath = Path.Combine(CustomDir, "Cred.xml");

                CredPath = LongPathHandler.EnsureLongPath(CredPath);

            }
            catch (Exception ex)
            {

            }
            return CredPath;

        }
        /// <summary>
        /// Returns CD.XML inside the job's own folder; errors are swallowed and give an empty
        /// string.
        /// </summary>
        public static string GetCredFilePath(string JobGUID)
        {
            String CredPath = "";
            try
            {
                // Works even if Main is in another project
                string AppDir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));

                String RelativeDir = Path.Combine("Config", "Jobs", JobGUID);


                String CustomDir = Path.Combine(AppDir, RelativeDir);


                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                CredPath = Path.Combine(CustomDir, "CD.XML");

                CredPath = LongPathHandler.EnsureLongPath(CredPath);
            }
            catch (Exception ex)
            {

            }
            return CredPath;

        }
        /// <summary>
        /// Returns UM.XML in the job folder. GetUserItemDirPathForSession returns a file of the
        /// same name one level deeper, for each session.
        /// </summary>
        public static string GetUserMappingFilePath(string JobGUID)
        {
            String UserMappingPath = "";
            try
            {
                // Works even if Main is in another project
                string AppDir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));

                String RelativeDir = Path.Combine("Config", "Jobs", JobGUID);


                String CustomDir = Path.Combine(AppDir, RelativeDir);


                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                UserMappingPath = Path.Combine(CustomDir, "UM.XML");

                UserMappingPath = LongPathHandler.EnsureLongPath(UserMappingPath);
            }
            catch (Exception ex)
            {

            }
            return UserMappingPath;

        }

        /// <summary>
        /// Maps any folder ID to its 64-character lowercase hex SHA-256 digest. IDs of any length,
        /// or with characters a file name cannot hold, thus get a valid fixed-length name, and the
        /// same ID always gives the same file.
        /// </summary>
        private static string SafeFileName(string folderId)
        {
            using var sha = SHA256.Create();
            byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(folderId));
            // BitConverter gives hyphen-joined pairs such as "0A-FF-..."; removing the hyphens and
            // lowercasing gives "0aff...".
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }
        /// <summary>
        /// Returns "root" for null or empty input, replaces file-name-invalid characters and both
        /// slash kinds with underscores, and keeps at most 200 characters. For example, "Inbox/Sub"
        /// becomes "Inbox_Sub".
        /// </summary>
        private static string MakeSafeFileName(string input)
        {
            if (string.IsNullOrEmpty(input))
                return "root";

            char[] invalid = Path.GetInvalidFileNameChars()
                                .Concat(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, '/', '\\' })
                                .ToArray();

            string safe = new string(input.Select(ch => invalid.Contains(ch) ? '_' : ch).ToArray());

            // Limit length to avoid very long paths
            if (safe.Length > 200)
                safe = safe.Substring(0, 200);

            return safe;
        }
        /// <summary>
        /// Builds DB/{domain}/{source user}/{destination user}/{type}/{hash}.db under the assembly
        /// folder and creates the folders. A null domain or folderId becomes root. There is no
        /// catch here, so a null user ID makes Path.Combine throw; ItemsDb's constructor catches
        /// and logs that.
        /// </summary>
        public static string GetDatabaseFilePath(string domain, string SrcUserId, string DesUserId, TypeEnum type, string folderId)
        {
            var baseDir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));

            string dbPath = Path.Combine(
                "DB",
                domain ?? "root",
                SrcUserId,
                DesUserId,
                type.ToString()
            );
            string dbDir = Path.Combine(baseDir, dbPath);
            Directory.CreateDirectory(dbDir);

            string safeFileName = SafeFileName(folderId ?? "root") + ".db";
            string dbFile = Path.Combine(dbDir, safeFileName);

            Directory.CreateDirectory(Path.GetDirectoryName(dbFile));
            return LongPathHandler.EnsureLongPath(dbFile);
        }


        /// <summary>
        /// Returns sessions.xml in the job folder; errors are swallowed and give an empty string.
        /// </summary>
        public static string GetSessionsListFilePath(string jobId)
        {
            String SessionsListFilePath = "";
            try
            {


                string CustomDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)),
                    "Config", "Jobs",jobId);
                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                SessionsListFilePath = Path.Combine(CustomDir, "sessions.xml");

                SessionsListFilePath = LongPathHandler.EnsureLongPath(SessionsListFilePath);

            }
            catch (Exception ex)
            {

            }

            return SessionsListFilePath;

        }

        /// <summary>
        /// Creates and returns the per-user folder for one item type within a session. Any error,
        /// including a null segment, gives an empty string.
        /// </summary>
        public static string GetMigrationDetailsDirectoryPath(string jobId, string sessionId, TypeEnum type, string userId)
        {
            try
            {
                string exeDir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
                // Config/Jobs/{JobId}/sessions/{SessionId}/{Type}/{UserId}/
                var dir = Path.Combine(exeDir, "Config", "Jobs", jobId, "sessions", sessionId, type.ToString(),userId);
                // CreateDirectory builds every missing level in one call and does nothing when the
                // folder already exists.
                Directory.CreateDirectory(dir);
                // enforce long-path prefix if needed
                return LongPathHandler.EnsureLongPath(dir);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns UM.XML for one session, creating the session folder but not the file.
        /// </summary>
        public static string GetUserItemDirPathForSession(string jobId, string sessionId)
        {
            try
            {
                string exeDir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
                // Config/Jobs/{JobId}/sessions/{SessionId}/
                var dir = Path.Combine(exeDir, "Config", "Jobs", jobId, "sessions", sessionId);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                return LongPathHandler.EnsureLongPath(Path.Combine(dir, "UM.XML"));
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Lists a directory's .xml files, creating the directory if needed, ordered by the integer
        /// in each name. Files whose names are not integers sort after all numbered ones, so
        /// 10.xml, 2.xml and x.xml come back as 2.xml, 10.xml, x.xml. An empty directory yields a
        /// one-item list holding 0.xml, which does not exist yet.
        /// </summary>
        public static List<string> GetAllXmlFiles(string directory)
        {
            directory = LongPathHandler.EnsureLongPath(directory);
            Directory.CreateDirectory(directory);

            var files = Directory.GetFiles(directory, "*.xml")
                .OrderBy(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out int n) ? n : int.MaxValue)
                .ToList();

            if (files.Count == 0)
            {
                // Always return the first expected path
                var firstFile = Path.Combine(directory, "0.xml");
                files.Add(firstFile);
            }

            return files;
        }

        /// <summary>
        /// Chooses the file the next record goes to among 0.xml, 1.xml and so on: the
        /// highest-numbered file while it is under maxFileSize, otherwise the next number.
        /// </summary>
        public static string GetNextSequenceFilePath(string directory, long maxFileSize)
        {
            directory = LongPathHandler.EnsureLongPath(directory);

            var files = GetAllXmlFiles(directory);

            // Get last file in sequence
            var lastFile = files.Last();

            // Ensure long path (for consistency)
            var lastFileLong = LongPathHandler.EnsureLongPath(lastFile);

            // For a fresh directory, GetAllXmlFiles returns a list with a new file path that does not exist yet.
            if (!File.Exists(lastFileLong))
            {
                // Fresh directory → Use 0.xml
                return lastFileLong;
            }

                var fileInfo = new FileInfo(lastFileLong);

                // Reaching the limit exactly also rolls over. For example, with maxFileSize
                // 1048576 and 3.xml at 1048576 bytes, the result is 4.xml, which is not created
                // here.
                if (fileInfo.Length >= maxFileSize)
                {
                    // Current file limit exceeded → use next number
                    int nextNumber = (int.TryParse(Path.GetFileNameWithoutExtension(lastFile), out int n) ? n : 0) + 1;

                    return LongPathHandler.EnsureLongPath(Path.Combine(directory, $"{nextNumber}.xml"));
                }

                // Current file is still allowed to grow
                return lastFileLong;
                                                                             
    }

        /// <summary>
        /// Returns resendFailedItems.xml in the job folder, with the same console message and
        /// empty-string fallback.
        /// </summary>
        public static string GetResendFailedItemsFilePath(string jobGUID)
        {
            string FileFailedItemsPath = "";
            try
            {


                string CustomDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location)),
                    "Config", "Jobs", jobGUID);

                if (!Directory.Exists(CustomDir))
                {
                    Directory.CreateDirectory(CustomDir);
                }

                FileFailedItemsPath = Path.Combine(CustomDir, "resendFailedItems.xml");

                FileFailedItemsPath = LongPathHandler.EnsureLongPath(FileFailedItemsPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return FileFailedItemsPath;
        }

        /// <summary>
        /// Builds under the system directory (Environment.SpecialFolder.System) rather than the
        /// assembly folder and adds no long-path prefix. Without write access there, folder
        /// creation throws and null is returned.
        /// </summary>
        public static string GetSOPath(string folderName, string fileName)
        {
            try
            {
                string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), folderName);

                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                string fullPath = Path.Combine(folderPath, fileName);
                return fullPath;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return null;
        }

        public static string GetDemoFileCount()
        {
            try
            {
                // This is a fixed absolute folder; it is created if missing, and the path of c.txt
                // inside it is returned, or null on failure.
                var DemoPath = @"C:\Windows\SOMD\D";

                if (!Directory.Exists(DemoPath))
                {
                    Directory.CreateDirectory(DemoPath);
                }

                return Path.Combine(DemoPath, "c.txt");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return null;
        }

        // Added for backup of entire user mapping.
        public static string GetEntireUsersMappingPath(string JobId)
        {
            try
            {
                // The base is AppDomain.BaseDirectory rather than the assembly location. The JSON
                // path is returned without the long-path prefix, and null on failure.
                string baseFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config","Jobs", JobId);

                if (!Directory.Exists(baseFolder))
                {
                    Directory.CreateDirectory(baseFolder);
                }

                string filePath = Path.Combine(baseFolder, "entireUsersMapping.json");

                return filePath;
            }
            catch (Exception ex)
            {          
                Console.WriteLine(ex.Message);
            }

            return null;
        }

    }
}
