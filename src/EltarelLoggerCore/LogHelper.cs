/*
 * Keeps one shared YSmartInspect logger for the application. Instance returns the stored logger,
 * creating one with only the application name on first use. Init replaces it with a logger that
 * writes to BritPosLog.sil beside the executing assembly, loads BritPosDebug.cfg from the same
 * folder and is enabled.
 */
using BritPos.SharedObjects.EltarelLoggerCore;
using System;
using System.Diagnostics;
using IO = System.IO;
using System.Reflection;

namespace SymeNia.EltarelLoggerCore
{
    public class LogHelper
    {
        private const string AppName = "BritPos";
        private static YSmartInspect _logger;
        public static YSmartInspect Instance
        {
            get
            {
                if (_logger != null)
                    return _logger;
                return _logger = new YSmartInspect(AppName);
            }
            set => _logger = value;
        }

        public static void Init()
        {
            try
            {
                string path = IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string currentPath = IO.Path.Combine(path, "BritPosLog.sil");
                _logger = new YSmartInspect(AppName)
                {
                    Password = "<log-password>",
                    Path = currentPath
                };
                _logger.LoadConfiguration(IO.Path.Combine(path, "BritPosDebug.cfg"));
                _logger.Enabled = true;
            }
            catch (Exception ex)
            {
                // Any failure in Init is written to the Windows event log and not rethrown, and
                // _logger keeps whatever was last assigned to it.
                EventLog.WriteEntry("SmartInspect", ex.Message + "\r\n" + ex.StackTrace, EventLogEntryType.Error);
            }
        }
    }
}
