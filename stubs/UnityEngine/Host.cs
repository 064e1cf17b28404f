// Stand-in for Unity's player loop and scene loading, with the few hooks that a host (the example,
// the tests) needs in Unity's place: scene 0's setup, prefabs, one frame, unload everything.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading, sceneLoadPending;
        internal static int frameCount;
        static Action sceneZero;

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool quitRequested;

        /// <summary>Objects under a prefab are outside the scene: no Awake, Start or Update; their
        /// Instantiate copies are live.</summary>
        public static void MarkPrefab(GameObject go) => go.prefab = true;

        /// <summary>Registers scene 0's setup and loads it now.</summary>
        public static void Boot(Action setupSceneZero)
        {
            sceneZero = setupSceneZero;
            LoadSceneZero();
        }

        static void LoadSceneZero()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.prefab && !g.kept).ToList()) Remove(go);
            loading = true;
            try { sceneZero(); }
            finally { loading = false; }
            // As when Unity loads a scene: every object is set up before the first Awake.
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) mb.WakeIfActive();
        }

        /// <summary>One frame of 1/60 s: Start, physics, Update, coroutines, then the frame's
        /// destroys and a scene load that was asked for.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;

            // What a Start creates is started in the same pass, before this frame's Update.
            List<MonoBehaviour> starting;
            while ((starting = Live().Where(mb => !mb.started && Alive(mb)).ToList()).Count > 0)
                foreach (MonoBehaviour mb in starting)
                {
                    if (!Alive(mb)) continue;
                    mb.started = true;
                    mb.Send("Start");
                }
            Physics2D.Step();
            foreach (MonoBehaviour mb in Live().ToList())
                if (Alive(mb) && mb.started) mb.Send("Update");
            foreach (Coroutine c in coroutines.ToList())
                if (coroutines.Contains(c) && frameCount >= c.resumeFrame && Time.time >= c.resumeTime) Step(c);

            Input.EndFrame();
            foreach (Object o in pendingDestroy.ToList()) Remove(o);
            pendingDestroy.Clear();
            if (sceneLoadPending)
            {
                sceneLoadPending = false;
                LoadSceneZero();
            }
        }

        /// <summary>Destroys everything, prefabs and kept objects too, and resets the clock: a clean
        /// world for the next test.</summary>
        public static void UnloadAll()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) Remove(go);
            pendingDestroy.Clear();
            coroutines.Clear();
            Physics2D.Reset();
            Input.EndFrame();
            Time.time = 0f;
            Time.timeScale = 1f;
            quitRequested = sceneLoadPending = false;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>();

        static bool Alive(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        /// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits
        /// scaled game time.</summary>
        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more)
            {
                coroutines.Remove(c);
                return;
            }
            c.resumeFrame = frameCount + 1;
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        static void Remove(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) Remove(child.gameObject);
                foreach (Component c in go.components.ToList()) Remove(c);
                go.transform.SetParent(null);
                objects.Remove(go);
            }
            else
            {
                ((Component)o).gameObject.components.Remove((Component)o);
                coroutines.RemoveAll(c => c.owner == o);
            }
            o.destroyed = true;
        }
    }
}
