// The host part of the engine stand-in: what the engine's player and editor do around the
// scripts (stepping frames, input, building scenes and prefabs, animation states). It is not
// Unity's API; the example and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        public const float Frame = 1f / 60f;

        // Forgets every object, scene builder, saved pref, key and timer.
        public static void Reset(int seed = 1)
        {
            World.Reset();
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.DeleteAll();
            Random.InitState(seed);
            AudioListener.volume = 1;
            Application.targetFrameRate = -1;
            Application.quit = false;
            QualitySettings.vSyncCount = 1;
            EventSystem.current.pointerOverUI = false;
            GUI.labels.Clear();
            NetworkManager.singleton = null;
            NetworkServer.active = false;
        }

        public static void Scene(string name, Action build) => SceneManagement.SceneManager.builders[name] = build;

        // Builds a scene at once, the way the player opens its first scene.
        public static void Open(string name) => SceneManagement.SceneManager.Load(name);

        public static string ActiveScene => SceneManagement.SceneManager.GetActiveScene().name;

        // An object outside every scene: nothing finds it or runs its messages; Instantiate copies it.
        public static GameObject Prefab(string name, params Type[] components)
        {
            World.prefabMode++;
            try { return new GameObject(name, components); }
            finally { World.prefabMode--; }
        }

        // A child object; under a prefab it is part of that prefab.
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            if (parent.isPrefab) World.prefabMode++;
            try
            {
                var g = new GameObject(name);
                g.transform.SetParent(parent.transform, false);
                foreach (var t in components) g.AddComponent(t);
                return g;
            }
            finally { if (parent.isPrefab) World.prefabMode--; }
        }

        public static void Step(float dt = Frame) => World.Step(dt);

        public static void Run(float seconds, float dt = Frame)
        {
            for (float t = 0; t < seconds - 1e-4f; t += dt) World.Step(dt);
        }

        public static bool RunUntil(Func<bool> done, float maxSeconds, float dt = Frame)
        {
            for (float t = 0; t < maxSeconds; t += dt)
            {
                if (done()) return true;
                World.Step(dt);
            }
            return done();
        }

        // --- input ---
        public static Vector2 ScreenPoint(Vector3 world) => Camera.main.WorldToScreenPoint(world);

        public static void MouseDown(Vector2 screen)
        {
            Input.mousePosition = screen;
            Input.mouseDown[0] = true;
        }

        public static void MouseMove(Vector2 screen) => Input.mousePosition = screen;

        public static void MouseUp(Vector2 screen)
        {
            Input.mousePosition = screen;
            Input.mouseUp[0] = true;
        }

        // A press and a release at a world point, a frame each.
        public static void Tap(Vector3 world)
        {
            MouseDown(ScreenPoint(world));
            Step();
            MouseUp(ScreenPoint(world));
            Step();
        }

        // A drag across the screen: press, move, release, a frame each.
        public static void Drag(Vector2 from, Vector2 to)
        {
            MouseDown(from);
            Step();
            MouseMove(to);
            Step();
            MouseUp(to);
            Step();
        }

        public static void KeyDown(KeyCode key) { Input.down.Add(key); Input.held.Add(key); }
        public static void KeyUp(KeyCode key) { Input.up.Add(key); Input.held.Remove(key); }

        public static void Press(KeyCode key)
        {
            KeyDown(key);
            Step();
            KeyUp(key);
        }

        public static void Touches(params Touch[] touches)
        {
            Input.touches.Clear();
            Input.touches.AddRange(touches);
        }

        public static bool PointerOverUI { set => EventSystem.current.pointerOverUI = value; }

        // A finger on a button: pointer down to its event triggers, then on release its click.
        public static void PointerDown(Button button)
        {
            foreach (var trigger in button.GetComponents<EventTrigger>()) trigger.OnPointerDown(new PointerEventData(EventSystem.current));
        }

        public static void PointerUp(Button button)
        {
            foreach (var trigger in button.GetComponents<EventTrigger>()) trigger.OnPointerUp(new PointerEventData(EventSystem.current));
            if (button.interactable && button.enabled) button.onClick.Invoke();
        }

        public static void Click(Button button)
        {
            PointerDown(button);
            PointerUp(button);
        }

        // --- what an engine shows ---
        // The exceptions the scripts threw; the engine logs them and goes on.
        public static IReadOnlyList<Exception> Errors => World.errors;

        public static void SetState(Animator animator, string name, string tag = null, float length = 1) =>
            animator.state = new AnimatorStateInfo { stateName = name, stateTag = tag, length = length };

        public static IReadOnlyList<string> Labels => GUI.labels;

        public static bool HasQuit => Application.quit;

        // The player sends the app to the background.
        public static void AppPause() => World.Broadcast("OnApplicationPause", true, true);

        public static int Renders(Camera camera) => camera.renders;

        // A second player joining the host's match, in this process.
        public static GameObject JoinRemotePlayer() => NetworkManager.singleton.AddPlayer(false);
    }
}
