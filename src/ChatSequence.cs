using UnityEngine;
using System.Collections.Generic;

public class ChatSequence : MonoBehaviour {
    public List<ChatBaloonScript> chat = new List<ChatBaloonScript>();
    int currentIndex = 0;

    GameObject currentBaloon;
    public bool enterCutsceneMode = true;

	// Use this for initialization
	void Start () {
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
        GameObject b = (GameObject)Instantiate(Resources.Load("HUD/chat/chat_balloon"));
        b.SetActive(false);
        b.GetComponent<ChatBaloon>().showText(text);
        //add to hud layer
        GameHud.getChat(b);
        b.GetComponent<ChatBaloon>().followThisObject(target, Camera.main, GameHud.getCamera(), GameHud.getCanvasRect(), soldier);
        b.GetComponent<ChatBaloon>().initTalkConfig(useLetterSound);

        b.SetActive(true);
    }

    void showNextBaloon() {

        currentIndex++;
        int originalBaloonIndex = currentIndex;

        GameObject b = (GameObject)Instantiate(Resources.Load("HUD/chat/chat_balloon"));
        b.SetActive(false);
        b.GetComponent<ChatBaloon>().showText(chat[originalBaloonIndex].thumbImage, chat[originalBaloonIndex].text, chat[originalBaloonIndex].charName);
        //add to hud layer
        GameHud.getChat(b);
        if (chat[originalBaloonIndex].chatType == ChatBaloonScript.ChatType.fixedPos) {
            b.transform.localPosition = chat[originalBaloonIndex].screenPos;
        } else if (chat[originalBaloonIndex].chatType == ChatBaloonScript.ChatType.followCommando) {
            DutyCommando soldier = CommandoControl.getComando(chat[originalBaloonIndex].comandoIndexToFollow);

            b.GetComponent<ChatBaloon>().followThis(soldier, GameHud.getCamera(), GameHud.getCanvasRect());
            b.GetComponent<ChatBaloon>().initTalkConfig();
        }
        currentBaloon = b;

        b.SetActive(true);
    }
	
	// Update is called once per frame
	void Update () {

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
