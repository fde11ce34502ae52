using System;
using System.IO;
using System.Reflection;
using System.Threading;

namespace PelsaTec.AutoUpgrader.Tests
{
    /// <summary>
    /// The tests start this assembly as its own process inside a client folder, so that Application.StartupPath
    /// is that folder: with a scenario name it runs that scenario of <see cref="Scenarios"/> and exits 0 when it
    /// passes; with no arguments it is the client's main program, which only records that it was started.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                // BaseDirectory is the client folder. The tests look for this file to know the
                // upgrader started the main program.
                File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "main-started.txt"), "started" + Environment.NewLine);
                return 0;
            }
            // Exceptions raised in window events then reach the scenario's own call instead of the
            // Windows Forms error dialog. This must be set before any window is created.
            System.Windows.Forms.Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.ThrowException);
            int result = 1;
            var thread = new Thread(() =>
            {
                try
                {
                    FormDriver.Start();
                    // Invoke wraps a scenario's exception in TargetInvocationException. A name
                    // that is not a public static method of Scenarios fails outside the catch.
                    typeof(Scenarios).GetMethod(args[0], BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
                    // A window-answer failure is wrapped the same way, so it is printed by the
                    // same catch.
                    if (FormDriver.Failure != null) throw new TargetInvocationException(FormDriver.Failure);
                    result = 0;
                }
                catch (TargetInvocationException ex)
                {
                    Console.WriteLine(ex.InnerException);
                }
            });
            // Windows Forms and the file dialog need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            // Message texts are printed only after the scenario thread has ended.
            foreach (string message in FormDriver.Messages) Console.WriteLine("message: " + message);
            return result;
        }
    }
}
