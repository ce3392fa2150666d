using System;
using System.IO;
using System.Windows;
using System.Diagnostics;
using System.Reflection;
using System.Text.RegularExpressions;
using ArchiveManager.Views;
using ArchiveManager.ViewModels;
using Presenter;

namespace CalleRix
{
    public partial class App : System.Windows.Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Process process = Process.GetCurrentProcess();
            Process[] instances = Process.GetProcessesByName(process.ProcessName);

            if (instances.Length > 1)
            {
                System.Windows.MessageBox.Show("Another instance of QuadeRia Flex10 is being running.", "Warning", MessageBoxButton.OK);
                System.Windows.Application.Current.Shutdown(100);
                return;
            }

            SplashScreen splash = new SplashScreen("SplashScreen.jpg");
            splash.Show(false);

            MainWindow mainWindow = new MainWindow();

            splash.Close(TimeSpan.FromMilliseconds(500));
            mainWindow.Show();

        }
        public App()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            currentDomain.UnhandledException += (object s, UnhandledExceptionEventArgs e) =>
            {
                // The report window is shown on the UI thread, whichever thread raised the error.
                Dispatcher.Invoke(() =>
                {
                    var win = new ExceptionMessage()
                    {
                        TriageInfo = { Text = string.Format("{0}\n\nError Message:\n{1}\n", GetVersionInfo(), GetExceptionMessage(e.ExceptionObject as Exception)) },
                        SupportInfo = { Text = "Please send the error to support@vendor.example or call support at 555-010-0100 for additional help.\n" }
                    };

                    win.ShowDialog();
                });

                Environment.Exit(-1);
            };
        }

        private string GetExceptionMessage(Exception e)
        {
            if (e == null)
                return "(No exception info)";

            if (e.InnerException != null)
                return GetExceptionMessage(e.InnerException);

            string callStack;
            if (!string.IsNullOrEmpty(e.StackTrace))
            {
                var line = e.StackTrace.Split('\n')[0];
                callStack = Regex.Replace(line, @"(?:[a-zA-Z]\:|\\\\[\w\.]+\\[\w.$]+)\\(?:[\w]+\\)*\w([\w.])+",
                    (Match m) => {
                        return Path.GetFileName(m.Value);
                    });
            }
            else
            {
                callStack = "(No call stack info)";
            }

            return string.Format("{0}\n{1}", e.Message, callStack);
        }

        private string GetVersionInfo()
        {
            string arch = "";

#if X64
            arch = "x64";
#endif

            var info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            return string.Format("Product Name: {0}\nProduct Version: {1}\nBuild Number: {2}\nPlatform: {3}\nOS Version: {4}",
                info.ProductName, info.ProductVersion, info.FileVersion,
                arch, Environment.OSVersion.Version);
        }
    }
}
