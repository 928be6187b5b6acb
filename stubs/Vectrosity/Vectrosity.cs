// Stand-in for the Vectrosity asset: VectorLine keeps its points, colour, width, texture and active flag; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous,
		Discrete,
		Points
	}

	public enum Joins
	{
		Fill,
		Weld,
		None
	}

	public static class VectorManager
	{
		public static bool useDraw3D;
	}

	public class VectorLine
	{
		public string name;
		public List<Vector3> points3;
		public LineType lineType;
		public Color color = Color.white;
		public float lineWidth;
		public Texture texture;
		public Joins joins = Joins.None;
		public bool active = true;
		public bool continuousTexture;
		public float textureScale;
		public int layer;

		public VectorLine(string name, List<Vector3> points, float width) : this(name, points, width, LineType.Discrete) { }

		public VectorLine(string name, List<Vector3> points, float width, LineType lineType)
		{
			this.name = name;
			points3 = points;
			lineWidth = width;
			this.lineType = lineType;
		}

		public void SetWidth(float width)
		{
			lineWidth = width;
		}

		/// <summary>
		/// Both draw calls do nothing in this stub, whereas Vectrosity renders the line on screen.
		/// </summary>
		public void Draw() { }

		public void Draw3DAuto() { }

		public static void Destroy(ref VectorLine line)
		{
			if (line != null)
				line.active = false;
			line = null;
		}
	}
}
