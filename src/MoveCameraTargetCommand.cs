/*
 * While its button is held, moves the car camera's target 0.05 local units per frame along
 * ButtonAxis, or snaps it to the vehicle's position for none. Awake may deactivate the object,
 * then subscribes button down, up and cancel, plus game restart; OnDestroy undoes these
 * subscriptions where the objects still exist. A press sets running and starts MoveCoroutine by
 * name. Release or cancel clears running and stops it, and a restart stops it without clearing
 * running.
 */
using UnityEngine;
using System.Collections;
using ParkingGame.Cameras;
using ParkingGame.Gameplay;

public class MoveCameraTargetCommand : MonoBehaviour
{
    public Button button;
    public Direction direction;
    public CameraDirectionAxis ButtonAxis;
    public float moveSpeed;
    public bool running;

    private float lastTime;
    private Vector3 tmpPosition;

    void Awake()
    {
        // Only once the app is initialized: when online, the remote flag CAN_DISABLE_GUI (default
        // false) decides visibility; when offline, the object is hidden. Awake continues after
        // deactivation, so the subscriptions below still happen.
        if (ApplicationInitialization.IsInitialized)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
                HandlePluginManagerIsReady();
            else
                gameObject.SetActive(false);
        }

        // A Button on the same object is required when none is assigned; subscribing on a null
        // button throws.
        if (button == null)
        {
            button = GetComponent<Button>();
        }
        button.ButtonUp += HandleButtonUp;
        button.ButtonDown += HandleButtonDown;
        button.ButtonCancel += HandleButtonUp;
        GameManager.Instance.GameRestart += handleGameRestarted;
    }

    void OnDestroy()
    {
        if (button != null)
        {
            button.ButtonUp -= HandleButtonUp;
            button.ButtonDown -= HandleButtonDown;
            button.ButtonCancel -= HandleButtonUp;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.GameRestart -= handleGameRestarted;
        }
    }

    void handleGameRestarted()
    {
        // Only the name-started coroutine is stopped; running is not cleared here.
        StopCoroutine("MoveCoroutine");
    }

    private void HandlePluginManagerIsReady()
    {
        gameObject.SetActive(PluginManagerUtil.GetRemoteParamBool("CAN_DISABLE_GUI", false));
    }

    void HandleButtonUp(Button obj)
    {
        running = false;
        StopCoroutine("MoveCoroutine");
    }

    void HandleButtonDown(Button obj)
    {
        running = true;
        StartCoroutine("MoveCoroutine");
    }

    /// <summary>
    /// The step is per frame, not per second, so at 60 fps the target moves 3 units each second and
    /// the speed follows the frame rate.
    /// </summary>
    IEnumerator MoveCoroutine()
    {
        while (running)
        {
            PosOffset(ButtonAxis);

            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// none copies the vehicle's world position into the target, while the axis cases offset the
    /// target's local position.
    /// </summary>
    public void PosOffset(CameraDirectionAxis axis)
    {
        switch (axis)
        {
            case CameraDirectionAxis.none:
                {
                    CameraSettingsManager.Instance.CarCamera.target.position = GameManager.Instance.Vehicle.transform.position;
                    break;
                }
            case CameraDirectionAxis.Plus_X_Axis:
                {
                    // Vector3 is a value type, so the position is read, rebuilt and written back
                    // instead of being changed in place.
                    tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                    tmpPosition = new Vector3(tmpPosition.x + 0.05f, tmpPosition.y, tmpPosition.z);
                    CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                    break;
                }
            case CameraDirectionAxis.Plus_Y_Axis:
                {
                    tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                    tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y + 0.05f, tmpPosition.z);
                    CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                    break;
                }
            case CameraDirectionAxis.Plus_Z_Axis:
                {
                    tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                    tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y, tmpPosition.z + 0.05f);
                    CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                    break;
                }

            case CameraDirectionAxis.Minus_X_Axis:
                {
                    tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                    tmpPosition = new Vector3(tmpPosition.x - 0.05f, tmpPosition.y, tmpPosition.z);
                    CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                    break;
                }
            case CameraDirectionAxis.Minus_Y_Axis:
                {
                    tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                    tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y - 0.05f, tmpPosition.z);
                    CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                    break;
                }
            case CameraDirectionAxis.Minus_Z_Axis:
                {
                    tmpPosition = CameraSettingsManager.Instance.CarCamera.target.localPosition;
                    tmpPosition = new Vector3(tmpPosition.x, tmpPosition.y, tmpPosition.z - 0.05f);
                    CameraSettingsManager.Instance.CarCamera.target.localPosition = tmpPosition;
                    break;
                }
        }
    }
}
