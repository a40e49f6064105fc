/*
 * Turns this object's mesh inside out in Awake so it renders from within: each triangle's first
 * and third indices swap to reverse the winding, normals are negated, and u in both UV sets
 * becomes 1 - u so textures do not read backwards.
 */
using UnityEngine;

public class invertedsphere : MonoBehaviour {

	public float st = 1f;

	void Awake(){
		float STRETCH = st;
		
		Mesh mesh = this.gameObject.GetComponent<MeshFilter>().mesh;
		
		int[] triangles = mesh.triangles;
		for (int j=0;j<triangles.Length;j+=3) {
			int tempIndex = triangles[j];
			triangles[j] = triangles[j+2];
			triangles[j+2] = tempIndex;
		}
		
		Vector3[] normals = mesh.normals;
		for (int j=0;j<normals.Length;j++) {
			normals[j] = -normals[j];
		}
		
		Vector2[] uv = new Vector2[mesh.uv.Length];
		Vector2[] uv2 = new Vector2[mesh.uv2.Length];
		int i = 0;
		foreach (Vector2 u in mesh.uv) {
			uv[i] = u;
			uv[i].x = 1 - u.x;
			i++;
		}
		i = 0;
		foreach (Vector2 u in mesh.uv2) {
			uv2[i] = u;
			uv2[i].x = 1 - u.x;
			i++;
		}
		
		mesh.triangles = triangles;
		mesh.normals = normals;
		mesh.uv = uv;
		mesh.uv2 = uv2;
		mesh.RecalculateBounds();
	}
}
