// Stand-in for Unity's cloud bug reporting (Unity.Cloud.BugReporting): the report and the parts
// the game fills in. The plugin's client (UnityBugReporting.cs) builds and sends them.
using System.Collections.Generic;

namespace Unity.Cloud.BugReporting
{
    public struct BugReportNamedValue
    {
        public string Name;
        public string Value;

        public BugReportNamedValue(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }

    public class BugReportAttachment
    {
        public string Name;
        public string FileName;
        public string ContentType;
        public byte[] Data;

        public BugReportAttachment(string name, string fileName, string contentType, byte[] data)
        {
            Name = name;
            FileName = fileName;
            ContentType = contentType;
            Data = data;
        }
    }

    /// <summary>
    /// A screenshot taken for the next report: its size (the stand-in draws nothing, so it holds
    /// no pixels).
    /// </summary>
    public class BugReportScreenshot
    {
        public int Width;
        public int Height;
    }

    public class BugReport
    {
        public string ProjectIdentifier;
        public string Summary;
        public List<BugReportNamedValue> DeviceMetadata = new List<BugReportNamedValue>();
        public List<BugReportNamedValue> Dimensions = new List<BugReportNamedValue>();
        public List<BugReportNamedValue> Fields = new List<BugReportNamedValue>();
        public List<BugReportAttachment> Attachments = new List<BugReportAttachment>();
        public List<BugReportScreenshot> Screenshots = new List<BugReportScreenshot>();
    }
}
