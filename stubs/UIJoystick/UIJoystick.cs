// Stand-in for the on-screen UIJoystick that Mobile.SetMove is written for ("Move from UIJoystick"): a touch on the left half
// of the screen (the half Mobile leaves to the stick) pushes the stick away from its centre; onMove sends the push, at most
// 1 long, each frame the stick is held, and zero once when it is let go.
using UnityEngine;
using UnityEngine.Events;

public class UIJoystick : MonoBehaviour
{
    [System.Serializable] public class MoveEvent : UnityEvent<Vector2> { }

    public MoveEvent onMove = new MoveEvent();
    /// <summary>The stick's centre on the screen and the distance of a full push, in pixels.</summary>
    public Vector2 Center = new Vector2(150f, 150f);
    public float Radius = 100f;
    bool held;

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
            if (t.position.x > Screen.width / 2 || t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
            Vector2 push = (t.position - Center) / Radius;
            onMove.Invoke(push.magnitude > 1f ? push / push.magnitude : push);
            held = true;
            return;
        }
        if (held) onMove.Invoke(Vector2.zero);
        held = false;
    }
}
