/*
 * Sets the global shader vector _Wind every frame, scaling xyz by a sine of time so the wind sways
 * while w stays fixed.
 */
using UnityEngine;

[AddComponentMenu("Scripts (LANRIVEL)/Shader/Tree Wind")]
public class LANRIVEL_TreeWind : MonoBehaviour
{
		public Vector4 Wind = new Vector4 (0.85f, 0.075f, 0.4f, 0.5f);
		public float WindFrequency = 0.75f;
		
		void Start ()
		{
				Shader.SetGlobalColor ("_Wind", Wind);
		}
		
		void Update ()
		{
				Color tmpColor = Wind * Mathf.Sin (Time.time * WindFrequency);
				tmpColor.a = Wind.w;
				Shader.SetGlobalColor ("_Wind", tmpColor);
		}
}
