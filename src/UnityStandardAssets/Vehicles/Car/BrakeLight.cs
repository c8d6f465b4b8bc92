using UnityEngine;
namespace UnityStandardAssets.Vehicles.Car
{
    /// <summary>
    /// Shows the brake light renderer only while the car is braking.
    /// </summary>
    public class BrakeLight : MonoBehaviour
    {
        public CarController car;

        private Renderer m_Renderer;

        // Use this for initialization
        private void Start()
        {
            m_Renderer = GetComponent<Renderer>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Any brake input above zero turns the light on; zero or negative turns it off.
            m_Renderer.enabled = (car.BrakeInput > 0.0f);
        }
    }
}
