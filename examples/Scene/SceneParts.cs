// Parts the example scene is built of (the tests build their scenes from them too).
using UnityEngine;

public static class SceneParts
{
	public static GameObject Child(GameObject parent, string name, Vector3 local)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		return go;
	}

	/// <summary>A mesh of the cube primitive, sized.</summary>
	public static Mesh BoxMesh(Vector3 size)
	{
		GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
		Mesh mesh = cube.GetComponent<MeshFilter>().mesh;
		Object.DestroyImmediate(cube);
		Vector3[] v = mesh.vertices;
		for (int i = 0; i < v.Length; i++) v[i] = Vector3.Scale(v[i], size);
		mesh.vertices = v;
		return mesh;
	}

	/// <summary>A car body as its scripts need it: a body mesh collider and renderer, four wheels with tyres on pivots.</summary>
	public static LANRIVEL_CarController CarBody(string name)
	{
		GameObject car = new GameObject(name);
		GameObject body = Child(car, "Body", new Vector3(0, 1.1f, 0));
		body.AddComponent<MeshCollider>().sharedMesh = BoxMesh(new Vector3(1.8f, 1.2f, 4));
		body.AddComponent<MeshRenderer>();
		LANRIVEL_CarController ctl = car.AddComponent<LANRIVEL_CarController>();
		car.GetComponent<Rigidbody>().mass = 150;
		WheelCollider[] wheels = new WheelCollider[4];
		Transform[] tyres = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			Vector3 local = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0.5f, i < 2 ? 1.3f : -1.3f);
			wheels[i] = Child(car, "Wheel" + i, local).AddComponent<WheelCollider>();
			wheels[i].radius = 0.35f;
			tyres[i] = Child(Child(car, "TyrePivot" + i, local), "Tyre" + i, Vector3.zero).transform;
		}
		ctl.wh_FL = wheels[0]; ctl.wh_FR = wheels[1]; ctl.wh_RL = wheels[2]; ctl.wh_RR = wheels[3];
		ctl.ti_FL = tyres[0]; ctl.ti_FR = tyres[1]; ctl.ti_RL = tyres[2]; ctl.ti_RR = tyres[3];
		return ctl;
	}
}
