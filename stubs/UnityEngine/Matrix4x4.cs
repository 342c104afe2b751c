// Unity stand-in: a transform matrix, kept as its translation, rotation and scale.
namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's sixteen-float matrix, this keeps only translation, rotation and scale.
	/// </summary>
	public struct Matrix4x4
	{
		private Vector3 translation;
		private Quaternion rotation;
		private Vector3 scale;

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return new Matrix4x4 { translation = pos, rotation = q, scale = s };
		}

		public Vector3 MultiplyPoint(Vector3 point)
		{
			return rotation * Vector3.Scale(scale, point) + translation;
		}

		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return MultiplyPoint(point);
		}

		public Vector3 MultiplyVector(Vector3 vector)
		{
			return rotation * Vector3.Scale(scale, vector);
		}
	}
}
