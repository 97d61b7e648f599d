/*
 * Static helpers for the Windows Search service: one checks whether WSearch is running, the other
 * launches the search troubleshooter.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace Library.WindowsSearch
{
    static class WindowsSearchService
    {
        public static bool IsRunning()
        {
            try
            {
                // Any failure, such as the service not being installed, falls through to false.
                var sc = new ServiceController("WSearch");
                return sc.Status == ServiceControllerStatus.Running;
            }
            catch (Exception)
            {
            }

            // We could not find the service - it is not running
            return false;
        }

        public static void RunTroubleshooter()
        {
            // Starts the diagnostic tool and returns at once without waiting for it to close.
            Process.Start("msdt.exe", "/id SearchDiagnostic");
        }
    }
}
