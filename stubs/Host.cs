// A stand-in for the Unity engine's player loop, not the engine and not part of its API: it clears the
// scene, runs one frame with the keys held on it, and keeps the log of what was played and written.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<(Collider, Collider)> contacts = new List<(Collider, Collider)>();
        static int frames;

        // Sounds and particles played or stopped, and Debug.Log's messages, in order.
        public static readonly List<string> log = new List<string>();

        public static void Clear()
        {
            objects.Clear();
            behaviours.Clear();
            contacts.Clear();
            log.Clear();
            frames = 0;
            Time.time = 0;
            Input.held.Clear();
            Random.source = new System.Random(1);
        }

        // Start on behaviours that have not started, then Update, then invokes (also on inactive
        // objects) and coroutines that are due, then the physics; game time then moves one frame on.
        public static void Frame(params KeyCode[] held)
        {
            Input.before = Input.held;
            Input.held = new HashSet<KeyCode>(held);
            var current = behaviours.ToList();
            foreach (var behaviour in current.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in current.Where(b => b.started && b.gameObject.activeInHierarchy)) behaviour.Send("Update");
            foreach (var behaviour in current)
            {
                Resume(behaviour.invokes);
                if (behaviour.gameObject.activeInHierarchy) Resume(behaviour.coroutines);
            }
            Physics();
            Time.time = ++frames * Time.deltaTime;
        }

        static void Resume(List<Routine> routines)
        {
            foreach (var routine in routines.ToList())
                if (routines.Contains(routine) && routine.at <= Time.time + Time.deltaTime / 2) Routine.Step(routines, routine);
        }

        // A Rigidbody falls and rests on top of the non-trigger boxes it sinks into; OnCollisionEnter
        // and OnTriggerEnter go to both objects on the frame their contact begins.
        static void Physics()
        {
            var colliders = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>()).ToList();
            var now = new List<(Collider, Collider)>();
            foreach (var body in colliders)
            {
                var rigidbody = body.GetComponent<Rigidbody>();
                if (rigidbody == null) continue;
                rigidbody.velocity += Vector3.up * (-9.81f * Time.deltaTime);
                body.transform.position += rigidbody.velocity * Time.deltaTime;
                foreach (var ground in colliders.Where(c => !c.isTrigger && c.gameObject != body.gameObject && Overlap(body, c)))
                {
                    body.transform.position += Vector3.up * ((ground.size.y + body.size.y) / 2 - (body.transform.position.y - ground.transform.position.y));
                    rigidbody.velocity = new Vector3(rigidbody.velocity.x, Math.Max(rigidbody.velocity.y, 0), rigidbody.velocity.z);
                    now.Add((body, ground));
                }
            }
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && colliders[i].gameObject != colliders[j].gameObject && Overlap(colliders[i], colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in now.Where(pair => !contacts.Contains(pair) && !contacts.Contains((pair.Item2, pair.Item1))))
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Send(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : new Collision(b));
                Send(b, a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : new Collision(a));
            }
            contacts = now;
        }

        static void Send(Collider to, Collider other, string message, object argument)
        {
            if (!to.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) return;
            foreach (var behaviour in to.gameObject.components.OfType<MonoBehaviour>().ToList()) behaviour.Send(message, argument);
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 gap = a.transform.position - b.transform.position, reach = a.size + b.size;
            return Math.Abs(gap.x) * 2 < reach.x && Math.Abs(gap.y) * 2 < reach.y && Math.Abs(gap.z) * 2 < reach.z;
        }
    }
}
