/*
 * Once a second, while the soldier is in Patrul, looks for colliders carrying the soldier's
 * EnemyTag within Radius. If the first one found lies within MaxAngle of Eye's forward direction,
 * it becomes the soldier's target. That target is also sent by SendMessage to every object within
 * EngageDistance that shares this object's tag. Start reads EnemyTag from AIMain and starts the
 * loop, which re-arms itself with Invoke.
 */
using UnityEngine;

public class FindEnemy : MonoBehaviour {
public Soldier_Main AIMain;
    string EnemyTag;
    [Header("Место глаза")]
    public Transform Eye;
    Transform tr;

    public LayerMask Mask;
    

	// Use this for initialization
	void Start () {
        myTransform = transform;
        EnemyTag = AIMain.EnemyTag;
        AutoUpdate();
	}
    /// <summary>
    /// Максимальная дистанция на которой AI может сагрится
    /// </summary>
    public float Radius = 50.0f;
    /// <summary>
    /// Максимальная дистанция на которой AI согр союзников 
    /// </summary>
    public float EngageDistance = 50.0f;
    /// <summary>
    /// Максимальный угол обзора AI
    /// </summary>
    public float MaxAngle = 35f;
    Transform enemy;
    Transform myTransform;
	void AutoUpdate () {
        if (AIMain.AI_Target == Soldier_AI.Patrul)
        {
            hitColliders = Physics.OverlapSphere(transform.position, Radius);
            foreach (Collider col in hitColliders)
            {
                if (col != null && col.tag == EnemyTag)
                {
                    Debug.Log("cat");
                    enemy = col.transform;
                    if (Vector3.Angle(Eye.forward, enemy.position - Eye.position) < MaxAngle)
                    {
                        AIMain.SetEnemy(enemy);
                        // Uses this object's own tag, so the broadcast also reaches this object,
                        // whose SetEnemy forwards to AIMain.
                        GameObject[] NPCs = GameObject.FindGameObjectsWithTag(tag);
                        Vector3 myPos = myTransform.position;
                        foreach (GameObject go in NPCs)
                        {
                            if ((go.transform.position - myPos).magnitude < EngageDistance)
                            {
                                go.SendMessage("SetEnemy", enemy);
                            }
                        }
                    }
                    // Only the first enemy-tagged collider is tested; if it is outside the view
                    // cone, the scan ends without checking the rest.
                    break;
                }
            }
        }
        if (!AIMain)
        {
            Destroy(this);
        }
        Invoke("AutoUpdate", 1f);
    }

    //функции устаноки цели
    void SetEnemy(Transform enemy) { AIMain.SetEnemy(enemy); }
 Collider[] hitColliders;
    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(transform.position, EngageDistance);
    }
        
}
