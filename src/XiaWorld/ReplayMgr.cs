using System;
using System.Collections.Generic;
using System.IO;

namespace XiaWorld
{
    /// <summary>
    /// Records the player's commands and plays them back. A replay file (binary) is the head (the
    /// save to load, then count and (key, value) pairs of emHeadData) and then, for each command,
    /// its g_emReplayDataType as an int followed by its Write. StartRecord begins a file (record
    /// from the start of a game, or right after its load, so the seed or the save repeats the
    /// world); Record appends a command made with its capture constructor. StartPlay opens a file
    /// and reads its head; each command is then read and run (Check, then Do) at the first step
    /// where the world's FrameCount has reached its own: read then, as the commands look up the
    /// things and areas they name while reading. Nothing is recorded while a replay plays.
    /// </summary>
    public class ReplayMgr : IManagerModule
    {
        public enum emHeadData
        {
            Seed,
            SizeLevel,
            Mode,
        }

        public class ReplayHead
        {
            public string LoadFile = string.Empty;
            readonly Dictionary<emHeadData, int> m_mapParams = new Dictionary<emHeadData, int>();

            public int GetParam(emHeadData key)
            {
                return m_mapParams.TryGetValue(key, out int v) ? v : 0;
            }

            public void SetParam(emHeadData key, int v)
            {
                m_mapParams[key] = v;
            }

            public void Write(BinaryWriter bw)
            {
                bw.Write(LoadFile ?? string.Empty);
                bw.Write(m_mapParams.Count);
                foreach (var kv in m_mapParams)
                {
                    bw.Write((int)kv.Key);
                    bw.Write(kv.Value);
                }
            }

            public void Read(BinaryReader br)
            {
                LoadFile = br.ReadString();
                int n = br.ReadInt32();
                for (int i = 0; i < n; i++)
                {
                    emHeadData key = (emHeadData)br.ReadInt32();
                    m_mapParams[key] = br.ReadInt32();
                }
            }
        }

        public static ReplayMgr Instance { get; private set; }

        public ReplayHead Head { get; private set; }

        BinaryWriter m_Writer;
        BinaryReader m_Reader;

        public bool IsPlaying
        {
            get { return m_Reader != null; }
        }

        public override void Init()
        {
            Instance = this;
        }

        public void StartRecord(string file)
        {
            StopRecord();
            Head = new ReplayHead { LoadFile = GameWatch.Instance.LoadFile };
            Head.SetParam(emHeadData.Seed, World.Seed);
            Head.SetParam(emHeadData.SizeLevel, GameWatch.Instance.SizeLevel);
            Head.SetParam(emHeadData.Mode, (int)GameWatch.Instance.Mode);
            m_Writer = new BinaryWriter(File.Create(GFileUtil.LocateFile(file)));
            Head.Write(m_Writer);
            m_Writer.Flush();
        }

        public bool IsRecording
        {
            get { return m_Writer != null && !IsPlaying; }
        }

        public void Record(ReplayData data)
        {
            if (!IsRecording)
                return;
            m_Writer.Write((int)data.DataType);
            data.Write(m_Writer);
            m_Writer.Flush();
        }

        public void StopRecord()
        {
            if (m_Writer == null)
                return;
            m_Writer.Close();
            m_Writer = null;
        }

        /// <summary>
        /// False (and nothing to play) when the file is missing or can't be read.
        /// </summary>
        public bool StartPlay(string file)
        {
            StopPlay();
            try
            {
                m_Reader = new BinaryReader(File.OpenRead(GFileUtil.LocateFile(file)));
                var head = new ReplayHead();
                head.Read(m_Reader);
                Head = head;
                return true;
            }
            catch (Exception e)
            {
                KLog.Err(e.ToString());
                StopPlay();
                return false;
            }
        }

        void StopPlay()
        {
            if (m_Reader == null)
                return;
            m_Reader.Close();
            m_Reader = null;
        }

        public override void Step(float dt)
        {
            if (!IsPlaying || WorldMgr.Instance.curWorld == null)
                return;
            Stream s = m_Reader.BaseStream;
            while (s.Position < s.Length)
            {
                // The type, then the frame the command's Write begins with: left unread till due.
                long pos = s.Position;
                var kind = (g_emReplayDataType)m_Reader.ReadInt32();
                if (m_Reader.ReadInt32() > WorldMgr.Instance.curWorld.FrameCount)
                {
                    s.Position = pos;
                    return;
                }
                s.Position = pos + 4;
                var data = (ReplayData)Activator.CreateInstance(typeof(ReplayData).Assembly.GetType("XiaWorld.ReplayCommand" + kind));
                data.Read(m_Reader);
                if (data.Check())
                    data.Do();
            }
            StopPlay();
        }

        public override void Destroy()
        {
            StopRecord();
            StopPlay();
            Instance = null;
        }
    }
}
