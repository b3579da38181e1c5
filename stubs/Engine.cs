// Stand-in for Unity: the frame loop that drives the scripts. It sends Awake, OnEnable, OnDisable,
// Start, Update and LateUpdate, steps coroutines, completes async operations and destroys objects
// at the end of the frame. An exception in a script message is logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 0.02f;
        public static int frameCount;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Object> destroyQueue = new List<Object>();
        static List<(AsyncOperation operation, Task work)> operations = new List<(AsyncOperation, Task)>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            operations.Clear();
            frameCount = 0;
        }

        public static IEnumerable<GameObject> roots
        {
            get { return objects.Where(o => o.transform.parent == null && !o.destroyed).ToList(); }
        }

        // Nothing waits: no coroutine runs and no request is under way
        public static bool isIdle
        {
            get { return coroutines.Count == 0 && operations.Count == 0; }
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        // Bounded, so that a file that never prepares can't hang the host
        public static void RunUntilIdle(int maxFrames = 3000)
        {
            Step();
            for (int i = 1; i < maxFrames && !isIdle; i++)
            {
                if (operations.Count > 0)
                {
                    Thread.Sleep(1);
                }
                Step();
            }
        }

        public static void Step()
        {
            frameCount++;
            // deltaTime is always frameTime (0.02 s) here, unlike Unity, which sets it to the real
            // time since the last frame.
            Time.deltaTime = frameTime;
            foreach (var pending in operations.Where(o => o.work.IsCompleted).ToList())
            {
                operations.Remove(pending);
                Invoke(pending.operation.Complete);
            }
            // Components created during Start start in the same frame
            List<Behaviour> toStart;
            while ((toStart = behaviours.Where(b => !b.started && b.isActiveAndEnabled).ToList()).Count > 0)
            {
                foreach (Behaviour behaviour in toStart)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            SendToStarted("Update");
            // A coroutine ends with its object's destruction or deactivation
            coroutines.RemoveAll(c => c.finished || !c.owner || !c.owner.gameObject.activeInHierarchy);
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.finished && coroutine.lastFrame != frameCount && Ready(coroutine.routine.Current))
                {
                    Advance(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.finished);
            SendToStarted("LateUpdate");
            foreach (Object obj in destroyQueue.ToList())
            {
                DestroyNow(obj);
            }
            destroyQueue.Clear();
        }

        static bool Ready(object waitingFor)
        {
            if (waitingFor is CustomYieldInstruction instruction)
            {
                return !instruction.keepWaiting;
            }
            if (waitingFor is AsyncOperation operation)
            {
                return operation.isDone;
            }
            // Any other yielded value resumes on the next frame. That includes a nested
            // IEnumerator, which this stub steps past without running, unlike Unity, which runs
            // the nested routine to its end first.
            return true;
        }

        internal static void Advance(Coroutine coroutine)
        {
            coroutine.lastFrame = frameCount;
            try
            {
                coroutine.finished = !coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                coroutine.finished = true;
                Debug.LogException(e);
            }
        }

        // Runs work off the loop; the operation completes on the loop in a later frame
        internal static void Begin(AsyncOperation operation, Task work)
        {
            operations.Add((operation, work));
        }

        static void SendToStarted(string message)
        {
            foreach (Behaviour behaviour in behaviours.ToList())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, message);
                }
            }
        }

        // Awake when first alive on an active object, OnEnable / OnDisable as it is switched
        internal static void Refresh(Behaviour behaviour)
        {
            if (!behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            bool live = behaviour.awoken && behaviour.isActiveAndEnabled;
            if (live != behaviour.onEnableCalled)
            {
                behaviour.onEnableCalled = live;
                Send(behaviour, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static void RefreshTree(GameObject gameObject)
        {
            foreach (Behaviour behaviour in gameObject.components.OfType<Behaviour>().ToList())
            {
                Refresh(behaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                RefreshTree(child.gameObject);
            }
        }

        /// <summary>
        /// Sends OnDisable through Refresh but never OnDestroy, unlike Unity, which calls OnDestroy
        /// on each destroyed behaviour that had awoken.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj is Component component)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                if (component is Behaviour behaviour)
                {
                    Refresh(behaviour);
                    behaviours.Remove(behaviour);
                }
                return;
            }
            var gameObject = (GameObject)obj;
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            gameObject.destroyed = true;
            foreach (Component each in gameObject.components.ToList())
            {
                DestroyNow(each);
            }
            objects.Remove(gameObject);
        }

        internal static void Send(Behaviour behaviour, string message)
        {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                messages[key] = method;
            }
            if (method != null)
            {
                Invoke(() => method.Invoke(behaviour, null));
            }
        }

        // Logs what a script throws, as the engine does, and goes on
        public static void Invoke(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }
    }
}
