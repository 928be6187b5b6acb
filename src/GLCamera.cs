using UnityEngine;
using System.Collections.Generic;

//collects the debug lines the game asks to draw on the frame (in Unity, the camera draws them with GL after rendering)
public class GLCamera : MonoBehaviour {

	internal struct Line {
		public Vector3 start;
		public Vector3 end;
		public Color color;

		public Line(Vector3 start, Vector3 end, Color color){
			this.start = start;
			this.end = end;
			this.color = color;
		}
	}

	static List<Line> lines = new List<Line>();
	static List<Vector3> worldPoints = new List<Vector3>();	//each two points make a line
	static List<Color> worldPointColors = new List<Color>();
	static int frame = -1;

	//what was asked on this frame; what an older frame asked is gone
	static void startFrame(){
		if(frame != Time.frameCount){
			frame = Time.frameCount;
			lines.Clear();
			worldPoints.Clear();
			worldPointColors.Clear();
		}
	}

	public static void drawLine(Vector3 start, Vector3 end, Color color){
		startFrame();
		lines.Add(new Line(start, end, color));
	}

	public static void addVLine(Vector3 start, Vector3 end, Color color){
		drawLine(start, end, color);
	}

	public static void addWorldDrawPoint(Vector3 point, Color color){
		startFrame();
		worldPoints.Add(point);
		worldPointColors.Add(color);
	}

	//the lines of this frame: the ones asked as lines, then the world points taken two by two
	internal static List<Line> getFrameLines(){
		startFrame();
		List<Line> frameLines = new List<Line>(lines);
		for(int i = 1; i < worldPoints.Count; i += 2){
			frameLines.Add(new Line(worldPoints[i - 1], worldPoints[i], worldPointColors[i - 1]));
		}
		return frameLines;
	}
}
