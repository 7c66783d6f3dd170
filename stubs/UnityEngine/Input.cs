// Stand-in for Unity's Input System: an actions asset read from its JSON, maps, actions, PlayerInput and the
// host's typed device events, matched to actions only through the asset's bindings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace UnityEngine.InputSystem
{
    /// <summary>The host's side: device controls and their current values.</summary>
    public static class InputSystem
    {
        static readonly Dictionary<string, Vector2> controls = new Dictionary<string, Vector2>();

        internal static void Reset() { controls.Clear(); Gamepad.current = null; }

        internal static Vector2 Read(string path) => controls.TryGetValue(path, out var v) ? v : Vector2.zero;

        /// <summary>One device event at the current time: a button's value in x (1 pressed, 0 released), or a stick's direction.</summary>
        public static void Feed(string controlPath, Vector2 value)
        {
            controls[controlPath] = value;
            string device = controlPath.Split('/')[0];
            if (device == "<Gamepad>") Gamepad.current ??= new Gamepad();
            foreach (var input in Engine.Live<PlayerInput>().Where(p => p.gameObject.activeInHierarchy && p.actions != null).ToList())
            {
                input.currentControlScheme = input.actions.schemes.FirstOrDefault(s => s.devices.Contains(device)).name ?? input.currentControlScheme;
                foreach (var action in input.actions.maps.Where(m => m.enabled).SelectMany(m => m.actions).ToList())
                    if (action.bindings.Any(b => b.Uses(controlPath))) action.Refresh();
            }
        }
    }

    public class Gamepad
    {
        /// <summary>Null until a gamepad control is used.</summary>
        public static Gamepad current { get; internal set; }
    }

    internal class InputBinding
    {
        public string path;
        public (float x, float y) scale = (1, 1);
        public readonly Dictionary<string, InputBinding> parts = new Dictionary<string, InputBinding>();

        public bool Uses(string control) => path == control || parts.Values.Any(p => p.path == control);

        /// <summary>A 2DVector composite sums its parts and normalizes; a plain control gives its value, scaled.</summary>
        public Vector2 Value()
        {
            if (parts.Count == 0) { var v = InputSystem.Read(path); return new Vector2(v.x * scale.x, v.y * scale.y); }
            float Part(string name) => parts.TryGetValue(name, out var p) && InputSystem.Read(p.path).x >= 0.5f ? 1 : 0;
            return new Vector2(Part("right") - Part("left"), Part("up") - Part("down")).normalized;
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        internal readonly List<InputActionMap> maps = new List<InputActionMap>();
        internal readonly List<(string name, List<string> devices)> schemes = new List<(string, List<string>)>();
        internal PlayerInput owner;

        public InputActionMap FindActionMap(string nameOrId) => maps.FirstOrDefault(m => m.name == nameOrId);

        public static InputActionAsset FromJson(string json)
        {
            var root = JsonDocument.Parse(json).RootElement;
            var asset = new InputActionAsset { name = root.GetProperty("name").GetString() };
            foreach (var m in root.GetProperty("maps").EnumerateArray())
            {
                var map = new InputActionMap { name = m.GetProperty("name").GetString(), asset = asset };
                foreach (var a in m.GetProperty("actions").EnumerateArray())
                    map.actions.Add(new InputAction { name = a.GetProperty("name").GetString(), type = a.GetProperty("type").GetString(), map = map });
                InputBinding composite = null;
                foreach (var b in m.GetProperty("bindings").EnumerateArray())
                {
                    var binding = new InputBinding { path = b.GetProperty("path").GetString(), scale = Scale(b) };
                    if (Flag(b, "isPartOfComposite")) { composite.parts[b.GetProperty("name").GetString()] = binding; continue; }
                    map.actions.First(a => a.name == b.GetProperty("action").GetString()).bindings.Add(binding);
                    composite = Flag(b, "isComposite") ? binding : null;
                }
                asset.maps.Add(map);
            }
            foreach (var s in root.GetProperty("controlSchemes").EnumerateArray())
                asset.schemes.Add((s.GetProperty("name").GetString(), s.GetProperty("devices").EnumerateArray().Select(d => d.GetProperty("devicePath").GetString()).ToList()));
            return asset;
        }

        /// <summary>A binding's ScaleVector2(x=…,y=…) processor; no other processor is read.</summary>
        static (float, float) Scale(JsonElement b)
        {
            var match = Regex.Match(b.TryGetProperty("processors", out var p) ? p.GetString() : "", @"ScaleVector2\(([^)]*)\)");
            var values = match.Groups[1].Value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(a => a.Split('='))
                .ToDictionary(a => a[0].Trim(), a => float.Parse(a[1], CultureInfo.InvariantCulture));
            return (values.GetValueOrDefault("x", 1), values.GetValueOrDefault("y", 1));
        }

        static bool Flag(JsonElement e, string name) => e.TryGetProperty(name, out var v) && v.GetBoolean();
    }

    public class InputActionMap
    {
        internal readonly List<InputAction> actions = new List<InputAction>();
        internal InputActionAsset asset;
        public string name { get; internal set; }
        public bool enabled { get; private set; }

        /// <summary>A value action already away from zero is performed at once; buttons wait for their next press.</summary>
        public void Enable()
        {
            if (enabled) return;
            enabled = true;
            foreach (var action in actions.Where(a => a.type != "Button")) action.Refresh();
        }

        /// <summary>An action in progress is canceled.</summary>
        public void Disable()
        {
            if (!enabled) return;
            foreach (var action in actions.Where(a => a.inProgress)) action.Send(InputActionPhase.Canceled, default(Vector2));
            enabled = false;
        }
    }

    public enum InputActionPhase { Started, Performed, Canceled }

    public class InputAction
    {
        internal readonly List<InputBinding> bindings = new List<InputBinding>();
        internal InputActionMap map;
        internal string type;
        internal bool inProgress;
        Vector2 value;
        public string name { get; internal set; }

        /// <summary>Reads the bound controls; a button gives started and performed on a press and canceled on release,
        /// a value gives performed on each change and canceled back at zero.</summary>
        internal void Refresh()
        {
            var now = bindings.Select(b => b.Value()).OrderByDescending(v => v.sqrMagnitude).FirstOrDefault();
            if (type == "Button")
            {
                bool pressed = now.x >= 0.5f;
                if (pressed == inProgress) return;
                if (pressed) { Send(InputActionPhase.Started, 1f); Send(InputActionPhase.Performed, 1f); }
                else Send(InputActionPhase.Canceled, 0f);
                return;
            }
            if (now.Equals(value)) return;
            if (now == Vector2.zero) { if (inProgress) Send(InputActionPhase.Canceled, now); }
            else
            {
                if (!inProgress) Send(InputActionPhase.Started, now);
                Send(InputActionPhase.Performed, now);
            }
            value = now;
        }

        internal void Send(InputActionPhase phase, object read)
        {
            inProgress = phase != InputActionPhase.Canceled;
            if (phase == InputActionPhase.Canceled) value = Vector2.zero;
            var context = new CallbackContext { action = this, phase = phase, read = read };
            var owner = map.asset.owner;
            if (owner == null) return;
            foreach (var b in owner.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(b, "On" + name, context);
        }

        public struct CallbackContext
        {
            internal object read;
            public InputAction action { get; internal set; }
            public InputActionPhase phase { get; internal set; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public T ReadValue<T>() => (T)read;
        }
    }

    /// <summary>Sends each callback of an action in an enabled map to the On&lt;Action&gt; methods of the components on its object.</summary>
    public class PlayerInput : MonoBehaviour
    {
        InputActionAsset asset;
        public string defaultActionMap { get; set; }
        public string currentControlScheme { get; internal set; }

        public InputActionAsset actions
        {
            get => asset;
            set { asset = value; asset.owner = this; }
        }

        void Awake() => actions?.FindActionMap(defaultActionMap)?.Enable();
    }
}
