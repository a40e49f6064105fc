/*
 * Turns the object's mesh inside out at start so it shows from within: the U coordinates are
 * mirrored, the triangle index order is reversed to flip the winding, and the normals are negated.
 */
using UnityEngine;
using System.Linq;

public class invertNormals : MonoBehaviour {

    // Use this for initialization
    void Start () {
        MeshFilter meshFilter = transform.GetComponent<MeshFilter>();
        if(meshFilter != null)
        {
            Mesh mesh = meshFilter.mesh;
            if(mesh != null)
            {
                mesh.uv = mesh.uv.Select(o => new Vector2(1 - o.x, o.y)).ToArray();
                mesh.triangles = mesh.triangles.Reverse().ToArray();
                mesh.normals = mesh.normals.Select(o => -o).ToArray();
            }
        }
	}
}
