using UnityEngine;
using System.Collections.Generic;
using Vectrosity;

//drawing helpers: vector lines the caller keeps, and circles and labels drawn for the frame
public class DrawOps : MonoBehaviour {

	const int circleSegments = 32;

	internal class Circle {
		public Vector3 center;
		public float radius;
		public Color color;
		public float width;
		public List<Vector3> points = new List<Vector3>();	//closed outline on the ground plane of the center
	}

	internal class Label {
		public string text;
		public Vector3 position;
	}

	static List<Circle> circles = new List<Circle>();
	static List<Label> labels = new List<Label>();
	static int frame = -1;

	static void startFrame(){
		if(frame != Time.frameCount){
			frame = Time.frameCount;
			circles.Clear();
			labels.Clear();
		}
	}

	//an empty line, drawn on its own every frame with the points, colour and width the caller gives it
	public static VectorLine getVectorLine(string name){
		VectorLine line = new VectorLine(name, new List<Vector3>(), 1f, LineType.Continuous);
		line.Draw3DAuto();
		return line;
	}

	public static void drawCircle(Vector3 center, float radius, Color color, float width){
		startFrame();
		Circle c = new Circle();
		c.center = center;
		c.radius = radius;
		c.color = color;
		c.width = width;
		for(int i = 0; i <= circleSegments; i++){
			float a = i * Mathf.PI * 2f / circleSegments;
			c.points.Add(center + new Vector3(Mathf.Cos(a) * radius, 0, Mathf.Sin(a) * radius));
		}
		circles.Add(c);
	}

	public static void drawText(string text, Vector3 position){
		startFrame();
		Label l = new Label();
		l.text = text;
		l.position = position;
		labels.Add(l);
	}
}
