using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Android.App;

namespace TabsApp.Tests
{
    /// <summary>
    /// Starts the phone (stubs/Device) as a process of its own, as a new start of the device, and
    /// gives back what it printed, split at each action: step 0 is the launch, step N the N-th
    /// action.
    /// </summary>
    static class Phone
    {
        public static string NewData()
        {
            return Directory.CreateTempSubdirectory("phone-").FullName;
        }

        /// <summary>
        /// Stores a sign-in in the phone's data folder through the app's own settings.
        /// </summary>
        public static void SignIn(string data, string userId)
        {
            lock (typeof(Phone))
            {
                ActivityThread.DataDir = data;
                Helpers.Settings.UserID = userId;
            }
        }

        public static string[] Run(string data, string actions, string portal = null, params string[] options)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Device.dll"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(data);
            foreach (var option in options)
            {
                info.ArgumentList.Add(option);
            }
            info.Environment.Remove("TRADEPORTAL_URL");
            if (portal != null)
            {
                info.Environment["TRADEPORTAL_URL"] = portal;
            }
            using var process = Process.Start(info);
            process.StandardInput.Write(actions);
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return Regex.Split(output, @"^> .*\n", RegexOptions.Multiline);
        }
    }
}
