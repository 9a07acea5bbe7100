// Stand-in for RAGE Plugin Hook's Vector3.
using System;
using System.Globalization;

namespace Rage
{
	public struct Vector3
	{
		public static readonly Vector3 RelativeBack = new Vector3(0, -1, 0);
		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}
		public float X { get; }
		public float Y { get; }
		public float Z { get; }
		public static Vector3 operator *(Vector3 vector, float scale)
		{
			return new Vector3(vector.X * scale, vector.Y * scale, vector.Z * scale);
		}
		public static float Distance(Vector3 first, Vector3 second)
		{
			return (float)Math.Sqrt(Math.Pow(first.X - second.X, 2) + Math.Pow(first.Y - second.Y, 2) + Math.Pow(first.Z - second.Z, 2));
		}
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", X, Y, Z);
		}
	}
}
