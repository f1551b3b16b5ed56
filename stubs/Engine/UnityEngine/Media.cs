// Stand-in for UnityEngine's AudioSource, AudioClip, ParticleSystem, Renderer, MeshRenderer,
// SkinnedMeshRenderer, Material, Texture, Texture2D, Sprite and Light: their state, with no sound
// and no drawing.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float clipLength = 1f;

        public float length
        {
            get { return clipLength; }
            set { clipLength = value; }
        }
    }

    // Plays in unscaled time for as long as its clips last.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        [NonSerialized] double playingUntil = -1;

        public bool isPlaying { get { return Time.unscaledNow < playingUntil; } }

        public void Play()
        {
            playingUntil = clip == null ? -1 : Time.unscaledNow + clip.length;
        }

        public void PlayOneShot(AudioClip shot)
        {
            if (shot != null)
            {
                playingUntil = Math.Max(playingUntil, Time.unscaledNow + shot.length);
            }
        }

        public void Stop()
        {
            playingUntil = -1;
        }
    }

    // Plays for its duration in scaled time; Play and Stop reach the systems below it too.
    public sealed class ParticleSystem : Component
    {
        float systemDuration = 1f;
        [NonSerialized] double playingUntil = -1;

        public float duration
        {
            get { return systemDuration; }
            set { systemDuration = value; }
        }

        public bool isPlaying { get { return Time.now < playingUntil; } }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.playingUntil = Time.now + ps.systemDuration;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
            {
                ps.playingUntil = -1;
            }
        }

        // No particles are simulated, so there are none to clear.
        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }
    }

    public class Texture : Object
    {
    }

    public sealed class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public int renderQueue = 2000;
    }

    // material and materials hand out this renderer's own copies, made on first use, as the engine does.
    public class Renderer : Component
    {
        Material[] shared = new Material[0];
        [NonSerialized] bool own;

        Material[] Own()
        {
            if (!own)
            {
                own = true;
                shared = Array.ConvertAll(shared, m => m == null ? null : new Material { name = m.name + " (Instance)", mainTexture = m.mainTexture, renderQueue = m.renderQueue });
            }
            return shared;
        }

        public Material material
        {
            get { return Own().Length > 0 ? shared[0] : null; }
            set
            {
                own = true;
                shared = new[] { value };
            }
        }

        public Material[] materials
        {
            get { return (Material[])Own().Clone(); }
            set
            {
                own = true;
                shared = (Material[])value.Clone();
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
