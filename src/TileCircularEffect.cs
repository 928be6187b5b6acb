/*
 * Plays a green ripple over three rings of tiles around the tile under this object, then destroys
 * itself. init snaps the object onto that tile and has the tilemap fill the ring arrays. Update
 * then steps each ring through seven fading colours, drawing its tiles every frame while its
 * colour index is valid.
 */
using UnityEngine;

public class TileCircularEffect : MonoBehaviour {
	private TilemapData tilemap;
	internal Tiledata firstTile;
	internal Tiledata[] tiles1 = new Tiledata[4];
	internal Tiledata[] tiles2 = new Tiledata[8];
	internal Tiledata[] tiles3 = new Tiledata[12];
	Color c1 = new Color(0f,1f,0, 1);
	Color c2 = new Color(0f,1f,0, .8f);
	Color c3 = new Color(0f,1f,0, .6f);
	Color c4 = new Color(0f,1f,0, .4f);
	Color c5 = new Color(0f,1f,0, .3f);
	Color c6 = new Color(0f,1f,0, .2f);
	Color c7 = new Color(0f,1f,0, .1f);
	Color[] colors = new Color[7];
	int i1 = -1;
	int i2 = -1;
	int i3 = -1;
	float startTime =  .15f;
	float intervalF = 0.025f;
	float f1, f2, f3;
	
	public void init(TilemapData tmd){
		i1 = -1;
		// The rings start 0.025 s apart, at 0.175, 0.2 and 0.225 s, so the ripple spreads outward.
		f1 = startTime + intervalF*1;
		f2 = startTime + intervalF*2;
		f3 = startTime + intervalF*3;
		colors[0] = c1;
		colors[1] = c2;
		colors[2] = c3;
		colors[3] = c4;
		colors[4] = c5;
		colors[5] = c6;
		colors[6] = c7;
		tilemap = tmd;
		//get Position to Translate CircularEffect:
		firstTile = tilemap.getTileAt(transform.position);
		transform.position = tilemap.transform.TransformPoint( firstTile.vector3 );
		//fill tile ranges:
		tilemap.fillTCEData(this);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	// Update is called once per frame
	void Update () {
	//LogicControl:
		f1 -= Time.deltaTime;
		if( f1<0){
			f1 = intervalF;
			i1 ++ ;
			// After the seventh colour the ring is hidden again, and its timer is parked at 30 s
			// so it does not replay before the effect ends.
			if(i1 > colors.Length - 1){
			i1 = -1;
			f1 = 30;
			}
		}
		f2 -= Time.deltaTime;
		if( f2<0){
			f2 = intervalF;
			i2 ++ ;
			if(i2 > colors.Length - 1){
				i2 = -1;
				f2 = 30;
			}
		}
		f3 -= Time.deltaTime;
		if( f3<0){
			f3 = intervalF;
			i3++ ;
			if(i3 > colors.Length - 1){
				i3 = -1;
				f3 = 30;
				// Ring 3 finishes last, at about 0.4 s (0.225 s plus seven 0.025 s steps), which
				// ends the whole effect.
				Destroy(gameObject);
			}
		}
		//draw Control:
		if(i1 >=0){
			for (int i = 0; i < tiles1.Length; i++) {
				// Ring slots left null by fillTCEData are skipped.
				if(tiles1[i] != null){
					tilemap.drawGLTile(tiles1[i], colors[i1]);
				}
			}
		}
		if(i2 >=0){
			for (int i = 0; i < tiles2.Length; i++) {
				if(tiles2[i] != null){
					tilemap.drawGLTile(tiles2[i], colors[i2]);
				}
			}
		}
		if(i3 >=0){
			for (int i = 0; i < tiles3.Length; i++) {
				if(tiles3[i] != null){
					tilemap.drawGLTile(tiles3[i], colors[i3]);
				}
			}
		}
	}
}
