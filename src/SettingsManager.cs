/*
 * Holds the sensitivity and Y-axis inversion set by UI calls. ResetSensitivity restores 1 and
 * InvertYAxis flips the flag.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public float sensitivity;
    public bool invert;

    public void Sensitivity(float sliderSens)
    {
        sensitivity = sliderSens;
    }

    public void ResetSensitivity()
    {
        sensitivity = 1;
    }

    // toggle the YAxis inverseion //
    public void InvertYAxis()
    {
        invert = !invert;
    }
}
