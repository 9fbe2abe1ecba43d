// Stand-in for Unity's physics, spheres only on a flat floor (no gravity), written here from the scripts' calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
    }

    public class Collision
    {
        public Collider collider;
    }

    // Mass 1.
    public class Rigidbody : Component
    {
        /// <summary>
        /// useGravity, freezeRotation and angularDamping are never read here: bodies get no gravity
        /// and no rotation, unlike Unity.
        /// </summary>
        public bool useGravity = true, freezeRotation;
        public float linearDamping, angularDamping = 0.05f;
        public Vector3 linearVelocity;
        Vector3 force, impulse;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) impulse += force;
            else this.force += force;
        }

        internal void Move(float dt)
        {
            linearVelocity = (linearVelocity + force * dt + impulse) / (1 + linearDamping * dt);
            force = impulse = Vector3.zero;
            position += linearVelocity * dt;
        }
    }

    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Enemy", "Wall" };
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
    }

    public static class Physics
    {
        static HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        internal static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.UnionWith(new[] { (layer1, layer2), (layer2, layer1) });
            else ignored.ExceptWith(new[] { (layer1, layer2), (layer2, layer1) });
        }

        static bool Touch(Collider c, Vector3 center, float radius) => (c.transform.position - center).magnitude <= c.radius + radius + 0.001f;

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(c => Touch(c, position, radius)).ToArray();

        // Bodies move, touching solids are moved apart, then the trigger and collision messages go out.
        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>()) body.Move(Time.fixedDeltaTime);
            var all = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (!ignored.Contains((all[i].gameObject.layer, all[j].gameObject.layer)) && Touch(all[i], all[j].transform.position, all[j].radius))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now) if (!a.isTrigger && !b.isTrigger) Separate(a, b);
            // Trigger and collision messages go out even when neither collider has a Rigidbody;
            // Unity needs one on at least one side.
            foreach (var (a, b) in now)
            {
                bool was = contacts.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    if (!was)
                    {
                        Engine.Send(a.gameObject, "OnTriggerEnter", b);
                        Engine.Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    Engine.Send(a.gameObject, "OnTriggerStay", b);
                    Engine.Send(b.gameObject, "OnTriggerStay", a);
                }
                else
                {
                    string message = was ? "OnCollisionStay" : "OnCollisionEnter";
                    Engine.Send(a.gameObject, message, new Collision { collider = b });
                    Engine.Send(b.gameObject, message, new Collision { collider = a });
                }
            }
            // Only pairs that include a trigger get an exit message; OnCollisionExit is never
            // sent, unlike Unity.
            foreach (var (a, b) in contacts)
                if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a && b && a.gameObject.activeSelf && b.gameObject.activeSelf)
                {
                    Engine.Send(a.gameObject, "OnTriggerExit", b);
                    Engine.Send(b.gameObject, "OnTriggerExit", a);
                }
            contacts = now;
        }

        // Bodies with a Rigidbody are moved out sideways (half each when both have one, and then they share their speed along the push).
        static void Separate(Collider a, Collider b)
        {
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if (!ra && !rb) return;
            Vector3 d = b.transform.position - a.transform.position;
            float r = a.radius + b.radius, dy = d.y;
            d.y = 0;
            Vector3 n = d.magnitude > 0 ? d.normalized : new Vector3(1, 0, 0);
            Vector3 push = n * MathF.Max(MathF.Sqrt(MathF.Max(r * r - dy * dy, 0)) - d.magnitude, 0);
            if (ra && rb)
            {
                push = push * 0.5f;
                float va = Dot(ra.linearVelocity, n), vb = Dot(rb.linearVelocity, n);
                if (va > vb)
                {
                    ra.linearVelocity += n * ((vb - va) / 2);
                    rb.linearVelocity += n * ((va - vb) / 2);
                }
            }
            if (ra) a.transform.position -= push;
            if (rb) b.transform.position += push;
        }

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }
}
