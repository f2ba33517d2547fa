using UnityEngine;

// ちょっとした便利関数群

public static class UA_Math
{
	public static Matrix4x4 QuaternionToMatrix(Quaternion q) {
        return Matrix4x4.TRS(Vector3.zero, q, Vector3.one);
	}

	public static Vector3 QuaternionToEulerXYZ(Quaternion q)
	{
		return RotationMatrixToEulerXYZ( QuaternionToMatrix(q) ) * Mathf.Rad2Deg;
	}

	public static Vector3 RotationMatrixToEulerXYZ(Matrix4x4 mat)
	{
		Vector3 XYZ = Vector3.zero;
		// m00 and m10 both zero is gimbal lock: Y set to plus or minus 90 degrees and Z to zero.
		if ( mat.m00 == 0 && mat.m10 == 0 )
		{		
			XYZ.y = (mat.m20 == 1) ? Mathf.PI/2 : -Mathf.PI/2;
			XYZ.z = 0;
			XYZ.x = Mathf.Atan2(mat.m01, mat.m11);
		}
		else
		{
			XYZ.x = Mathf.Atan2 ( - mat.m21 , mat.m22 );
			XYZ.y = Mathf.Asin ( mat.m20 );
			XYZ.z = Mathf.Atan2 ( - mat.m10 , mat.m00 );
		}

		return XYZ;
	}
}
