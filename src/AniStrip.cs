/// <summary>
/// Keeps a flat list of frame indices stored as one block of aniLength entries per direction, and
/// turns a frame number and a direction into an entry from that list. For a 5-direction strip,
/// getFrame maps directions 5 to 7 onto stored directions: 3, 2 and 1 when reversed, or 4, 2 and 1
/// when not. Every other direction count reads from the first block only.
/// </summary>
public class AniStrip {
	
	
	private int[] frames;
	public int directions;
	public int aniLength;
	public float frameTime = 0.2f;
	
	public bool reversed = true;
	public bool loop = true;
	public int reversedMaxDirections;
	public bool paused;
	
	public AniStrip () {
		
	}
	
	public AniStrip (int[] pFrames, int directions, bool reversed, bool loop) {
		initialize (pFrames, directions, reversed, loop);
	}
	
	public AniStrip (int[] pFrames, int directions, bool reversed) {
		initialize (pFrames, directions, reversed, true);
	}
	
	private void initialize (int[] pFrames, int directions, bool reversed, bool loop) {

		frames = pFrames;
		this.reversed = reversed;
		this.loop = loop;

		if (directions == 0) {
			aniLength = pFrames.Length;
		}
		else {
			// Integer division gives the block length, so 40 frames over 5 directions gives 8, and
			// any remainder is dropped. A direction count of 0 treats the whole array as one
			// block.
			aniLength = pFrames.Length / directions;
		}
		this.directions = directions;
	}
	
	/// <summary>
	/// Sets frames, aniLength and directions the same way initialize does, but the reversed and
	/// loop fields keep their current values.
	/// </summary>
	public void getFrames (int[] pFrames, int directions, bool reversed) {
		frames = pFrames;
		aniLength = directions == 0 ? pFrames.Length : pFrames.Length / directions;
		this.directions = directions;
		
	}
	
	public int getFrame (int currentFrame, int currentDirection) {
		if (directions == 5) {
			if (reversed) {
				if(currentDirection == 5) {
					currentDirection = 3;
				}
				else if(currentDirection == 6) {
					currentDirection = 2;
				}
				else if(currentDirection == 7) {
					currentDirection = 1;
				} 
			}
			else {
				if(currentDirection == 5) {
					currentDirection = 4;
				}
				else if(currentDirection == 6) {
					currentDirection = 2;
				}
				else if(currentDirection == 7) {
					currentDirection = 1;
				} 
			}
		}
		else if (directions == 2) {
			currentDirection = 0;
		}
		else {
			currentDirection = 0;
		}
		// Worked example with reversed true and aniLength 8: frame 2 in direction 6 maps to
		// direction 2 and reads entry 2 + 16 = 18. currentFrame has to stay below aniLength, or it
		// reads the next block.
		int current = currentFrame + (currentDirection * aniLength);
		return frames[current];
	}
}
