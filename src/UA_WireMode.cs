/*
 * In Start, assigns the optional material and then replaces the object's mesh with a copy that
 * draws each triangle's three edges as lines.
 */
using UnityEngine;

public class UA_WireMode : MonoBehaviour {

	public Material material;

	void Start () {
		if (material != null)
		{
			renderer.material = material;
		}
		
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		Mesh newMesh = new Mesh();
		newMesh.vertices = meshFilter.sharedMesh.vertices;
		newMesh.normals = meshFilter.sharedMesh.normals;
		newMesh.tangents = meshFilter.sharedMesh.tangents;
		newMesh.uv = meshFilter.sharedMesh.uv;
		newMesh.uv1 = meshFilter.sharedMesh.uv1;
		newMesh.uv2 = meshFilter.sharedMesh.uv2;
		
		newMesh.subMeshCount = meshFilter.mesh.subMeshCount;
		for(int i=0 ; i < meshFilter.mesh.subMeshCount; i++){
        	int[] indices = meshFilter.mesh.GetIndices(i);
        	
        	// Three indices become three edges, which need six indices, so triangle j fills slots
        	// 2j to 2j+5. Example: the second triangle (j=3) fills 6 to 11. An edge shared by two
        	// triangles is emitted twice.
        	int[] newIndices = new int[indices.Length*2];
        	for (int j=0; j<indices.Length; j+=3) {
        		newIndices[j*2+0] = indices[j+0];
        		newIndices[j*2+1] = indices[j+1];
        		
        		newIndices[j*2+2] = indices[j+1];
        		newIndices[j*2+3] = indices[j+2];
				
				newIndices[j*2+4] = indices[j+2];
        		newIndices[j*2+5] = indices[j+0];
        	}
        	
        	newMesh.SetIndices(newIndices, MeshTopology.Lines, i );
        }
		
		meshFilter.mesh = newMesh;
    }
}
