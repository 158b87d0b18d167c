/*
 * Reports unhandled exceptions by showing a message box and appending a timestamped line to a text
 * log. InitLogFileName checks the fixed log path with a test write and falls back to a temporary
 * file if that write fails. InstallExceptionHandler subscribes one handler to WinForms thread
 * exceptions and another to AppDomain unhandled exceptions. Both handlers build the same text,
 * which includes the current log path.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

public class GlobalExceptionHandler
{
	static string logfilename = "C:\\gwalog2.txt";
	/// <summary>
	/// Set only after both event subscriptions succeed.
	/// </summary>
	public static bool installed = false;

    /// <summary>
    /// Any exception from the test write yields false, so this serves as a check that the current
    /// path accepts writes.
    /// </summary>
    public static bool TryLog()
    {
        try
        {
            string s = string.Format("{0} HOST: MSG: {1} \r\n", DateTime.Now.ToShortTimeString(), "try_log");
            File.AppendAllText(logfilename, s);
            return true;
        }
        catch
        {
            return false;
        }
    }


    public static void InitLogFileName()
    {
        if (!TryLog())
        {
            logfilename = Path.GetTempFileName();
        }
        if (!TryLog())
        {
            // If neither path accepts a write, the name becomes this message, which the handlers
            // then show on their "Logfilename:" line.
            logfilename = "can not init log!";
        }
    }

    /// <summary>
    /// Exceptions are swallowed, so a failed write never throws out of the exception handlers.
    /// </summary>
    public static void LogAppend(string s)
    {
        try
        {
            string logtext = string.Format("{0} HOST: MSG: {1} \r\n", DateTime.Now.ToShortTimeString(), s);
            File.AppendAllText(logfilename, logtext);
        }
        catch
        {
        }
    }

    public static void InstallExceptionHandler()
    {
        if (installed) return; // Ensure single registration
        try
        {
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            installed = true;
        }
        catch (Exception ex)
        {
            MsgBox("Problem przy inicjalizacji globalExeptHandler\n" + ex.ToString());
        }
    }

    

    public static void MsgBox(string s)
    {
        if (s == null) s = "msg = null";
        MessageBox.Show(s, "CALSANIX CassiniHost - Problem");
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        string msg = "Logfilename: " + logfilename + Environment.NewLine + "globalcassinihost:: " + e.ExceptionObject.ToString();
        // MessageBox.Show is modal, so the log line is written only after the user dismisses the
        // box.
        MsgBox(msg);
        LogAppend(msg);
    }

    static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
        string msg = "Logfilename: " + logfilename + Environment.NewLine + "globalcassinihost:: " + e.Exception.ToString();
        MsgBox(msg);
        LogAppend(msg);
    }
}
