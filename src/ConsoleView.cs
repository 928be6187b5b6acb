/*
 * Keeps the last twelve lines sent to an on-screen console in a static list, so lines are kept
 * even while no view exists. The view that woke last shows them, and showText refreshes it at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ConsoleView : MonoBehaviour {

	static ConsoleView instance;
	static List<string> lines = new List<string>();
	const int maxLines = 12;

	public Text text;

	void Awake(){
		instance = this;
		if(text == null){
			text = GetComponent<Text>();
		}
		// Shows the lines sent before this view existed.
		updateText();
	}

	void OnDestroy(){
		// Clears the static only when it still points here, so destroying an older view leaves a
		// newer one in place.
		if(instance == this){
			instance = null;
		}
	}

	void updateText(){
		if(text != null){
			text.text = string.Join("\n", lines.ToArray());
		}
	}

	//adds a line to the on screen console, the oldest lines go away
	public static void showText(string line){
		lines.Add(line);
		while(lines.Count > maxLines){
			lines.RemoveAt(0);
		}
		if(instance != null){
			instance.updateText();
		}
	}
}
