using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading indicator: LoadGame writes the percentage into loadText and turns the ring a step
/// each time it polls the progress.
/// </summary>
public class Circle : MonoBehaviour
{
    public Text loadText;
    public Transform ring;
    public float rotateStep;

    public void RotateProgress()
    {
        ring.localRotation = Quaternion.Euler(0, 0, ring.localRotation.eulerAngles.z - rotateStep);
    }
}
