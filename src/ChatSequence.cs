/*
 * Plays a scripted list of ChatBaloonScript entries one balloon at a time. Start shows the first
 * entry. Update spawns the next once the current balloon object is gone, and destroys the sequence
 * itself after the last. Each balloon is instantiated from a Resources prefab, configured while
 * inactive, attached to the HUD through GameHud, then activated. The static showBaloon overloads
 * spawn one standalone balloon that follows a target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChatSequence : MonoBehaviour {
    public List<ChatBaloonScript> chat = new List<ChatBaloonScript>();
    int currentIndex = 0;

    GameObject currentBaloon;
    public bool enterCutsceneMode = true;

	// Use this for initialization
	void Start () {
        // Starting at -1 lets the increment in showNextBaloon land on index 0.
        currentIndex = -1;
        showNextBaloon();
	}

    public static void showBaloon(GameObject target, string text) {
        showBaloon(target, text, true);
    }
    public static void showBaloon(GameObject target,string text,bool useLetterSound) {
        showBaloon( target,  text,  useLetterSound, null);
    }
    public static void showBaloon(GameObject target, string text, bool useLetterSound, DutyCommando soldier) {
        GameObject balloon = (GameObject)Instantiate(Resources.Load("HUD/chat/chat_balloon"));
        // The balloon is configured while inactive and only activated at the end, so its Update
        // does not run before setup finishes.
        balloon.SetActive(false);
        balloon.GetComponent<ChatBaloon>().showText(text);
        //add to hud layer
        GameHud.getChat(balloon);
        balloon.GetComponent<ChatBaloon>().followThisObject(target, Camera.main, GameHud.getCamera(), GameHud.getCanvasRect(), soldier);
        balloon.GetComponent<ChatBaloon>().initTalkConfig(useLetterSound);

        balloon.SetActive(true);
    }

    void showNextBaloon() {

        currentIndex++;
        int originalBaloonIndex = currentIndex;

        GameObject balloon = (GameObject)Instantiate(Resources.Load("HUD/chat/chat_balloon"));
        balloon.SetActive(false);
        balloon.GetComponent<ChatBaloon>().showText(chat[originalBaloonIndex].thumbImage, chat[originalBaloonIndex].text, chat[originalBaloonIndex].charName);
        //add to hud layer
        GameHud.getChat(balloon);
        // Fixed balloons go to the entry's screenPos. Following balloons track the commando chosen
        // by comandoIndexToFollow and show only their text.
        if (chat[originalBaloonIndex].chatType == ChatBaloonScript.ChatType.fixedPos) {
            balloon.transform.localPosition = chat[originalBaloonIndex].screenPos;
        } else if (chat[originalBaloonIndex].chatType == ChatBaloonScript.ChatType.followCommando) {
            DutyCommando soldier = CommandoControl.getComando(chat[originalBaloonIndex].comandoIndexToFollow);

            balloon.GetComponent<ChatBaloon>().followThis(soldier, GameHud.getCamera(), GameHud.getCanvasRect());
            balloon.GetComponent<ChatBaloon>().initTalkConfig();
        }
        currentBaloon = balloon;

        balloon.SetActive(true);
    }
	
	// Update is called once per frame
	void Update () {

        // This turns true once the balloon has destroyed itself, because destroyed Unity objects
        // compare equal to null.
        if (currentBaloon == null) {
            //finish baloon stuff
            if (currentIndex >= chat.Count - 1) {
                Destroy(gameObject);
            } else {
                showNextBaloon();
            }
            
            
        }
	}
}
