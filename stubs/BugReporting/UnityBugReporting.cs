// Stand-in for Unity's cloud bug reporting plugin (Unity.Cloud.BugReporting.Plugin): the client,
// its configuration and the updater that pumps it each frame. Instead of uploading, sending
// writes the report (report.json) and its attachments into a folder of its own under the local
// outbox, UnityBugReporting.OutboxFolder (the setting that points the service at this machine),
// and reports success.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Unity.Cloud.BugReporting.Plugin
{
    public static class UnityBugReporting
    {
        /// <summary>
        /// Where sent reports go; a relative path is taken from the current directory.
        /// </summary>
        public static string OutboxFolder = Path.Combine("logs", "bugreports");

        public static UnityBugReportingClient CurrentClient { get; private set; }

        /// <summary>
        /// Sets up the client. No cloud project is linked here, so the project identifier is
        /// empty.
        /// </summary>
        public static void Configure()
        {
            CurrentClient = new UnityBugReportingClient(string.Empty, OutboxFolder);
        }
    }

    /// <summary>
    /// Screenshots, report building and sending are queued and carried out when the updater
    /// pumps the client (once a frame), as the real client does them across frames.
    /// </summary>
    public class UnityBugReportingClient
    {
        private readonly string m_projectIdentifier;
        private readonly string m_outbox;
        private readonly List<BugReportScreenshot> m_screenshots = new List<BugReportScreenshot>();
        private readonly List<Action> m_pending = new List<Action>();

        public UnityBugReportingClient(string projectIdentifier, string outbox)
        {
            m_projectIdentifier = projectIdentifier;
            m_outbox = outbox;
        }

        /// <summary>
        /// Takes a screenshot of the given size; it goes into the next report built.
        /// </summary>
        public void TakeScreenshot(int width, int height, Action<BugReportScreenshot> callback)
        {
            m_pending.Add(() =>
            {
                BugReportScreenshot shot = new BugReportScreenshot();
                shot.Width = width;
                shot.Height = height;
                m_screenshots.Add(shot);
                callback?.Invoke(shot);
            });
        }

        /// <summary>
        /// Builds a report holding the device metadata and the screenshots taken so far.
        /// </summary>
        public void CreateBugReport(Action<BugReport> callback)
        {
            m_pending.Add(() =>
            {
                BugReport report = new BugReport();
                report.ProjectIdentifier = m_projectIdentifier;
                report.DeviceMetadata.Add(new BugReportNamedValue("Platform", Environment.OSVersion.Platform.ToString()));
                report.DeviceMetadata.Add(new BugReportNamedValue("Version", Application.version));
                report.Screenshots.AddRange(m_screenshots);
                m_screenshots.Clear();
                callback?.Invoke(report);
            });
        }

        /// <summary>
        /// Writes the report into the outbox; the callback gets whether it was written.
        /// </summary>
        public void SendBugReport(BugReport report, Action<bool, BugReport> callback)
        {
            m_pending.Add(() =>
            {
                bool success;
                try
                {
                    WriteReport(report);
                    success = true;
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Bug report not sent: " + e.Message);
                    success = false;
                }
                callback?.Invoke(success, report);
            });
        }

        /// <summary>
        /// Carries out the work queued before this pump; work queued by its callbacks waits for
        /// the next one.
        /// </summary>
        public void Update()
        {
            List<Action> work = new List<Action>(m_pending);
            m_pending.Clear();
            foreach (Action a in work)
            {
                a();
            }
        }

        private void WriteReport(BugReport report)
        {
            string stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
            string folder = Path.GetFullPath(Path.Combine(m_outbox, stamp));
            for (int n = 1; Directory.Exists(folder); n++)
            {
                folder = Path.GetFullPath(Path.Combine(m_outbox, stamp + "-" + n));
            }
            Directory.CreateDirectory(folder);

            var json = new
            {
                report.ProjectIdentifier,
                report.Summary,
                report.DeviceMetadata,
                report.Dimensions,
                report.Fields,
                Attachments = report.Attachments.ConvertAll(a => new { a.Name, a.FileName, a.ContentType, Length = a.Data == null ? 0 : a.Data.Length }),
                report.Screenshots
            };
            JsonSerializerOptions options = new JsonSerializerOptions { WriteIndented = true, IncludeFields = true };
            File.WriteAllText(Path.Combine(folder, "report.json"), JsonSerializer.Serialize(json, options));

            foreach (BugReportAttachment a in report.Attachments)
            {
                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(a.FileName)), a.Data ?? new byte[0]);
            }
        }
    }

    /// <summary>
    /// One pump of the current client: the first MoveNext runs its queued work and ends. The game
    /// calls Reset and starts it as a coroutine every frame.
    /// </summary>
    public class UnityBugReportingUpdater : IEnumerator
    {
        private bool m_done;

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            if (m_done)
            {
                return false;
            }
            m_done = true;
            UnityBugReporting.CurrentClient?.Update();
            return false;
        }

        public void Reset()
        {
            m_done = false;
        }
    }
}
