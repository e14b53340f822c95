// Stand-in for the Unity engine (not rebuilt) and the device: log, screen, application, camera, and
// particle and audio components that draw and play nothing. Also the analytics service
// UnityEngine.Cloud.Analytics, which does nothing.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine {
  public static class Debug {
    public static void Log(object message) { Console.WriteLine(message); }
    public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
    public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
  }

  public static class Screen {
    public static int width = 1280, height = 720;
  }

  public static class Application {
    static string saves = Path.Combine(AppContext.BaseDirectory, "Saves");
    public static int targetFrameRate;

    public static string persistentDataPath {
      get {
        Directory.CreateDirectory(saves);
        return saves;
      }
      set { saves = value; }
    }
  }

  // Orthographic: the screen's centre is the camera's position, orthographicSize half the view height.
  public class Camera : Behaviour {
    public float orthographicSize = 5;

    public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c.enabled);

    public Vector3 WorldToScreenPoint(Vector3 p) {
      var c = transform.position;
      float scale = Screen.height / (orthographicSize * 2);
      return new Vector3((p.x - c.x) * scale + Screen.width / 2f, (p.y - c.y) * scale + Screen.height / 2f, p.z - c.z);
    }
  }

  public class ParticleSystem : Component {
    public Color startColor = Color.white;
    public float duration = 5;
    public bool loop = true;
    public void Play() { }
    public void Stop() { }
  }

  public class AudioClip : Object { }

  public class AudioSource : Behaviour {
    public AudioClip clip;
    public void Play() { }
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
  }
}

namespace UnityEngine.Cloud.Analytics {
  public static class UnityAnalytics {
    public static void StartSDK(string appId) { }
  }
}
