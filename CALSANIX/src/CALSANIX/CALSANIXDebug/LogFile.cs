/*
 * Appends timestamped one-line messages to a text file whose location is chosen on first use.
 * Append calls InitLogFileName while LogInited is false. That method tests each candidate path by
 * writing a "try_log" line through TryLog and keeps the first path that works. logfilename and
 * LogInited are static, so one file serves the whole process, and write errors in Append are
 * swallowed so logging does not throw to its caller.
 */
using System;
using System.IO;

namespace CALSANIX.CALSANIXDebug
{
    public static class LogFile
    {
        public static string logfilename = @"C:\gwalog2.txt" ;
        public static bool LogInited = false;

        /// <summary>
        /// Returns whether a test line could be appended to logfilename; any exception counts as
        /// failure, and a successful call also creates the file when it is absent.
        /// </summary>
        public static bool TryLog()
        {
            bool ok;

            try
            {
                var l = string.Format("{0} CALSANIX: MSG: {1} \r\n",
                    DateTime.Now.ToShortTimeString(), "try_log");

                File.AppendAllText(logfilename, l);
                ok = true;
                
            }
            catch
            {
                ok = false;
            }
            return ok;
        }

        public static void InitLogFileName()
        {
            if (!LogInited)
            {
                if (!TryLog())
                {
                    // GetTempFileName creates an empty file and returns its path; only the folder
                    // and name of that path are kept.
                    logfilename = Path.GetTempFileName();
                    var folder = Path.GetDirectoryName(logfilename);
                    var file = Path.GetFileName(logfilename);
                    // only its name is used, so the empty file made for it goes
                    File.Delete(logfilename);

                    // For example, a temp name tmpA1.tmp gives CALSANIX43LOGtmpA1.tmp.txt in the
                    // same temp folder.
                    logfilename = Path.Combine(folder, "CALSANIX43LOG" + file + ".txt");
                }


                if (!TryLog())
                    logfilename = Path.GetTempFileName();


                // After three failed tries, logfilename holds a message instead of a path and
                // LogInited stays false, so the next Append runs the whole search again.
                if (!TryLog())
                {
                    logfilename = "can not init log!";
                    return;
                }



                LogInited = true;
            }
        }

        public static void Append(String s)
        {

            if (!LogInited) InitLogFileName();

            String caller = "Unknown";

            try
            {

                // Frame 0 is Append itself, so frame 1 is the method that called it.
                var CallStack = new System.Diagnostics.StackTrace();

                // Get the calling frame...
                var CallingFrame = CallStack.GetFrame(1);

                // And get the method information
                var CallingMethod = CallingFrame.GetMethod();

                caller = CallingMethod.Name;

            }
            catch (Exception)
            {
                caller = "ErrorWhileRetriving";
            }

            // Writes the time, then the caller's name, then the message; ToShortTimeString gives
            // only the time, in the current culture's format.
            var l = string.Format("{0} MSG: {2} {1} \r\n",
                      DateTime.Now.ToShortTimeString(), s, caller);
            try
            {
                File.AppendAllText(logfilename, l);

            }
            catch { }
        }
    }
}
