using System;
using System.Net;
using System.Reflection;

namespace Presenter
{
    public static class Utilities
    {
        /// <summary>
        /// Reads the version file at the configured UpdateUrl: its first line is the latest
        /// version, its second the installer's file name. True, with that name, when the version
        /// is newer than the running program's; false otherwise, with errmsg set when the file
        /// can't be read or is malformed.
        /// </summary>
        public static bool CheckForUpdate(out string errmsg, out string filename)
        {
            errmsg = null;
            filename = null;
            string url = Config.Load().UpdateUrl;
            if (string.IsNullOrEmpty(url))
            {
                errmsg = "No update location is configured.";
                return false;
            }

            string[] lines;
            try
            {
                using (WebClient client = new WebClient())
                    lines = client.DownloadString(url).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                return false;
            }

            Version latest;
            if (lines.Length < 2 || !Version.TryParse(lines[0].Trim(), out latest) || lines[1].Trim() == "")
            {
                errmsg = "The update file is malformed.";
                return false;
            }

            Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            if (latest <= program.GetName().Version)
                return false;
            filename = lines[1].Trim();
            return true;
        }
    }
}
