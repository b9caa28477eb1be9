/*
 * Button control over GameStateRecorder playback. With PlayWithDisableGUI off, holding the button
 * scrubs time through ChangeValue, and release or cancel stops it. With it on, a press starts
 * IncreaseValue playback, which runs until audio is paused, the recording ends or the game
 * restarts, and release does nothing. Both coroutines mirror the playhead onto dragSlider as a
 * fraction of the recording length.
 */
using ParkingGame;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using System.Collections;
using UnityEngine;

public class MoveRecordingCommand : MonoBehaviour
{
    public Direction direction;
    public DragSlider dragSlider;
    public float moveSpeed;
    public bool StateWithFirstUsing;
    private bool running;
    private float lastTime;
    public Button button;
    public Poping buttonToPop;
    public bool PlayWithDisableGUI;
    /// <summary>
    /// Holds the far clip plane from before playback; it is put back when IncreaseValue ends or on
    /// a restart.
    /// </summary>
    private float CameraFarClipTMP;
    private bool CanPoping = true;

    void Awake()
    {
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        button.ButtonDown += HandleButtonDown;
        button.ButtonUp += HandleButtonUp;
        button.ButtonCancel += HandleButtonUp;
        GameManager.Instance.GameRestart += handleGameRestarted;
        // The remote-flag visibility check applies only to playback buttons, and only once the app
        // is initialized.
        if (PlayWithDisableGUI)
        {
            if (ApplicationInitialization.IsInitialized)
            {
                if (Application.internetReachability != NetworkReachability.NotReachable)
                    HandlePluginManagerIsReady();
                else
                    gameObject.SetActive(false);
            }
        }
       
    }

    private void HandlePluginManagerIsReady()
    {
        gameObject.SetActive(PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false));
    }

    void OnDestroy()
    {
        if (button != null)
        {
            button.ButtonDown -= HandleButtonDown;
            button.ButtonUp -= HandleButtonUp;
            button.ButtonCancel -= HandleButtonUp;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameRestart -= handleGameRestarted;
        }
    }

    void handleGameRestarted()
    {
        // Stopping IncreaseValue by name skips its own cleanup, so the far clip and drag camera
        // are restored here when playback was running. Audio is not paused here, and ChangeValue
        // is not stopped.
        StopCoroutine("IncreaseValue");
        if (PlayWithDisableGUI && running)
        {
            running = false;
            CameraSettingsManager.Instance.CarCamera.camera.farClipPlane = CameraFarClipTMP;
            DragObserver.Instance.Cam.enabled = true;
        }
    }

    void HandleButtonUp(Button obj)
    {       
        // In playback mode, release and cancel are ignored, so playback keeps running after the
        // finger lifts.
        if (!PlayWithDisableGUI)
        {
            running = false;
            StopCoroutine("ChangeValue");
        }
    }

    void HandleButtonDown(Button obj)
    {
        if (!PlayWithDisableGUI)
        {
            running = true;
            if (buttonToPop != null)
            {
                buttonToPop.SetBool(false);
            }
            StartCoroutine("ChangeValue");
        }
        else if (!running)
        {
            // A press during playback is ignored. Audio is unpaused here, and IncreaseValue stops
            // as soon as it sees the audio paused again.
            running = true;
            if (AudioManager.Instance != null)
            { AudioManager.Instance.Pause = false; }
            StartCoroutine("IncreaseValue");
        }
    }

    /// <summary>
    /// Scrubs while held. Each frame adds moveSpeed × direction × real seconds since the previous
    /// frame. Real time keeps advancing when Time.timeScale is 0, and direction acts as a sign
    /// multiplier.
    /// </summary>
    IEnumerator ChangeValue()
    {
        lastTime = Time.realtimeSinceStartup;
        int directionVal = (int)direction;
        while (running)
        {
            // For example, with moveSpeed 2, directionVal -1 and 0.05 real seconds since the last
            // frame, time moves back 0.1.
            GameStateRecorder.Instance.SetTime(GameManager.Instance.ElapsedTime + moveSpeed * directionVal * (Time.realtimeSinceStartup - lastTime));
            lastTime = Time.realtimeSinceStartup;

            if (dragSlider != null)
            {
                float start = GameStateRecorder.Instance.recordingStartTime;
                // The guard skips the slider for empty or inverted recordings, avoiding a division
                // by zero. With start 5, end 25 and ElapsedTime 15, the slider gets 0.5.
                float length = GameStateRecorder.Instance.recordingEndTime - GameStateRecorder.Instance.recordingStartTime;
                if (length > 0f)
                {
                    float val = GameManager.Instance.ElapsedTime - start;
                    dragSlider.SetValueWithoutEvent(val / length);
                }
            }
            yield return null;
        }
        lastTime = Time.realtimeSinceStartup;
        yield break;
    }

    /// <summary>
    /// Plays 0.02 s of recording per frame, regardless of frame duration. The drag camera is
    /// disabled and the far clip is raised to 400 for the run. Both are restored and audio is
    /// paused when the loop ends.
    /// </summary>
    IEnumerator IncreaseValue()
    {
        lastTime = Time.realtimeSinceStartup;
        int directionVal = (int)direction;
        DragObserver.Instance.Cam.enabled = false;
        CameraFarClipTMP = CameraSettingsManager.Instance.CarCamera.camera.farClipPlane;
        CameraSettingsManager.Instance.CarCamera.camera.farClipPlane = 400;
        while (running)
        {
            if (AudioManager.Instance.Pause)
            {
                running = false;
                break;
            }
            // At 60 fps this plays 1.2 seconds of recording per real second, and at 30 fps 0.6.
            GameStateRecorder.Instance.SetTime(GameManager.Instance.ElapsedTime + 0.02f);

            if (dragSlider != null)
            {
                float start = GameStateRecorder.Instance.recordingStartTime;
                float length = GameStateRecorder.Instance.recordingEndTime - GameStateRecorder.Instance.recordingStartTime;
                if (length > 0f)
                {
                    float val = GameManager.Instance.ElapsedTime - start;
                    dragSlider.SetValueWithoutEvent(val / length);
                    // Reaching the end clears running, so the loop exits on its next check and the
                    // cleanup below runs.
                    if (val >= length)
                    {
                        running = false;
                    }
                }
            }
            yield return null;
        }
        // Cleanup also runs when a paused audio state ended the loop; it pauses audio again and
        // re-enables the drag camera.
        CameraSettingsManager.Instance.CarCamera.camera.farClipPlane = CameraFarClipTMP;
        if (AudioManager.Instance != null)
        { AudioManager.Instance.Pause = true; }
        DragObserver.Instance.Cam.enabled = true;
        lastTime = Time.realtimeSinceStartup;
        yield break;
    }
}
