using FoW;
using UnityEngine;

namespace XiaWorld
{
    /// <summary>
    /// The view of an npc, a behaviour on its thing view's object: a collider on layer 10 (what
    /// the mouse picks npcs by), the fog unit that opens the fog around player npcs, an audio
    /// source; it keeps the animation it plays (paused with the game) and the side it faces.
    /// It draws nothing.
    /// </summary>
    public class NpcView : MonoBehaviour
    {
        public const int LAYER = 10;

        public Npc npc;
        public FogOfWarUnit fogunit;
        public AudioSource audioSource;
        public string CurAni;
        public bool AniLoop;
        public bool AniPaused;
        public bool FaceLeft;

        public static NpcView Create(Npc npc, GameObject go)
        {
            go.layer = LAYER;
            go.AddComponent<BoxCollider2D>();
            var v = go.AddComponent<NpcView>();
            v.npc = npc;
            v.fogunit = go.AddComponent<FogOfWarUnit>();
            v.fogunit.enabled = npc.IsPlayerThing;
            v.audioSource = go.AddComponent<AudioSource>();
            return v;
        }

        public Vector3 Pos => transform.position;

        public void PlayAnimation(string ani, bool loop)
        {
            CurAni = ani;
            AniLoop = loop;
        }

        public void PauseAni()
        {
            AniPaused = true;
        }

        public void ContinueAni()
        {
            AniPaused = false;
        }

        /// <summary>Turns toward the point (left or right of the npc); immediate is kept for the caller's form.</summary>
        public void Face2Pos(Vector3 pos, bool immediate)
        {
            if (Mathf.Abs(pos.x - Pos.x) > 0.01f)
                FaceLeft = pos.x < Pos.x;
        }

        public void PlayAudio(string path)
        {
            var clip = Resources.Load<AudioClip>(path);
            if (clip == null)
                return;
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
