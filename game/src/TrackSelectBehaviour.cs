/*
 * Runs a horizontal carousel of three track planes found under "plane.container". The arrow keys
 * step the selected index, which is clamped to the list's range. Each frame, every plane eases
 * toward its slot, and planes off to the side turn by 45 degrees.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackSelectBehaviour : MonoBehaviour
{
    public List<Transform> plane;

    public float current = 0;

    public int currentId
    {
        get
        {
            // This maps the float index to a list index. With three planes, current 1 gives 1, and
            // current -1 wraps to 2.
            return current < 0 ? ( plane.Count + (int)current ) : ( (int)current % plane.Count );
        }
    }

	void Start ()
    {
        Transform container = transform.Find("plane.container");

        // Start appends these three to whatever the list already holds, so their indices depend on
        // its starting contents.
        plane.Add(container.Find("rio"));
        plane.Add(container.Find("saopaulo"));
        plane.Add(container.Find("undef"));

        current = 1;

    }
	
	void Update () 
    {

        float distance = 1.5f;
        float maxRotate = 45;

        Vector3 pos = Vector3.zero;

        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            current--;
        }

        if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            current++;
        }

        current = Mathf.Clamp(current, 0, plane.Count - 1 );

        int length = plane.Count;

        for (int i = 0; i < length; i++)
        {

            Transform trans = plane[i];
            pos = trans.position;

            // Each plane's target x is (i - current) * 1.5, so with current 1 the planes aim for x
            // = -1.5, 0 and 1.5. The selected plane also moves to z 4 while the others go to 5.
            pos.x = Mathf.Lerp(pos.x, (i - current) * distance, Time.deltaTime * 8);
            pos.z = Mathf.Lerp(pos.z, i == current ? 4 : 5, Time.deltaTime * 8);

            trans.position = pos;

            // The yaw is chosen from the eased position, so a plane turns only once it passes ±1
            // on x.
            float rotate = pos.x > 1 ? maxRotate : pos.x < -1 ? -maxRotate : 0;

            Quaternion rot = trans.transform.localRotation;
            Vector3 eulers = rot.eulerAngles;

            eulers.y = rotate;

            rot.eulerAngles = eulers;

            trans.transform.localRotation = Quaternion.Lerp(trans.transform.localRotation, rot, Time.deltaTime * 12);

        }
	}
}
