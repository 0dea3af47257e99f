// Unity engine stand-in (plain, not the real engine): Renderer, MeshRenderer, Animator,
// AudioSource, Rigidbody, HingeJoint, GUIText. They hold the fields the game sets; Animator.Play,
// AudioSource.Play and PlayOneShot do nothing, and nothing is rendered or played.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Renderer : Component
    {
        // The material this renderer made its own by reading `material` (not copied by Instantiate).
        static readonly ConditionalWeakTable<Renderer, Material> own = new ConditionalWeakTable<Renderer, Material>();

        public Material sharedMaterial;

        // As Unity: reading gives this renderer its own copy of the shared material, once.
        public Material material
        {
            get
            {
                Material m;
                if (!own.TryGetValue(this, out m) || m != sharedMaterial)
                {
                    m = sharedMaterial == null ? new Material() : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    sharedMaterial = m;
                    own.AddOrUpdate(this, m);
                }
                return m;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        public void Play(string stateName)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
        }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }
}
