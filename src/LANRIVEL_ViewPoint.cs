using UnityEngine;

[AddComponentMenu("Scripts (LANRIVEL)/Objects/View Point")]
public class LANRIVEL_ViewPoint : MonoBehaviour
{
		public string quat;
		public enum DefaultModeCode{
				WALK,
				FLY_OR_ORBIT,
				ANY
		}
		public DefaultModeCode DefaultMode = DefaultModeCode.ANY;
		
		void Update ()
		{
				// This holds the quaternion components as text in x,y,z,w order and is refreshed
				// every frame, in the invariant culture.
				quat = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
		}
}
