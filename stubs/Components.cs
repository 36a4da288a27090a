// Stand-in for Unity's built-in components and assets (physics, animation, audio, camera, rendering), written for this
// project: plain data and the plain work each member names, no rendering, sound or real physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual float Radius => 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Treated as a sphere with half the box's largest side as radius, so raycasts in this stub
        /// can hit or miss near the corners where Unity's exact box would not.
        /// </summary>
        internal override float Radius => Mathf.Max(size.x, Mathf.Max(size.y, size.z)) / 2f;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Radius => radius;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Radius => radius;
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            // Adds explosionForce straight to velocity, with no distance falloff and no mass, and
            // only inside the radius, whereas Unity's force weakens with distance and its effect
            // depends on mass.
            if (!isKinematic && away.magnitude <= explosionRadius) velocity += away.normalized * explosionForce;
        }
    }

    public class CharacterJoint : Component
    {
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        /// <summary>
        /// Tests each enabled collider as a sphere of its Radius, unlike Unity, which uses the
        /// collider's real shape.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 dir = direction.normalized;
            foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Vector3 toCenter = c.transform.position - origin;
                float along = Vector3.Dot(toCenter, dir), miss = toCenter.sqrMagnitude - along * along, r = c.Radius;
                float distance = along - Mathf.Sqrt(Mathf.Max(0f, r * r - miss));
                if (miss <= r * r && distance >= 0f && distance <= maxDistance && distance < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime;

        public bool IsName(string name) => state == name;
    }

    public class Animator : Behaviour
    {
        [Serializable]
        internal class Event
        {
            public string trigger;
            public float delay;
            public string message;
        }

        [SerializeField] internal List<Event> events = new List<Event>();
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetInteger(string name, int value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            if (!isActiveAndEnabled) return;
            foreach (var e in events.Where(e => e.trigger == name))
                Host.timers.Add(Tuple.Create<Action, float>(() =>
                {
                    parameters[name] = false;
                    if (isActiveAndEnabled) gameObject.SendMessage(e.message);
                }, Time.time + e.delay));
        }

        /// <summary>
        /// Switches state at once and ignores layer and normalizedTime, and
        /// GetCurrentAnimatorStateInfo always reports normalizedTime 0, whereas Unity's state
        /// advances with playback.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => state = stateName;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float playingUntil;

        public bool isPlaying => isActiveAndEnabled && Host.unscaledTime < playingUntil;

        public void Play() => PlayOneShot(clip);

        /// <summary>
        /// Ignores volumeScale and only records when the longest clip ends, since this stub plays
        /// no sound.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && isActiveAndEnabled) playingUntil = Mathf.Max(playingUntil, Host.unscaledTime + clip.length);
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool instanced;

        public Material material
        {
            get
            {
                if (!instanced) sharedMaterial = sharedMaterial == null ? new Material("Default") : new Material(sharedMaterial);
                instanced = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(string name)
        {
            this.name = name;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }
}
