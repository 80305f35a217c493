// Stand-in for the Unity engine: the engine loop that the host and the tests drive.
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Drives the engine stand-in: no engine runs, the host builds the scene and steps frames.
    /// <list type="bullet">
    /// <item>Reset(): a fresh world for a test: destroys every scene object, clears time, input, invokes,
    /// coroutines, queued messages, errors and the quit flag; PlayerPrefs are read again from the data folder.</item>
    /// <item>SetDataFolder(path): Application.persistentDataPath (default: env GAME_DATA_DIR, else ./data);
    /// PlayerPrefs are read again from there. SetScreenSize(width, height): Screen size (default 720 x 1280).</item>
    /// <item>CreateObject(name, parent = null, rect = false): a scene object (a RectTransform one when asked or
    /// when the parent has one); under a prefab it belongs to that prefab. It sleeps (no Awake/OnEnable)
    /// until WakeScene, so the host can fill its serialized fields first.
    /// CreatePrefab(name, rect = false): an object outside the scene (no Find, no life cycle) for Instantiate.</item>
    /// <item>WakeScene(params GameObject[] first): wakes the sleeping objects: the given ones (their trees)
    /// first, then the rest in hierarchy order: Awake then OnEnable for each active component; Start comes in
    /// the next Step. Null strings, arrays, lists and serializable objects of scripts are made empty first,
    /// as a scene load leaves them. Objects that scripts create (new GameObject, AddComponent,
    /// Instantiate) wake at once; objects the host creates later sleep until WakeScene is called again.</item>
    /// <item>Step(dt): one frame of dt seconds: time advances (scaled by Time.timeScale), the input set for the
    /// frame applies, queued UnitySendMessage calls are delivered, then Start, Update, coroutines, Invoke,
    /// Animator, LateUpdate, layout groups, Destroy, end-of-frame coroutines; and the quit if
    /// Application.Quit was called.</item>
    /// <item>SetMouse(x, y, pressed): mouse position and left button from the next frame on (Down/Up come from the
    /// change). SetTouch(x, y, phase): touch 0 for the next frame only. SetKey(key, down): a key from the
    /// next frame on (GetKeyDown/GetKeyUp from the change).</item>
    /// <item>Pause(paused): OnApplicationPause(paused). Quit(): OnApplicationQuit, PlayerPrefs saved, HasQuit.</item>
    /// <item>SceneObjects(): every scene object, depth first; Errors: the errors and exceptions logged;
    /// LogEnabled: whether Debug writes to standard error.</item>
    /// <item>AddPersistentListener(unityEvent, target, method, argument = null): a listener as a prefab wires
    /// it (a Button's onClick calling a script's method); Instantiate points its clone at the cloned target.</item>
    /// <item>SetAnimatorClip(animator, state, length, eventMethod = null, isDefault = false): the placeholder clip
    /// of a state: once the state has played for length seconds (scaled time × Animator.speed), eventMethod
    /// is sent to the animator's object (SendMessage); the default state plays when the animator is enabled.
    /// AddAnimationEvent(animator, state, time, method, argument = null): one more event of that clip, at a
    /// time, with an optional argument (ScaleNumberCallBack(4), ...). Play(state) restarts the clip;
    /// events do not repeat. CurrentState(animator): the state it plays.</item>
    /// <item>SetResource(path, asset): what Resources.Load(path) of the asset's type returns (a prefab that an asset
    /// bundle holds), until the next SetResource of that path.</item>
    /// <item>Java side: AndroidJavaClass/AndroidJavaObject reach C# classes marked [JavaClass("java.class.Name")]
    /// (see JavaClassAttribute); UnityPlayer.UnitySendMessage(object, method, text) is delivered in the next Step.</item>
    /// </list>
    /// </summary>
    public static class EngineLoop
    {
        private struct QueuedMessage
        {
            internal string m_strObject;
            internal string m_strMethod;
            internal string m_strText;
        }

        private static readonly ConcurrentQueue<QueuedMessage> s_queueMessages = new ConcurrentQueue<QueuedMessage>();
        private static List<GameObject> s_listSleeping = new List<GameObject>();
        internal static List<string> s_listErrors = new List<string>();
        internal static bool s_bQuitRequested;

        public static bool LogEnabled { get; set; } = true;
        public static bool HasQuit { get; private set; }
        public static IReadOnlyList<string> Errors { get { return s_listErrors; } }

        public static void Reset()
        {
            World.Reset();
            Coroutines.Reset();
            Invokes.Reset();
            Animator.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            QueuedMessage m;
            while (s_queueMessages.TryDequeue(out m))
            {
            }
            s_listSleeping = new List<GameObject>();
            s_listErrors = new List<string>();
            s_bQuitRequested = false;
            HasQuit = false;
        }

        public static void SetDataFolder(string path)
        {
            Application.s_strDataPath = System.IO.Path.GetFullPath(path);
            PlayerPrefs.Reset();
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static GameObject CreateObject(string name, Transform parent = null, bool rect = false)
        {
            GameObject go = new GameObject(name, parent, rect || parent is RectTransform, true);
            go.m_bAsleep = true;
            s_listSleeping.Add(go);
            return go;
        }

        public static GameObject CreatePrefab(string name, bool rect = false)
        {
            GameObject go = new GameObject(name, null, rect, false);
            go.m_bPrefab = true;
            return go;
        }

        public static void WakeScene(params GameObject[] first)
        {
            List<GameObject> listSleeping = s_listSleeping;
            s_listSleeping = new List<GameObject>();
            foreach (GameObject go in listSleeping)
            {
                foreach (Component c in go.m_listComponents)
                {
                    Serialization.FillNulls(c);
                }
            }
            foreach (GameObject go in first)
            {
                for (Transform t = go.m_transform; t != null; t = t.m_parent)
                {
                    t.m_gameObject.m_bAsleep = false;
                }
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.m_gameObject.m_bAsleep = false;
                }
                World.RefreshTree(go);
            }
            foreach (GameObject go in listSleeping)
            {
                go.m_bAsleep = false;
            }
            foreach (Transform root in World.RootTransforms().ToArray())
            {
                World.RefreshTree(root.m_gameObject);
            }
        }

        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            DeliverMessages();
            World.RunStarts();
            World.RunFrameMessage("Update");
            Coroutines.Tick(false);
            Invokes.Tick();
            Animator.Tick();
            World.RunFrameMessage("LateUpdate");
            LayoutGroup.LayoutAll();
            World.ProcessDestroys();
            Coroutines.Tick(true);
            if (s_bQuitRequested && !HasQuit)
            {
                Quit();
            }
        }

        public static void SetMouse(float x, float y, bool pressed)
        {
            Input.s_vNextMouse = new Vector3(x, y, 0f);
            Input.s_bNextMouseHeld = pressed;
        }

        public static void SetTouch(float x, float y, TouchPhase phase)
        {
            Touch t = new Touch();
            t.position = new Vector2(x, y);
            t.phase = phase;
            Input.s_listNextTouches.Add(t);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                Input.s_setNextKeys.Add(key);
            }
            else
            {
                Input.s_setNextKeys.Remove(key);
            }
        }

        public static void Pause(bool paused)
        {
            World.SendToAll("OnApplicationPause", new object[] { paused });
        }

        public static void Quit()
        {
            World.SendToAll("OnApplicationQuit", null);
            PlayerPrefs.Save();
            HasQuit = true;
        }

        public static List<GameObject> SceneObjects()
        {
            return World.SceneObjects();
        }

        public static void AddPersistentListener(UnityEventBase unityEvent, Object target, string method, object argument = null)
        {
            unityEvent.AddPersistent(target, method, argument);
        }

        public static void SetAnimatorClip(Animator animator, string state, float length, string eventMethod = null, bool isDefault = false)
        {
            animator.SetClip(state, length, isDefault);
            if (eventMethod != null)
            {
                animator.AddEvent(state, length, eventMethod, null);
            }
        }

        public static void AddAnimationEvent(Animator animator, string state, float time, string method, object argument = null)
        {
            animator.AddEvent(state, time, method, argument);
        }

        public static string CurrentState(Animator animator)
        {
            return animator.CurrentState;
        }

        public static void SetResource(string path, Object asset)
        {
            Resources.Set(path, asset);
        }

        internal static void PostMessage(string strObject, string strMethod, string strText)
        {
            QueuedMessage m = new QueuedMessage();
            m.m_strObject = strObject;
            m.m_strMethod = strMethod;
            m.m_strText = strText;
            s_queueMessages.Enqueue(m);
        }

        /// <summary>What was queued before this frame goes to the active object of that name.</summary>
        private static void DeliverMessages()
        {
            int nCount = s_queueMessages.Count;
            QueuedMessage m;
            for (int i = 0; i < nCount && s_queueMessages.TryDequeue(out m); i++)
            {
                GameObject go = GameObject.Find(m.m_strObject);
                if (go == null)
                {
                    Debug.LogError("SendMessage: object " + m.m_strObject + " not found!");
                    continue;
                }
                go.SendMessage(m.m_strMethod, m.m_strText);
            }
        }
    }
}
