/*
 * Forwards a camera button's input to the shared TouchSteering and VehicleManager instances
 * according to the button's type. The two turn types pass on both press and release, so a turn
 * lasts while the button is held. Center, front and auto act once on press and ignore release.
 */
using UnityEngine;

public class CameraButtons : MonoBehaviour
{
    public CameraButtonTypes button;
    public enum CameraButtonTypes
    {
        turnLeft,
        turnRight,
        center,
        front,
        auto
    }

    void OnPress(bool pressed)
    {
        switch (button)
        {
            case CameraButtonTypes.turnLeft:
                SingletonBehaviour<TouchSteering>.instance.TurnCameraLeft(pressed);
                break;
            case CameraButtonTypes.turnRight:
                SingletonBehaviour<TouchSteering>.instance.TurnCameraRight(pressed);
                break;
        }

        if (pressed)
        {
            switch (button)
            {
                case CameraButtonTypes.center:
                    SingletonBehaviour<TouchSteering>.instance.TopCamera();
                    break;
                case CameraButtonTypes.front:
                    // Front means different things per vehicle: planes switch the player camera's
                    // mode, and every other vehicle type asks steering for the car front camera.
                    if (SingletonBehaviour<VehicleManager>.instance.vehicleType == VehicleManager.VehicleTypes.planes)
                    {
                        SingletonBehaviour<VehicleManager>.instance.playerCamera.ToggleCameraMode();
                    }
                    else
                    {
                        SingletonBehaviour<TouchSteering>.instance.CarFrontCamera();
                    }
                    break;
                case CameraButtonTypes.auto:
                    SingletonBehaviour<TouchSteering>.instance.TurnCameraAuto();
                    break;
            }
        }
    }
}
