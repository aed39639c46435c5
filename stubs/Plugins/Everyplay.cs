// Stand-in for the Everyplay recording plugin: it keeps the recording state and prints what it
// does; no video is made.
using UnityEngine;

public static class Everyplay
{
    static bool recording;

    public static void SetLowMemoryDevice(bool state) { }

    /// <summary>
    /// Always true in this stub, whereas the Everyplay plugin reports whether the device can
    /// record.
    /// </summary>
    public static bool IsRecordingSupported() => true;

    public static bool IsRecording() => recording;

    public static void StartRecording()
    {
        recording = true;
        MonoBehaviour.print("Everyplay starts recording");
    }

    public static void PauseRecording() => MonoBehaviour.print("Everyplay pauses recording");

    public static void ResumeRecording() => MonoBehaviour.print("Everyplay resumes recording");

    public static void StopRecording()
    {
        recording = false;
        MonoBehaviour.print("Everyplay stops recording");
    }

    public static void SetMetadata(string key, object value) => MonoBehaviour.print("Everyplay metadata " + key + ": " + value);

    public static void PlayLastRecording() => MonoBehaviour.print("Everyplay plays the last recording");

    public static void ShowWithPath(string path) => MonoBehaviour.print("Everyplay shows " + path);
}
