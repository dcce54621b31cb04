/*
 * Appends timestamped lines to a log file in the job's MigrationLogs folder and starts a new file
 * once the current one passes 10 MB. A named system mutex built from the file prefix serializes
 * writes, so threads and processes using the same prefix do not interleave lines. Every failure is
 * swallowed, so logging never interrupts the caller.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CommonAPI
{
    public class LogGenerator
    {

        private Mutex m_objMutex;


        private String m_FilePath = "";
        private String m_FileNamePrefix = "";

        /// <summary>
        /// Empty until the first write; after that it names the file every line goes to, until
        /// rotation replaces it.
        /// </summary>
        private String CurrentFilePath = "";

        private int m_MaxFileSize = 10 * 1024 * 1024;  //10MB   

        String m_JobId = "";

        public LogGenerator(string FileNamePrefix, String JobId)
        {


            m_FileNamePrefix = FileNamePrefix;
            // Because the mutex is named, it is shared across processes, and two instances with
            // the same prefix wait on each other.
            m_objMutex = new Mutex(false, "MTXF" + FileNamePrefix);
            m_JobId = JobId;

        }


        public void WriteLog(string text,[CallerLineNumber] int lineNumber = 0,
            [CallerMemberName] string FunName = "")
        {

            try
            {

                m_objMutex.WaitOne();

                var threadId = Thread.CurrentThread.ManagedThreadId;

                // Each line joins the time, the calling member, the managed thread ID, the
                // caller's source line and the text, separated by " : ".
                string MesLine = string.Join(" : ", DateTime.Now.ToString("dd MM yy HH:mm:ss"), FunName, threadId, lineNumber.ToString(), text);

                if (string.IsNullOrEmpty(CurrentFilePath))
                {
                    //No File Set 
                    string FileName = string.Concat(m_FileNamePrefix, DateTime.Now.ToString("yyyyMMdd_HHmmss"), ".txt");
                    CurrentFilePath = PathHelper.GetLogFilePath(m_JobId, FileName);
                }

                FileInfo fInfo = new FileInfo(CurrentFilePath);

                if (!File.Exists(CurrentFilePath))
                    File.Create(CurrentFilePath).Close();

                // Size is checked before appending, so a file can end a little over the limit; the
                // next write then moves to a newly named file.
                if (fInfo.Length > m_MaxFileSize)
                {

                    String FileName = string.Concat(m_FileNamePrefix, DateTime.Now.ToString("yyyyMMdd_HHmmss"), ".txt");
                    CurrentFilePath = PathHelper.GetLogFilePath(m_JobId, FileName);

                }


                File.AppendAllText(CurrentFilePath, Environment.NewLine + MesLine);
            }
            catch (Exception)
            {
            }
            finally
            {

                try
                {


                    // The mutex is released in finally, so an exception while writing does not
                    // leave it held.
                    m_objMutex.ReleaseMutex();

                }
                catch (Exception) { }

            }
        }
    }
}
