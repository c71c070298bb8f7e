// Stand-in for the Live2D framework's L2DMatrix44: a 4x4 matrix (column-major). scale/translate set the scale and
// the offset; the mult* methods apply one more rotation, scale or translation after what the matrix already does.
using System;
using UnityEngine;

namespace live2d.framework
{
	public class L2DMatrix44
	{
		protected float[] tr = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

		public float getScaleX() { return tr[0]; }
		public float getScaleY() { return tr[5]; }

		public void scale(float scaleX, float scaleY) { tr[0] = scaleX; tr[5] = scaleY; }
		public void translate(float x, float y) { tr[12] = x; tr[13] = y; }
		public void translateX(float x) { tr[12] = x; }
		public void translateY(float y) { tr[13] = y; }

		/// <summary>this = m * this (m given column-major).</summary>
		void PreMultiply(float[] m)
		{
			float[] r = new float[16];
			for (int c = 0; c < 4; c++)
				for (int row = 0; row < 4; row++)
				{
					float s = 0;
					for (int k = 0; k < 4; k++) s += m[k * 4 + row] * tr[c * 4 + k];
					r[c * 4 + row] = s;
				}
			tr = r;
		}

		public void multTranslate(float x, float y) { multTranslate(x, y, 0); }
		public void multTranslate(float x, float y, float z) { PreMultiply(new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, x, y, z, 1 }); }
		public void multScale(float x, float y) { multScale(x, y, 1); }
		public void multScale(float x, float y, float z) { PreMultiply(new float[] { x, 0, 0, 0, 0, y, 0, 0, 0, 0, z, 0, 0, 0, 0, 1 }); }

		/// <summary>Rotation by degrees about an axis through the origin (right-handed).</summary>
		public void multRotate(float degrees, Vector3 axis)
		{
			float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			float x = axis.x / len, y = axis.y / len, z = axis.z / len;
			float rad = degrees * (float)Math.PI / 180f, c = (float)Math.Cos(rad), s = (float)Math.Sin(rad), t = 1 - c;
			PreMultiply(new float[] {
				t * x * x + c, t * x * y + s * z, t * x * z - s * y, 0,
				t * x * y - s * z, t * y * y + c, t * y * z + s * x, 0,
				t * x * z + s * y, t * y * z - s * x, t * z * z + c, 0,
				0, 0, 0, 1 });
		}
	}
}
