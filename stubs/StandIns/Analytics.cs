/*
 * Stand-in for the maker's analytics client (NetPower.Analysis, NetPower.AnalysisReport and the
 * platform enum of NetPower.Common.Enums). Its server can't be had, so every call is written to
 * System.Diagnostics.Trace, tagged with the application id and version given at start, and
 * nothing leaves the machine.
 */
using System;
using System.Diagnostics;
using NetPower.Common.Enums;

namespace NetPower.Common.Enums
{
    public enum DataServicesPlatform
    {
        netPower
    }
}

namespace NetPower.Analysis
{
    public static class AnalysisManager
    {
        private static string app = "?";
        private static bool enabled;

        public static void Initialize(string appId, string version, DataServicesPlatform platform,
            long firstInstallTime, long updateTime, bool enable, bool startThread)
        {
            app = appId + " " + version;
            enabled = enable;
            Trace.WriteLine($"[{app}] analysis start: platform {platform}, installed {firstInstallTime}, updated {updateTime}, enabled {enable}, thread {startThread}");
        }

        public static void ReportException(Exception exception)
        {
            Trace.WriteLine($"[{app}] exception (enabled {enabled}): {exception}");
        }
    }
}

namespace NetPower.AnalysisReport
{
    public static class AnalysisReportHelper
    {
        private static string app = "?";

        public static void Init(string appId, string version, DataServicesPlatform platform,
            long firstInstallTime, long updateTime, bool enable)
        {
            app = appId + " " + version;
            Write($"report start: platform {platform}, installed {firstInstallTime}, updated {updateTime}, enabled {enable}");
        }

        public static void Report_Activation(long firstInstallTime) => Write($"activation, installed {firstInstallTime}");

        public static void Report_CustomEvent(string name) => Write("event " + name);

        public static void Report_ClickLogin() => Write("click login");

        public static void Report_OpenVipPage(string from) => Write("open vip page from " + from);

        private static void Write(string text) => Trace.WriteLine($"[{app}] {text}");
    }
}
