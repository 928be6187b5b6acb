/// <summary>
/// As built by ZLFrameStrip, sy is the lower v and hy is sy plus the frame height.
/// </summary>
public class ZLFrameData{
	public float sx;//UV for the left top coord
	public float sy;
	public float wx;//UV for the right top coord
	public float hy;
	
	public ZLFrameData(float uvx, float uvy, float uvx2, float uvy2) {
		sx = uvx;
		sy = uvy;
		wx = uvx2;
		hy = uvy2;
	}
}
