/*
 * Animates a windmill at random: at random intervals it picks a new Animator speed and a new Y
 * tilt for the windmill's parent pivot, and Update eases toward both each frame. RandomizeRotation
 * and RandomizeTilt each reschedule themselves with Invoke after Start first calls them, so both
 * loops keep running.
 */
using UnityEngine;

public class WindmillRandomizer : MonoBehaviour
{

    public GameObject windmill;
    private GameObject windMillPivot;

    public float minRotTimeInterval;
    public float maxRotTimeInterval;
    public float minTiltTimeInterval;
    public float maxTiltTimeInterval;
    public float minRotSpeed;
    public float maxRotSpeed;
    private Vector3 origAngleTilt;
    private Quaternion prevTilt;
    private Quaternion destTilt;
    public float maxAngleTilt;

    private Animator anim;
    private float newSpeed;
    private float newAngle;

    // Use this for initialization
    void Start()
    {
        anim = windmill.GetComponent<Animator>();
        windMillPivot = windmill.transform.parent.gameObject;
        origAngleTilt = windMillPivot.transform.localRotation.eulerAngles;
        Invoke("RandomizeRotation", 0f);
        Invoke("RandomizeTilt", 0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (Mathf.Abs(anim.speed - newSpeed) > 0.001f)
        {
            // Lerp by deltaTime closes a fraction of the gap each frame, about 1.7% at 60 fps, so
            // the speed approaches the target without overshoot.
            anim.speed = Mathf.Lerp(anim.speed, newSpeed, Time.deltaTime);
        }

        if (windMillPivot.transform.localRotation != destTilt)
        {
            // Turns at most 5 degrees per second toward the target tilt.
            windMillPivot.transform.localRotation = Quaternion.RotateTowards(windMillPivot.transform.localRotation, destTilt, 5.0f * Time.deltaTime);
        }
    }

    private void RandomizeRotation()
    {
        newSpeed = Random.Range(minRotSpeed, maxRotSpeed);
        float randomTimeInterval = Random.Range(minRotTimeInterval, maxRotTimeInterval);

        Invoke("RandomizeRotation", randomTimeInterval);
    }

    private void RandomizeTilt()
    {
        prevTilt = windMillPivot.transform.localRotation;
        newAngle = Random.Range(-maxAngleTilt, maxAngleTilt);
        // Only Y changes, drawn between -maxAngleTilt and maxAngleTilt around zero rather than the
        // original Y; X and Z keep their starting values.
        destTilt = Quaternion.Euler(origAngleTilt.x, newAngle, origAngleTilt.z);
        float randomTimeInterval = Random.Range(minTiltTimeInterval, maxTiltTimeInterval);

        Invoke("RandomizeTilt", randomTimeInterval);
    }
}
