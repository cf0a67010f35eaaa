/*
 * Keeps the object's rotation at identity every frame and draws a coloured sphere gizmo of the set
 * radius in the editor.
 */
using UnityEngine;

public class DrawGismos : MonoBehaviour {

    public Color gizmocolor;
    public float Radius;
    
	// Update is called once per frame
	void Update () {
        transform.rotation = Quaternion.identity;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = gizmocolor;
        Gizmos.DrawSphere(this.transform.position, Radius);
    }
}
