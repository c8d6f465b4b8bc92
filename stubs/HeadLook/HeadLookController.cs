// Stand-in for Unity's HeadLookController sample: the game only gets the component and never gives it a head to turn.
using UnityEngine;

public class HeadLookController : MonoBehaviour
{
}
