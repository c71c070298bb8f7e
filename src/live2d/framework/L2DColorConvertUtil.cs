/*
 * Builds a color matrix that rotates hue about the gray axis, scales saturation around that axis
 * and shifts lightness, with sat and light given as percentages.
 */
using live2d;
using UnityEngine;

namespace live2d.framework
{
  public class L2DColorConvertUtil
	{
		/// <summary>
		/// HSL行列を生成します
		/// </summary>
		public static L2DMatrix44 CreateHslMatrix(float hue, float sat, float light) {
			Vector3 w = new Vector3(1,1,1);			// 輝度計算のための重み
			Vector3 axis0 = new Vector3(1,1,1);		// 輝度補正軸？	
			axis0.Normalize();			
			
			
			L2DMatrix44 ret = new L2DMatrix44();	// 行列
			
			ret.multRotate(hue, axis0);

			
			Vector3 axis1 = new Vector3(1,0,0);			
			Vector3 axis2 = Vector3.Cross(w , axis1);
			axis2.Normalize();

			// Angle between the gray axis and the x axis, negated and turned to radians:
			// acos(1/√3) is about 54.7°, so lum is about -0.955.
			float lum = - Vector3.Angle(w , axis1) / 180.0f * Mathf.PI;

			float scale;
			// sat is a percentage: 20 gives scale 1.2 (more saturated), -20 gives 0.8.
			scale = 1 + 0.01f * sat ;

			// Rotates by that angle about axis2, scales y and z by the saturation factor, then
			// rotates back.
			ret.multRotate(lum*180.0f/Mathf.PI , axis2);
			ret.multScale( 1, scale, scale);
			ret.multRotate(-lum*180.0f/Mathf.PI , axis2);

			float v=light * ( 0.01f );

			if(v>0)
			{
				float l =1-v;
				ret.multTranslate(1,1,1);
				ret.multScale(l, l, l);
				ret.multTranslate(-1,-1,-1);
			}
			else
			{
				float l =1+v;
				ret.multScale(l, l, l);
			}

			return ret;
		}

	}


}
