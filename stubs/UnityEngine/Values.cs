// Stand-in for the Unity engine: its value types, static services and built-in components.
namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public float sqrMagnitude => x * x + y * y + z * z;
    /// <summary>
    /// A zero vector gives NaN components here, unlike Unity, which returns zero.
    /// </summary>
    public Vector3 normalized => this * (1 / MathF.Sqrt(sqrMagnitude));
    public void Scale(Vector3 scale) => this = Scale(this, scale);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
}

public record struct Vector2(float x, float y);

// Euler turns about z, then x, then y.
public record struct Quaternion(float x, float y, float z, float w)
{
    public static Quaternion identity => new(0, 0, 0, 1);

    public static Quaternion Euler(Vector3 e) => AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, new(1, 0, 0)) * AngleAxis(e.z, Vector3.forward);

    internal static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        Vector3 a = axis.normalized * MathF.Sin(angle * MathF.PI / 360);
        return new(a.x, a.y, a.z, MathF.Cos(angle * MathF.PI / 360));
    }

    internal static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new(r.x, r.y, r.z);
    }
}

public record struct Color(float r, float g, float b, float a = 1);
public record struct Rect(float x, float y, float width, float height);

public enum Space { World, Self }
public enum TextureFormat { ARGB32 }
public enum FilterMode { Point }
public enum SendMessageOptions { DontRequireReceiver }

/// <summary>
/// The attribute has no effect here, whereas Unity's AddComponent also adds the required component.
/// </summary>
public class RequireComponentAttribute(Type type) : Attribute;

public static class Time { public static float time, deltaTime, timeScale = 1; }

public static class Mathf
{
    public static int RoundToInt(float f) => (int)Math.Round(f);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
}

public static class Random
{
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
}

/// <summary>
/// Messages go to standard output, mixed with the host's command output, not to Unity's console.
/// </summary>
public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

public static class Physics { public static Vector3 gravity = new(0, -9.81f, 0); }

public static class Input
{
    // Set by the host.
    public static Vector3 mousePosition;
    public static bool mouseButton;
}

// Each key is kept in KEY.pref in the working directory.
public static class PlayerPrefs
{
    public static int GetInt(string key, int defaultValue) => File.Exists(key + ".pref") ? int.Parse(File.ReadAllText(key + ".pref")) : defaultValue;
    public static void SetInt(string key, int value) => File.WriteAllText(key + ".pref", value.ToString());
}

public class Texture2D(int width, int height, TextureFormat format, bool mipChain) : Object
{
    Color[] pixels = new Color[width * height];
    public FilterMode filterMode;
    public void SetPixels(Color[] colors) => pixels = colors;
    public void Apply() { }
    /// <summary>
    /// Coordinates outside the texture throw here, while Unity clamps or wraps them.
    /// </summary>
    public Color GetPixel(int x, int y) => pixels[x + y * width];
}

public class Sprite : Object { public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new(); }

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color = new(1, 1, 1);
}

public class LineRenderer : Behaviour
{
    Vector3[] positions = new Vector3[2];
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

public class ParticleSystem : Behaviour
{
    public float duration = 5;
    public bool loop = true;
    float start;
    bool stopped;

    void OnEnable() => (start, stopped) = (Time.time, false);
    public bool IsAlive(bool withChildren) => !stopped && (loop || Time.time - start < duration);
    public void Stop(bool withChildren) => stopped = true;
}

public class AudioClip : Object { public float length; }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    float end;
    public void Play() => end = Time.time + clip.length;
    /// <summary>
    /// Playing follows game time here, so a time scale of 0 keeps a sound playing, unlike Unity,
    /// where audio ignores the time scale.
    /// </summary>
    public bool isPlaying => Time.time < end;
}

// A 600 x 800 pixel screen at 100 pixels a world unit, centred on the camera.
public class Camera : Behaviour
{
    /// <summary>
    /// This takes the first camera regardless of tag and throws if there is none, whereas Unity
    /// returns null.
    /// </summary>
    public static Camera main => Engine.components.OfType<Camera>().First();

    public Vector3 ScreenToWorldPoint(Vector3 position) =>
        transform.position + new Vector3((position.x - 300) / 100, (position.y - 400) / 100, position.z);
}

public class Rigidbody2D : Component { }

public class FixedJoint2D : Behaviour { public Rigidbody2D connectedBody; }

public class SpringJoint2D : Behaviour { public Vector2 connectedAnchor; }

public class Collider2D : Behaviour { public bool isTrigger; }

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new(1, 1);
    internal Vector3 half => Vector3.Scale(size, transform.localScale) * 0.5f;
}
