/*
 * Flies a helicopter from the shared touch-steering input on each physics step. The heading offset
 * tilts and turns the body, the tilt sets horizontal drift, and gas minus brake drives a smoothed
 * climb rate while gravity is cancelled. Each frame it checks the distance from the map center:
 * near the limit it shows a progress bar, and past it, or on hitting the obstacle layer, the
 * helicopter explodes, deactivates and asks for the continue screen 0.75 s later.
 * ResumeFromContinue respawns it behind the previous checkpoint, and trigger contacts report
 * checkpoint and parking state to ParkingArea.
 */
using UnityEngine;

public class ChopperControl : BaseVehicle
{
    public float forwardMultiplier = 20.0f;
    public float changeSpeed = 0.8f;

    public float movementSpeed = 40.0f;

    public GameObject mainRotor;
    public float mainRotorRotationSpeed = 37;

    public GameObject tailRotor;
    public float tailRotorRotationSpeed = 38;

    public AnimationCurve strafeMultiplier;
    public AnimationCurve turnMultiplier;

    public float respawnOffset = 20;
    public float climbingMultiplier = 1;
    [Range(0f, 1f)]
    public float volumeMultiplier = 1;

    /// <summary>
    /// Smoothed vertical rate, eased toward gas minus brake each step; it also raises engine volume
    /// and pitch.
    /// </summary>
    private float climbing = 0;

    private Vector2 headingPoint = Vector2.zero;

    /// <summary>
    /// Taken from the GameManager object in Awake; when it is absent, Update skips the whole range
    /// check.
    /// </summary>
    private MaxRangeBlocker maxRangeBlocker;
    public GameObject explosionPrefab;

    void Awake()
    {
        engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
        // Starts silent; FixedUpdate sets the real level from the first physics step on.
        engineSound.volume = 0;
        maxRangeBlocker = SingletonBehaviour<GameManager>.instance.GetComponent<MaxRangeBlocker>();
    }

    private void Start()
    {
        engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
        engineSound.loop = true;
        engineSound.Play();
    }

    void FixedUpdate()
    {
        headingPoint.x = SingletonBehaviour<TouchSteering>.instance.headingPointOffset.x;
        headingPoint.y = SingletonBehaviour<TouchSteering>.instance.headingPointOffset.y;

        // Forward input pitches the body; sideways input adds to the current yaw and rolls it,
        // both scaled by curves read at the forward input's size. For example, y = 1 with
        // forwardMultiplier 20 targets 20 degrees of pitch.
        float xRot = headingPoint.y * forwardMultiplier;
        float yRot = transform.rotation.eulerAngles.y + headingPoint.x * turnMultiplier.Evaluate(Mathf.Abs(headingPoint.y));
        float zRot = -headingPoint.x * strafeMultiplier.Evaluate(Mathf.Abs(headingPoint.y));

        // Only a fraction of the way, deltaTime times changeSpeed, is covered per step, so the
        // attitude eases in instead of snapping.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(xRot, yRot, zRot), Time.deltaTime * changeSpeed);

        rigidbody.MovePosition(rigidbody.position + transform.up.ProjectOntoPlane(Vector3.up) * Time.fixedDeltaTime * movementSpeed);
        // An upward force of gravity times mass cancels gravity, so height changes come from the
        // climb movement below.
        rigidbody.AddForce(-Physics.gravity * rigidbody.mass);

        // Rotors turn a fixed number of degrees per physics step, not per second.
        mainRotor.transform.Rotate(Vector3.up, mainRotorRotationSpeed, Space.World);
        tailRotor.transform.Rotate(Vector3.right, tailRotorRotationSpeed, Space.World);

        // With sensitivity 2 and a 0.02 s step the factor is 0.02 × 3 = 0.06, so climbing closes
        // 6% of the gap to its target each step.
        climbing = Mathf.Lerp(climbing, SingletonBehaviour<TouchSteering>.instance.gasValue - SingletonBehaviour<TouchSteering>.instance.breakValue, Time.deltaTime * (2 + SingletonBehaviour<GameManager>.instance.settings.sensitivity / 2));
        rigidbody.MovePosition(rigidbody.position + climbing * Vector3.up * Time.fixedDeltaTime * climbingMultiplier);

        // At rest this gives volume 0.8 and pitch 0.9; full climb plus full input gives 1.0 for
        // both, before volumeMultiplier.
        engineSound.volume = (0.8f + 0.1f * climbing + 0.1f * Mathf.Max(Mathf.Abs(headingPoint.x), Mathf.Abs(headingPoint.y))) * volumeMultiplier;
        engineSound.pitch = 0.9f + 0.02f * climbing + 0.08f * Mathf.Max(Mathf.Abs(headingPoint.x), Mathf.Abs(headingPoint.y));
    }

    void Update()
    {
        if (maxRangeBlocker != null)
        {
            // The distance is measured in 3D from mapCenterOffset, so altitude counts too; the
            // warning covers the last 50 units before maxRange.
            if (Vector3.Distance(transform.position, maxRangeBlocker.mapCenterOffset) > maxRangeBlocker.maxRange - 50)
            {
                SingletonBehaviour<GUIController>.instance.progressBar.SetActive(true);

                if (Vector3.Distance(transform.position, maxRangeBlocker.mapCenterOffset) > maxRangeBlocker.maxRange)
                {
                    enabled = false;

                    if (explosionPrefab != null)
                    {
                        GameObject instantiatedExplosionPrefab = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;

                        instantiatedExplosionPrefab.AddComponent<ParticleDestroyer>();

                        if (instantiatedExplosionPrefab.GetComponent<AudioSource>() != null)
                        {
                            instantiatedExplosionPrefab.GetComponent<AudioSource>().mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
                            instantiatedExplosionPrefab.GetComponent<AudioSource>().Play();
                        }
                    }
                    Explode();
                }
            }
            else
            {
                SingletonBehaviour<GUIController>.instance.progressBar.SetActive(false);
            }
        }
    }

    public override bool MostlyStopped()
    {
        if (rigidbody.velocity.magnitude < minParkingSpeed)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Steering offset and velocities are zeroed before placement so the helicopter does not resume
    /// its old tilt or motion.
    /// </summary>
    public override void ResumeFromContinue()
    {
        gameObject.SetActive(true);
        enabled = true;

        SingletonBehaviour<TouchSteering>.instance.headingPointOffset = Vector3.zero;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        SingletonBehaviour<ParkingArea>.instance.BackOneCheckpoint();
        // For example, respawnOffset 20 and a checkpoint at (0, 10, 100) facing +z give (0, 10,
        // 80).
        Vector3 respawnPosition = SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().position - SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().forward * respawnOffset;
        rigidbody.MovePosition(respawnPosition);
        // Setting the transform as well applies the position at once instead of waiting for the
        // next physics step.
        transform.position = respawnPosition;

        transform.forward = SingletonBehaviour<ParkingArea>.instance.CurrentCheckpoint().forward;

        SingletonBehaviour<VehicleManager>.instance.playerCamera.ResetCameraPosition();

        engineSound.mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the obstacle layer destroys the helicopter; other collisions are left to physics.
        if (collision.gameObject.layer == TagManager.obstacleLayer)
        {
            enabled = false;
            rigidbody.AddExplosionForce(100, transform.position - Vector3.down, 15);

            if (explosionPrefab != null)
            {
                GameObject instantiatedExplosionPrefab = Instantiate(explosionPrefab, transform.position, Quaternion.identity) as GameObject;
                instantiatedExplosionPrefab.AddComponent<ParticleDestroyer>();

                if (instantiatedExplosionPrefab.GetComponent<AudioSource>() != null)
                {
                    instantiatedExplosionPrefab.GetComponent<AudioSource>().mute = SingletonBehaviour<GameManager>.instance.settings.muteFX;
                    instantiatedExplosionPrefab.GetComponent<AudioSource>().Play();
                }
            }

            Explode();
        }
    }

    void OnTriggerStay(Collider other)
    {
        // Only collider-type parking areas set the flag while inside; OnTriggerExit clears it for
        // any type.
        if (other.tag == TagManager.parkingArea && SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.collider)
        {
            SingletonBehaviour<ParkingArea>.instance.playerInParkingArea = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == TagManager.parkingArea)
        {
            SingletonBehaviour<ParkingArea>.instance.playerInParkingArea = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == TagManager.checkpoint)
        {
            // A checkpoint is hidden only when ParkingArea accepts it, so a rejected one stays for
            // a later pass.
            if (SingletonBehaviour<ParkingArea>.instance.TryToCheckPoint(other.transform))
            {
                other.gameObject.SetActive(false);
            }
        }
        else if (other.tag == TagManager.parkingArea)
        {
            if (SingletonBehaviour<ParkingArea>.instance.parkingAreaType == ParkingArea.ParkingAreaTypes.passThrough && SingletonBehaviour<ParkingArea>.instance.canPark)
            {
                SingletonBehaviour<GameManager>.instance.GameOver(true);
            }
        }
    }

    void Explode()
    {
        enabled = false;
        gameObject.SetActive(false);
        engineSound.mute = true;

        Invoke("DelayedContinue", 0.75f);
    }

    void DelayedContinue()
    {
        SingletonBehaviour<GameManager>.instance.ShowContinue(false);
    }
}
