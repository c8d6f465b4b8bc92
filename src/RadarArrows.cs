/*
 * Draws an arrow texture at the screen position of each tracked world point, as seen by this
 * object's camera. AutoUpdate refreshes the points every 6 s, or 3 s when NeedDistance is set. The
 * points come from ItemPoser's items or homes, or from objects tagged FindTag. OnGUI projects each
 * point and draws it, and with distances it draws only the points whose entry is under Distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarArrows : MonoBehaviour
{
	public Texture arrow;

	public RadarThe radar;

	ItemPoser poser;

	public float size = 30f;

	public bool hoverOnScreen = true;

	public float blindSpot = 0.5f;

	public float hoverAngle = 270f;

	public Vector3[] objects = new Vector3[0];

	public float Distance = 10;

	float Wait = 6;

	float xCenter;

	float yCenter;

	float halfSize;

	float screenSlope;

	Camera cam;

	float[] dist;

	public string FindTag = "Player";

	public bool NeedDistance;

	void Start()
	{
		rt = new Rect(0, 0, size, size);
		// Turned into a half-width: the default 0.5 gives a central box from 0.25 to 0.75 in
		// viewport units.
		blindSpot /= 2;
		if (NeedDistance)
		{
			Wait = 3;
		}
		poser = FindObjectOfType<ItemPoser>();
		// Squared once, so the default 10 becomes 100 and is compared with the dist entries as
		// they are.
		Distance *= Distance;
		myTTransform = transform;
		cam = gameObject.GetComponent<Camera>();
		pixelHeight = cam.pixelHeight;
		pixelWidth = cam.pixelWidth;
		AutoUpdate();
	}

	void AutoUpdate()
	{
		switch (radar) 
		{
		case RadarThe.Item:
			objects = poser.Items.ToArray();
            // Only the Item source sets distances; with the other sources dist stays null, so the
            // unfiltered branch draws.
            dist = poser.ItemsDist;
			break;
		case RadarThe.Home:
			objects = poser.Home.ToArray();
			break;
		case RadarThe.Other:

			GameObject[] Mobs = GameObject.FindGameObjectsWithTag(FindTag);
                
			List<Vector3> positions = new List<Vector3>(0);

			foreach(GameObject mob in Mobs)
			{
				positions.Add(mob.transform.position);
			}
			objects = positions.ToArray();
			break;
		}
		Invoke("AutoUpdate", Wait);
	}

    Transform myTTransform;

    Vector3 myTransform;
    float pixelHeight;

    float pixelWidth;

    Vector3 pos;

    float x;
    float y;
    float z;
    Rect rt;
    Vector3 target;
    float targetDist;
    void OnGUI()
	{
		// OnGUI runs for several event types each frame, and drawing happens only on Repaint.
		if (Event.current.type.Equals(EventType.Repaint))
		{
			// NeedDistance with a dist array that is not null but empty draws nothing, because
			// neither branch matches.
			if(NeedDistance && dist != null && dist.Length > 0)
			{
                for (int i = 0; i < objects.Length && i < dist.Length; i++)
                {
                    targetDist = dist[i];
                    target = objects[i];

                    if (Distance > targetDist)
                    {
                        pos = cam.WorldToViewportPoint(target);

                        x = pos.x;
                        y = pos.y;
                        z = pos.z;
                        // Points behind the camera project mirrored, so their coordinates are
                        // negated.
                        if(z < 0)
                        {
                            x = -x;
                            y = -y;
                        }
                        // && binds tighter than ||, so points in front always draw. Points behind
                        // draw only when outside the central box on both axes, as (0.9, 0.1) is
                        // with a blindSpot of 0.25. A z of exactly 0 never draws.
                        if(z > 0 || z < 0 && (x > 0.5f + blindSpot || x < 0.5f -blindSpot) && (y < 0.5f-blindSpot || y > 0.5f+blindSpot))
                        {
                            float screenX = (x) * pixelWidth;
                            // GUI y grows downward from the top, so viewport y is flipped: 0.25 on
                            // a 1080-pixel screen gives 810.
                            float screenY = pixelHeight - (y) * pixelHeight;
                            rt.x = (screenX);
                            rt.y = (screenY - halfSize);
                            GUI.DrawTexture(rt, arrow);
                        }
                    }
                }
			}
			else if(!NeedDistance || dist == null)
			{
				for (int i = 0; i < objects.Length; i++)
				{
						target = objects[i];
						pos = cam.WorldToViewportPoint(target);
					
					x = pos.x;
					y = pos.y;
					z = pos.z;
					if(z < 0)
					{
						x = -x;
						y = -y;
					}
					if(z > 0 || z < 0 && (x > 0.5f + blindSpot || x < 0.5f -blindSpot) && (y < 0.5f-blindSpot || y > 0.5f+blindSpot))
					{
						
						float screenX = (x) * pixelWidth;
						float screenY = pixelHeight - (y) * pixelHeight;
						rt.x = (screenX);
						rt.y = (screenY - halfSize);
						GUI.DrawTexture(rt, arrow);
					}
				}
			}
		}
	}
}
