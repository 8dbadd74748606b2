/*
 * Starts the WinForms application on MainForm and routes failures to log.txt and a message box.
 * Before Application.Run, three hooks are registered: one for exceptions on the UI thread, one for
 * unhandled exceptions anywhere in the domain, and one for assemblies the runtime cannot find. The
 * exception hooks and the catch around Run all log the full exception text and then show the chain
 * of messages.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Reflection;

static class Program
{
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
        try
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Registered before Run so errors raised while MainForm is built or running reach
            // these handlers.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // AssemblyResolve fires only after the runtime's own lookup fails.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(ReportMissingAssembly);
            Application.Run(new Pelriren.SkillsEditor.MainForm());
        }
        catch (Exception e)
        {
            AppendLog(e.ToString());
            MessageBox.Show(BuildExceptionMessage(e));
        }
    }

    /// <summary>
    /// Reports a missing required assembly and exits
    /// </summary>
    static private Assembly ReportMissingAssembly(object sender, ResolveEventArgs args)
    {
        // args.Name is a full display name that also carries version and culture parts; only the
        // simple name is compared.
        string assemblyName = new AssemblyName(args.Name).Name;
        if (assemblyName == "SrpAllInOne")
        {
            MessageBox.Show("SrpAllInOne.dll is missing");
            Environment.Exit(-1);
        }
        if (assemblyName == "Pelriren.Windows.Forms")
        {
            MessageBox.Show("Pelriren.Windows.Forms.dll is missing");
            Environment.Exit(-1);
        }
        // For any other name, returning null lets the load fail as usual.
        return null;
    }

    #region Exceptions
    static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
        HandleThreadException(e.Exception);
    }

    static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        HandleThreadException(e.ExceptionObject as Exception);
    }

    static void HandleThreadException(Exception e)
    {
        AppendLog(e.ToString());

        string errorMessage = BuildExceptionMessage(e);

        // The last form in OpenForms is made the owner, so the message box appears over the most
        // recently opened window.
        if (Application.OpenForms.Count > 0)
            MessageBox.Show(Application.OpenForms[Application.OpenForms.Count - 1], errorMessage);
        else
            MessageBox.Show(errorMessage);
    }

    public static void AppendLog(string err)
    {
        var logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.txt");

        // Each entry is prefixed with the local time in the current culture's format.
        err = DateTime.Now.ToString() + ": " + err + Environment.NewLine;
        // Appends to log.txt next to the executable. If that folder is not writable the entry is
        // dropped, so the error handler still goes on to show the message.
        try
        {
            File.AppendAllText(logFile, err);
        }
        catch (IOException)
        {
        }
        catch (UnauthorizedAccessException)
        {
        }
    }

    /// <summary>
    /// Walks the InnerException chain from outermost to innermost, one message per line: a wrapper
    /// with message A around an inner exception with message B gives "A", newline, "B", newline. A
    /// null exception gives an empty string.
    /// </summary>
    public static String BuildExceptionMessage(Exception e)
    {
        var text = String.Empty;
        while (e != null)
        {
            text += e.Message + Environment.NewLine;
            e = e.InnerException;
        }

        return text;
    }
    #endregion
}
