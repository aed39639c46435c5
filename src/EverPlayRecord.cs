/*
 * Records each level run with Everyplay. Start stops any recording left running. Update pauses the
 * recording while Time.timeScale is 0 and resumes it once time runs again. When DontUseEveryPlay
 * is 0, recording starts when the level timer starts and stops when the timer stops.
 */
using UnityEngine;

public class EverPlayRecord : MonoBehaviour
{
    public LevelStuff level;
    public LevelSelection levelSelect;

    private bool recording;
    private bool paused;

    void Start()
    {
        Everyplay.SetLowMemoryDevice(true);

        if (Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
        }

    }

    void Update()
    {
        if (Time.timeScale == 0)
        {
            if (Everyplay.IsRecording())
            {
                Everyplay.PauseRecording();
                paused = true;
            }
        }
        if (Time.timeScale != 0)
        {
            // If Everyplay is no longer recording after the pause, a new recording starts instead
            // of resuming.
            if (paused)
            {
                if (Everyplay.IsRecording())
                {
                    Everyplay.ResumeRecording();
                }
                else
                {
                    Everyplay.StartRecording();
                }
                paused = false;
            }
        }

        if (PlayerPrefs.GetInt("DontUseEveryPlay") == 0)
        {
            if (level.startTimer && !recording)
            {
                Record();
                // recording is set even when recording is unsupported, so Record is tried only
                // once per timer start.
                recording = true;
            }
            if (recording && !level.startTimer)
            {
                // A finished run with at least one checkpoint is tagged with the level name and
                // time before stopping; a stop with no checkpoints ends the recording untagged,
                // and any other stop keeps recording.
                if (level.checkpointsHit != 0 && level.finished)
                {
                    Everyplay.SetMetadata("level_name", levelSelect.levelName);
                    Everyplay.SetMetadata("level_time", level.timerText.text);
                    Everyplay.StopRecording();
                    recording = false;
                }
                else if (level.checkpointsHit == 0)
                {
                    Everyplay.StopRecording();
                    recording = false;
                }
            }
        }
    }

    void Record()
    {
        if (Everyplay.IsRecordingSupported())
        {
            Everyplay.StartRecording();
            print("recording");
        }
    }
}
