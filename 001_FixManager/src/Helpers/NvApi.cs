/*
 * Queries graphics driver facts by running a helper console program with a single command
 * argument, waiting for it to exit, then reading the first line of a result file it leaves in its
 * own folder. Each query calls StartProcess and then reads that shared file, so each read depends
 * on the run just before it. On failure, some queries return 0 or false and others throw a new
 * Exception carrying a message.
 */
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Management;
using System;

namespace FixManager.Helpers
{
    class NvApi
    {
        /// <summary>
        /// Both paths are built from the current directory once, when the type is first used; a
        /// later change of directory does not move them.
        /// </summary>
        private static string _ConsoleAppPath = Path.Combine(
            Directory.GetCurrentDirectory(), @"Tools\NvapiHelper\NvapiHelper.exe");
        private static string _PathResult = Path.Combine(
            Directory.GetCurrentDirectory(), @"Tools\NvapiHelper\result.txt");

        /// <summary>
        /// Blocks the calling thread until the helper exits, so the result file is complete before
        /// any caller reads it.
        /// </summary>
        public static void StartProcess(string argument)
        {
            using (var p = new Process())
            {
                p.StartInfo.FileName = _ConsoleAppPath;
                p.StartInfo.WorkingDirectory = Path.GetDirectoryName(_ConsoleAppPath);
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.Arguments = argument;
                p.Start();
                p.WaitForExit();
            }
        }

        public static uint GetGeforceDriverVersion()
        {
            try {
                StartProcess("driverVersion");
                // An empty file makes FirstOrDefault give null and UInt32.Parse throw; that error,
                // like a missing file or a failed start, returns 0.
                return UInt32.Parse(File.ReadAllLines(_PathResult).FirstOrDefault());
            } catch {
                return 0;
            }
        }

        public static uint GetGeforceDriverBranch()
        {
            try {
                StartProcess("driverBranch");
                // Every "r" is removed and the text before the first dot is parsed: "r535.98"
                // becomes "535.98" and then 535. Text with no dot makes Substring throw, and every
                // failure surfaces as the one generic exception below.
                string driverBranch = File.ReadAllLines(_PathResult).FirstOrDefault().Replace("r", "");
                return UInt32.Parse(driverBranch.Substring(0, driverBranch.IndexOf(".")));
            } catch {
                throw new System.Exception("Error: Could not detect installed Geforce driver branch");
            }
        }

        public static bool IsStereo3dEnabled()
        {
            try {
                StartProcess("isStereo3dEnabled");
                string stereoEnabled = File.ReadAllLines(_PathResult).FirstOrDefault();
                Console.WriteLine($"IsStereo3dEnabled: {stereoEnabled}");
                // Boolean.Parse accepts only "True" or "False", ignoring case and surrounding
                // whitespace; any other line throws and is reported as the exception below.
                return Boolean.Parse(stereoEnabled);
            } catch {
                throw new System.Exception("Error: Could not detect if Stereo 3D is enabled");
            }
        }

        public static bool IsGeforceDriverInstalled()
        {
            try {
                StartProcess("isGeforceDriverInstalled");
                return Boolean.Parse(File.ReadAllLines(_PathResult).FirstOrDefault());
            } catch (Exception) {
                return false;
            }
        }


        public static bool IsNvidiaCard()
        {
            try {
                if (IsGeforceDriverInstalled()) {
                    return true;
                }

                // If the driver check fails, each WMI video controller's Name, VideoProcessor and
                // AdapterDACType are searched for the vendor text, ignoring case. A null property
                // makes the comparison false through the lifted operator, and an error on one
                // controller is logged without stopping the scan.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("SELECT * FROM Win32_VideoController"))) {
                    foreach (ManagementObject obj in searcher.Get()) {
                        try {
                            if (obj["Name"]?.ToString().IndexOf("Nvidia", StringComparison.OrdinalIgnoreCase) >= 0) {
                                return true;
                            } else if (obj["VideoProcessor"]?.ToString().IndexOf("Nvidia", StringComparison.OrdinalIgnoreCase) >= 0) {
                                return true;
                            } else if (obj["AdapterDACType"]?.ToString().IndexOf("Nvidia", StringComparison.OrdinalIgnoreCase) >= 0) {
                                return true;
                            }
                        } catch (Exception e) {
                            VisionHelper.LogError(e);
                        }
                    }
                }

                return false;
            } catch {
                return false;
            }
        }
    }
}
