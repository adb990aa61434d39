// Stand-in for the Unity engine: its objects and components, and the frame that the host runs.
using System.Collections;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);

    internal Object Clone() => (Object)MemberwiseClone();

    public static void Destroy(Object obj) => Engine.destroys.Add(obj);
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
        Engine.Copy(original, position, rotation);
    public static T[] FindObjectsOfType<T>() => Engine.components.Where(c => c.gameObject.active).OfType<T>().ToArray();
}

public class GameObject : Object
{
    public bool activeSelf { get; internal set; } = true;
    public Transform transform { get; }
    internal bool active => !destroyed && activeSelf && (transform.parent is null || transform.parent.gameObject.active);
    internal IEnumerable<Component> components => Engine.components.Where(c => ReferenceEquals(c.gameObject, this));

    public GameObject(string name)
    {
        this.name = name;
        Engine.components.Add(transform = new Transform { gameObject = this });
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T { gameObject = this };
        Engine.components.Add(c);
        if (active && c is Behaviour b)
            Engine.Wake(b);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    public void SetActive(bool value)
    {
        bool wake = value && !activeSelf;
        activeSelf = value;
        // Deactivating only clears activeSelf and sends no OnDisable, unlike Unity, which calls
        // OnDisable on each behaviour that goes inactive.
        if (wake)
            foreach (GameObject o in Engine.Tree(this).ToList().Where(o => o.active))
                o.GetComponents<Behaviour>().ToList().ForEach(Engine.Wake);
    }

    public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T[] GetComponents<T>() => gameObject.GetComponents<T>();
}

public class Behaviour : Component
{
    bool on = true;
    internal bool awake, started;

    public bool enabled
    {
        get => on;
        // Setting false sends no OnDisable here, unlike Unity.
        set
        {
            if (value && !on && gameObject.active)
                Engine.Call(this, "OnEnable");
            on = value;
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public void StartCoroutine(string methodName) => Engine.Resume(this, (IEnumerator)Engine.Call(this, methodName));
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

// A child follows its parent's position; rotation and scale are its own.
public class Transform : Component
{
    public Transform parent;
    Vector3 localPosition;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localScale = new(1, 1, 1);

    public Vector3 position
    {
        get => parent is null ? localPosition : parent.position + localPosition;
        set => localPosition = parent is null ? value : value - parent.position;
    }

    public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { set => eulerAngles = value; }

    public Vector3 InverseTransformPoint(Vector3 point)
    {
        Vector3 v = Quaternion.Inverse(rotation) * (point - position);
        return new(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
    }

    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) =>
        rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(eulers) : Quaternion.Euler(eulers) * rotation;

    public void RotateAround(Vector3 point, Vector3 axis, float angle)
    {
        Quaternion q = Quaternion.AngleAxis(angle, axis);
        position = point + q * (position - point);
        rotation = q * rotation;
    }

    public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
        position += relativeTo == Space.Self ? rotation * translation : translation;
}

public static class Engine
{
    static IEnumerable<GameObject> objects => components.OfType<Transform>().Select(t => t.gameObject);
    internal static List<Component> components = new();
    internal static List<Object> destroys = new();
    static List<(Behaviour owner, IEnumerator steps, float until)> routines = new();
    static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new();
    static GameObject pressed;
    static bool held;

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        foreach (Behaviour b in Live<Behaviour>().Where(b => !b.started))
        {
            b.started = true;
            Call(b, "Start");
        }
        foreach (SpringJoint2D s in Live<SpringJoint2D>())
            s.transform.position = (Vector3)s.connectedAnchor with { z = s.transform.position.z };
        Triggers();
        Mouse();
        foreach (Behaviour b in Live<Behaviour>().Where(b => b.started))
            Call(b, "Update");
        foreach (var r in routines.ToList())
            if (!r.owner.gameObject.active || Time.time >= r.until)
            {
                routines.Remove(r);
                if (r.owner.gameObject.active)
                    Resume(r.owner, r.steps);
            }
        for (; destroys.Count > 0; destroys.RemoveAt(0))
            Kill(destroys[0]);
        if (SceneManager.next is string next)
        {
            SceneManager.next = null;
            objects.ToList().ForEach(Kill);
            SceneManager.builders[next]();
        }
    }

    static IEnumerable<T> Live<T>() where T : Behaviour =>
        components.OfType<T>().ToList().Where(b => b.enabled && b.gameObject.active);

    static void Triggers()
    {
        List<BoxCollider2D> boxes = Live<BoxCollider2D>().ToList();
        // Overlap is tested between unrotated boxes and needs no Rigidbody2D. In Unity, a 2D
        // trigger message needs a Rigidbody2D on one side and uses the collider's rotation.
        var now = boxes.Where(t => t.isTrigger).SelectMany(t => boxes
            .Where(o => o.gameObject != t.gameObject && Hit(t, o.transform.position, o.half)).Select(o => (t, o))).ToHashSet();
        foreach (var (t, o) in now.Except(touching))
            Send(t.gameObject, "OnTriggerEnter2D", o);
        foreach (var (t, o) in touching.Except(now))
            Send(t.gameObject, "OnTriggerExit2D", o);
        touching = now;
    }

    static bool Hit(BoxCollider2D box, Vector3 point, Vector3 extent)
    {
        Vector3 d = point - box.transform.position, h = box.half + extent;
        return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
    }

    static void Mouse()
    {
        if (Input.mouseButton && !held)
        {
            Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pressed = Live<BoxCollider2D>().LastOrDefault(c => !c.isTrigger && Hit(c, p, Vector3.zero))?.gameObject;
            Send(pressed, "OnMouseDown");
        }
        if (Input.mouseButton)
            Send(pressed, "OnMouseDrag");
        else if (held)
            Send(pressed, "OnMouseUp");
        held = Input.mouseButton;
    }

    internal static IEnumerable<GameObject> Tree(GameObject g) =>
        objects.Where(o => ReferenceEquals(o.transform.parent, g.transform)).SelectMany(Tree).Prepend(g);

    internal static void Wake(Behaviour b)
    {
        if (!b.awake)
            Call(b, "Awake");
        b.awake = true;
        if (b.enabled)
            Call(b, "OnEnable");
    }

    internal static object Call(Component b, string name, object arg = null)
    {
        MethodInfo m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
    }

    internal static void Send(GameObject g, string name, object arg = null)
    {
        if (g)
            foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>())
                Call(b, name, arg);
    }

    internal static void Resume(Behaviour owner, IEnumerator steps)
    {
        if (steps.MoveNext())
            routines.Add((owner, steps, steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0));
    }

    static void Kill(Object o)
    {
        if (o is Component c && c)
        {
            Call(c, "OnDestroy");
            components.Remove(c);
        }
        else if (o is GameObject g && g)
            foreach (GameObject x in Tree(g).ToList())
            {
                x.components.ToList().ForEach(Kill);
                x.destroyed = true;
            }
        o.destroyed = true;
    }

    // Instantiate: references inside the copy point at the copy's own objects.
    internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
    {
        Dictionary<object, object> map = new();
        foreach (Object o in Tree(original).SelectMany(g => g.components.Prepend<Object>(g)).ToList())
            map[o] = o.Clone();
        foreach (var (from, to) in map)
            for (Type t = to.GetType(); t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(to, Remap(f.GetValue(from), map));
        components.AddRange(map.Values.OfType<Component>());
        GameObject root = (GameObject)map[original];
        root.transform.position = position;
        root.transform.rotation = rotation;
        // The copy keeps the original's name, whereas Unity appends "(Clone)". The copy is also
        // always activated, whereas Unity gives it the original's active state, so copies of an
        // inactive original would stay inactive there.
        root.activeSelf = false;
        root.SetActive(true);
        return root;
    }

    static object Remap(object value, Dictionary<object, object> map)
    {
        if (value != null && map.TryGetValue(value, out object copy))
            return copy;
        if (value is not IList list || !value.GetType().IsGenericType)
            return value;
        IList n = (IList)Activator.CreateInstance(value.GetType());
        foreach (object x in list)
            n.Add(Remap(x, map));
        return n;
    }
}
