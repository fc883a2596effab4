/*
 * Base for recorded player commands. The typed constructor stamps the world's current frame, Write
 * stores that frame followed by the subclass payload, and Read restores the frame and then the
 * payload. Do performs the command again.
 */
using System.IO;
using UnityEngine;

namespace XiaWorld
{
    public abstract class ReplayData
    {
        /// <summary>
        /// Set only by the typed constructor; Write does not store it.
        /// </summary>
        public g_emReplayDataType DataType { get; private set; }

        /// <summary>
        /// The world frame at the moment the command was created.
        /// </summary>
        public int FrameCount { get; private set; }

        protected abstract void OnWrite(BinaryWriter bw);

        protected abstract void OnRead(BinaryReader br);

        /// <summary>
        /// Used when reading; DataType and FrameCount stay at their defaults until Read runs.
        /// </summary>
        public ReplayData()
        {
        }

        public ReplayData(g_emReplayDataType type)
        {
            DataType = type;
            FrameCount = WorldMgr.Instance.curWorld.FrameCount;
        }

        /// <summary>
        /// By default every record is accepted.
        /// </summary>
        public virtual bool Check() {
            return true;
        }

        public void Write(BinaryWriter bw)
        {
            // The frame is written first, and Read reads it first, before the subclass fields.
            bw.Write(FrameCount);
            OnWrite(bw);
        }

        public void Read(BinaryReader br)
        {
            FrameCount = br.ReadInt32();
            OnRead(br);
        }

        public abstract void Do();
    }
}
