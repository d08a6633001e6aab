// Stand-in for the Unity engine (UnityEngine): the player loop and scene loading, with the calls a
// host (the example and the tests) makes in place of the engine's editor and device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static bool inEndOfFrame;
        internal static bool inFrame;
        static double fixedTime;
        internal static int frame;
        internal static double time, realtime;

        public static string SceneName { get; private set; }
        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyDictionary<string, object> Prefs => prefs;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        internal static bool HasScene(string name)
        {
            if (!scenes.ContainsKey(name))
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
            return scenes.ContainsKey(name);
        }

        // Destroys every object that DontDestroyOnLoad did not keep, then builds the named scene.
        public static void LoadScene(string name)
        {
            if (!HasScene(name))
                return;
            foreach (GameObject go in Live())
                if (go.transform.parent == null && !go.kept)
                    DestroyNow(go);
            SceneName = name;
            scenes[name]();
        }

        internal static void RequestScene(string name) => pendingScene = name;

        // A prefab: an object kept out of the scene, which gets no messages; Instantiate makes live copies.
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void Touch(float x, float y)
        {
            Move(x, y);
            Input.held = Input.down = true;
        }

        public static void Move(float x, float y) => Input.mousePosition = new Vector3(x, y, 0f);

        public static void Lift()
        {
            Input.held = false;
            Input.up = true;
        }

        public static void PressKey(KeyCode key) => Input.keys.Add(key);

        // A fresh device: no objects but the prefabs, empty PlayerPrefs, time at zero, services signed out.
        public static void Reset()
        {
            foreach (GameObject go in Live())
                if (go.transform.parent == null)
                    DestroyNow(go);
            coroutines.Clear();
            destroyQueue.Clear();
            later.Clear();
            loading.Clear();
            prefs.Clear();
            pendingScene = SceneName = null;
            QuitRequested = false;
            time = realtime = fixedTime = 0;
            Time.timeScale = 1f;
            Random.InitState(0);
            SetScreen(1080, 1920);
            Input.held = Input.down = Input.up = false;
            Social.Active = new LocalPlatform();
            GooglePlayGames.PlayGamesPlatform.ResetStandIn();
            Facebook.Unity.FB.ResetStandIn();
            GoogleMobileAds.Api.InterstitialAd.StandInFailNextLoad = false;
        }

        public static void RunFrames(int count)
        {
            inFrame = true;
            for (int i = 0; i < count; i++)
                Frame();
            inFrame = false;
        }

        static void Frame()
        {
            frame++;
            Time.deltaTime = FrameStep * Time.timeScale;
            time += Time.deltaTime;
            realtime += FrameStep;
            foreach ((int frame, Action action) item in later.FindAll(l => l.frame <= frame))
            {
                later.Remove(item);
                item.action();
            }

            foreach (MonoBehaviour m in Running(false))
                if (!m.started && Runs(m))
                {
                    m.started = true;
                    Send(m, "Start");
                }

            for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
            {
                foreach (MonoBehaviour m in Running(true))
                    if (Runs(m))
                        Send(m, "FixedUpdate");
                foreach (GameObject go in Live())
                    if (go.activeInHierarchy && go.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                        go.transform.position += (Vector3)body.velocity * Time.fixedDeltaTime;
            }

            // Only Update is sent to running scripts in this stub, unlike Unity, which also sends
            // LateUpdate after Update and the coroutines that yield null, so a LateUpdate method
            // is never called here.
            foreach (MonoBehaviour m in Running(true))
                if (Runs(m))
                    Send(m, "Update");

            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && !co.endOfFrame && frame >= co.frame && (co.realtime ? realtime : time) >= co.at - 1e-6)
                    Resume(co);
            Input.down = Input.up = false;
            Input.keys.Clear();

            inEndOfFrame = true;
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.endOfFrame && frame >= co.frame)
                    Resume(co);
            inEndOfFrame = false;
            coroutines.RemoveAll(co => co.done);

            foreach ((Object obj, double at) item in destroyQueue.FindAll(d => time >= d.at - 1e-6))
            {
                destroyQueue.Remove(item);
                DestroyNow(item.obj);
            }

            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            foreach (AsyncOperation op in loading.ToArray())
            {
                if (op.progress < 0.9f)
                    op.progress = 0.9f;
                else if (op.allowSceneActivation)
                {
                    loading.Remove(op);
                    LoadScene(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        internal static List<GameObject> Live() => objects.FindAll(go => go.IsLive);

        static List<MonoBehaviour> Running(bool started)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in Live())
                foreach (Component c in go.components)
                    if (c is MonoBehaviour m && (m.started || !started))
                        list.Add(m);
            return list;
        }

        static bool Runs(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

        internal static void Later(Action action) => later.Add((frame + 1, action));

        // Awake once, then OnEnable, for the components of an object that has just become active,
        // and for its active children.
        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour m)
                    Wake(m);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    Activated(child.gameObject);
        }

        internal static void Wake(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Send(m, "Awake");
            }
            if (m.enabled)
                Send(m, "OnEnable");
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), mi => mi.Name == name);
                methods[(type, name)] = method;
            }
            return method;
        }

        // Calls a message method the way the engine does: private ones too, an IEnumerator one as a
        // coroutine; an exception is printed and the frame goes on.
        internal static void Send(MonoBehaviour m, string name, object arg = null)
        {
            MethodInfo method = Method(m.GetType(), name);
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine)
                    m.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Print(e.InnerException);
            }
        }

        static void Resume(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                co.done = true;
            else
                Step(co);
        }

        internal static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Print(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            // Only WaitForEndOfFrame, WaitForSeconds and WaitForSecondsRealtime are told apart
            // here. Any other yielded value, including a nested Coroutine, an AsyncOperation or
            // WaitForFixedUpdate, resumes the routine on the next frame. Unity instead waits for
            // the nested coroutine to finish, for the operation to be done, or for the next
            // FixedUpdate.
            object wait = co.routine.Current;
            co.endOfFrame = wait is WaitForEndOfFrame;
            co.realtime = wait is WaitForSecondsRealtime;
            co.frame = co.endOfFrame && !inEndOfFrame ? frame : frame + 1;
            co.at = wait is WaitForSeconds s ? time + s.seconds : wait is WaitForSecondsRealtime r ? realtime + r.seconds : 0;
        }

        static void Print(Exception e) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n')[0]);

        /// <summary>
        /// No OnDisable or OnDestroy is sent to the destroyed scripts in this stub, unlike Unity,
        /// which sends both to scripts that were awake.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            obj.destroyed = true;
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            GameObject go = (GameObject)obj;
            foreach (Transform child in go.transform)
                DestroyNow(child.gameObject);
            foreach (Component component in go.components)
                component.destroyed = true;
            go.transform.Detach();
            objects.Remove(go);
            coroutines.ForEach(co => co.done |= co.owner.gameObject == go);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load happens at the end of the frame, after the frame's scripts and coroutines.
        public static void LoadScene(string sceneName)
        {
            if (Host.HasScene(sceneName))
                Host.RequestScene(sceneName);
        }

        // Progress stops at 0.9 until allowSceneActivation is true; the scene then loads at the end of a frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Host.HasScene(sceneName))
                return null;
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Host.loading.Add(op);
            return op;
        }
    }
}
