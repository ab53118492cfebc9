/*
 * Builds a ProBuilder cube and paints it with a rainbow. Each shared vertex group gets a hue
 * spaced evenly around the colour wheel. Every face vertex then takes the colour of its group, so
 * coincident corners match.
 */
using ProBuilder2.Common;
using UnityEngine;
using System.Collections.Generic;

public class HueCube : MonoBehaviour
{
	pb_Object pb;

	void Start()
	{
		pb = ProBuilder.CreatePrimitive(ProBuilder2.Common.Shape.Cube);

		Dictionary<int, Color32> colors = new Dictionary<int, Color32>();
		
		int len = pb.sharedIndices.Length;
		
		// Group i gets hue i/len × 360, e.g. with 8 groups, group 2 is 90°; the top hue stays
		// below 360.
		for(int i = 0; i < len; i++)
			colors.Add(i, HSVtoRGB((i/(float)len) * 360f, 1f, 1f) );

		foreach(pb_Face face in pb.faces)
		{
			Color32[] c = new Color32[face.indices.Length];
			
			for(int i = 0; i < face.indices.Length; i++)
			{
				int index = pb_IntArrayUtility.IndexOf(pb.sharedIndices, face.indices[i]);
				c[i] = colors[index];
			}
			
			face.SetColors(c);
		}

		pb.Refresh();
	}
	
	/// <summary>
	/// Sextant conversion from hue, saturation and value to RGB. For example, h=90 gives hi=1 and
	/// f=0.5, so with s=v=1 the result is (0.5, 1, 0). Sextant 5 falls through to the last return.
	/// </summary>
	Color HSVtoRGB(float h, float s, float v)
	{
		if(s == 0) return new Color(v, v, v, 1f);
		
		h /= 60f;
		
		int hi = (int)Mathf.Floor(h);
		float f = h-hi;
		
		float a = v * (1f - s);
		float b = v * (1f - (s * f));
		float c = v * (1f - (s * (1f - f)));
		
		switch( hi )
		{
			case 0: return new Color(v, c, a, 1f);
			case 1: return new Color(b, v, a, 1f);
			case 2: return new Color(a, v, c, 1f);
			case 3: return new Color(a, b, v, 1f);
			case 4: return new Color(c, a, v, 1f);
		}
		
		return new Color(v, a, b, 1f);
	}
}
