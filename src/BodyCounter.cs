using UnityEngine;
using System.Collections.Generic;

//kills of the stage, paid at the rewards screen
public class BodyCounter : MonoBehaviour {

	public static float headPrice = 10f;

	class Kill {
		public string name;
		public Sprite icon;
		public float value;
	}

	static List<Kill> kills = new List<Kill>();

	public static void registerKill(string name, Sprite icon, float value){
		Kill k = new Kill();
		k.name = name;
		k.icon = icon;
		k.value = value;
		kills.Add(k);
	}

	public static int getBodyCount(){
		return kills.Count;
	}

	//the value of the enemies killed, the rewards screen scales it by the kills money
	public static float getCritBonus(){
		float bonus = 0;
		for(int i = 0; i < kills.Count; i++){
			bonus += kills[i].value;
		}
		return bonus;
	}

	public static void reset(){
		kills.Clear();
	}
}
