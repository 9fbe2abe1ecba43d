// Stand-in for Unity's audio, particles, animation, rendering, uGUI, TextMeshPro and the Input System, written here
// from the scripts' calls. The speakers' stand-in prints one line a sound; art has names and nothing more.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip.name);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("sound: " + clip.name);
    }

    // On its first frame it emits a burst that dies off after its lifetime.
    public class ParticleSystem : Component
    {
        public int burst = 30;
        public float lifetime = 1f;
        float emitted = -1;
        public int particleCount
        {
            get
            {
                if (emitted < 0) emitted = Time.time;
                return Time.time - emitted < lifetime ? burst : 0;
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);
        // No state machine here reads triggers.
        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
    }

    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        public bool isPressed;
        public bool IsPressed() => isPressed;
    }

    // The start sets it for the frame a key went down.
    public class ButtonControl : InputControl
    {
        public bool wasPressedThisFrame;
    }

    public class Keyboard
    {
        public static Keyboard current;
        public ButtonControl anyKey = new ButtonControl();
    }

    public class Gamepad
    {
        public static Gamepad current;
        public InputControl[] allControls = new InputControl[0];
    }

    public class InputAction
    {
        public struct CallbackContext
        {
            readonly Vector2 value;
            public bool performed { get; }
            public CallbackContext(Vector2 value, bool performed) { this.value = value; this.performed = performed; }
            public T ReadValue<T>() where T : struct => (T)(object)value;
        }
    }
}
