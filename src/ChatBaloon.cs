/*
 * Animates a speech balloon on the HUD. A showText or showNewText overload loads the text, and
 * optionally face sprites and a name. A follow method can pin the balloon above a world object.
 * Update first spends a few frames on an intro: it centers the text, steps through the scals scale
 * table, then switches typing to secondChatText. It then types one character every 0.055 seconds,
 * flipping between two face sprites to move the lips, and afterward destroys the balloon if
 * deleteAfterTime is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatBaloon : MonoBehaviour {
    public Sprite[] faceSprites;
    
    public Image bg;
	public Text chatText;
    public Text charName;
    int currentTextIndex = 0;
    public bool deleteAfterTime = true;
    string currentText = "  ";
    int textLength = 0;
    float textInterval = 2f;
    bool lipOpen = false;
    bool moveLips = false;
    string spriteName;
	public Image faceSprite;
    public ChatType chatType = ChatType.fixedPos;
    GameObject objectToFollow;
    Camera cam, toFollowCamera;
    /// <summary>
    /// During the intro, counts 3 to 6 apply scals[1] to scals[4], so the balloon ends at scale 1.
    /// scals[0] is not reached by that range.
    /// </summary>
    public Vector2[] scals = new Vector2[] { new Vector2(.2f,.2f), new Vector2(.475f,.475f), new Vector2(.7f,.7f), new Vector2(1.15f,1.15f), new Vector2(1f,1f) };
    bool followSoldier = false;
    DutyCommando soldier;
    public enum ChatType {
        fixedPos,
        followCommando,
    }
	public  void initTalkConfig()
    {
        initTalkConfig(true);
    }
    /// <summary>
    /// Hides the face, the name and the balloon's own background image, leaving only the text. The
    /// flag decides whether each typed letter plays a sound.
    /// </summary>
    public void initTalkConfig(bool useLetterSound) {
        faceSprite.gameObject.SetActive(false);
        charName.gameObject.SetActive(false);
        GetComponent<Image>().enabled = false;
        this.useLetterSound = useLetterSound;
    }
    public void followThisObject(GameObject target, Camera objectCamera, Camera cam, RectTransform canvasRect) {
        followThisObject(target, objectCamera, cam, canvasRect, null);
    }
    /// <summary>
    /// Passing a soldier makes the balloon destroy itself once that soldier dies. The position is
    /// applied at once, so the balloon is placed before its first frame.
    /// </summary>
    public void followThisObject(GameObject target, Camera objectCamera, Camera cam , RectTransform canvasRect,DutyCommando soldier) {
        if (soldier != null) {
            this.followSoldier = true;
            this.soldier = soldier;
        }
        toFollowCamera = objectCamera;
        chatType = ChatType.followCommando;
        objectToFollow = target;
        this.cam = cam;
        CanvasRect = canvasRect;
        UI_Element = GetComponent<RectTransform>();
        updateFollowCommando();
    }
    public void followThis(BaseSoldier soldier, Camera cam, RectTransform canvasRect) {
         toFollowCamera = soldier.cam;
        chatType = ChatType.followCommando;
        objectToFollow = soldier.gameObject;
        this.cam = cam;
        CanvasRect = canvasRect;
        UI_Element = GetComponent<RectTransform>();
        updateFollowCommando();
    }
    RectTransform UI_Element;
    RectTransform CanvasRect;
    Vector2 bgSizeStart;
    void Awake() {
        UI_Element = GetComponent<RectTransform>();
        bgSizeStart = bg.rectTransform.sizeDelta;
    }
    // Use this for initialization
    void Start () {
        
    }

    bool useLetterSound = true;

    int count = 0;
    /// <summary>
    /// Both lip frames are set to the same face, so the lip toggling keeps showing one sprite.
    /// </summary>
    public void showNewText(string text,Sprite face) {
        
        showNewText(text);
        faceSprite.sprite = face;
        faceSprites[0] = face;
        faceSprites[1] = face;
        
    }

    public void showNewText(string text) {
        chatText.text = " ";
        // Lip animation needs at least two face sprites, because frames 0 and 1 are indexed.
        moveLips = faceSprites.Length > 1;
        currentText = text;
        textLength = text.Length;
        currentTextIndex = 0;
        // A zero interval makes the first typing step fire on the first frame after the intro.
        textInterval = 0f;
        lipOpen = true;

    }
    public void showText(string novoTexto) {
        moveLips = false;
        showText(string.Empty, novoTexto, moveLips);
    }
    public void showText(Sprite[] sprites, string novoTexto,string name) {
        moveLips = sprites.Length > 1;
        faceSprites = sprites;
        if (faceSprites != null && faceSprites.Length>0) {
            faceSprite.sprite = faceSprites[0];
        }
        charName.text = name;
        showText(spriteName, novoTexto, moveLips);

    }
    public void showText(Sprite[] sprites, string novoTexto, bool moveLips,string name) {
        faceSprites = sprites;
        if (faceSprites != null) {
            faceSprite.sprite = faceSprites[0];
        }
        charName.text = name;
        showText(spriteName, novoTexto, moveLips);
    }
    public void showText(string spriteName, string novoTexto , bool moveLips) {
        // The full text is placed at once but made fully transparent. Typing later rewrites it one
        // character at a time.
        chatText.text = string.Empty + novoTexto;
        this.spriteName = spriteName;
        this.moveLips = moveLips;
        currentText = novoTexto;
        textLength = novoTexto.Length;
        currentTextIndex = 0;
        textInterval = 0f;
        lipOpen = true;


        Color c = Color.white;
        c.a = 0f;
        chatText.color = c;
    }
    void updateFollowCommando() {
        if (objectToFollow == null) {
            return;
        }
		if(followSoldier && !soldier.isAlive)
		{
			Destroy(gameObject);
			return;
		}
        // Converts the viewport position (0..1) into canvas-local coordinates centered on the
        // canvas. For example, x 0.75 on an 800-wide canvas gives 600 - 400 = 200, and the balloon
        // is then lifted 64 units.
        Vector2 pos = toFollowCamera.WorldToViewportPoint(objectToFollow.transform.position);

        Vector2 comandoUIPosition = new Vector2(
pos.x * CanvasRect.sizeDelta.x - (CanvasRect.sizeDelta.x * 0.5f),
pos.y * CanvasRect.sizeDelta.y - (CanvasRect.sizeDelta.y * 0.5f));

        UI_Element.localPosition = comandoUIPosition + Vector2.up * 64f;
    }



    bool triggered= false;
	// Update is called once per frame
	void Update () {
        if (chatType == ChatType.followCommando) {
            updateFollowCommando();
        }
        // count rises once per frame until triggered. Frame 2 centers the text, frames 3 to 6
        // scale the balloon, and frame 7 switches to the second text.
        if (!triggered) {
            count++;
            if (count == 2) {
                centerText();
            } else if (count > 2 && count < scals.Length + 2) {
                UI_Element.localScale = scals[count - 2];
            } else if (count >= scals.Length + 2) {
                showFinalText();
                triggered = true;
            }
            return;
        }
         textInterval -= Time.deltaTime;

        // The loop catches up when a frame is longer than 0.055 seconds. A 0.12-second frame, for
        // example, types two characters.
        while (textInterval < 0f) {

            textInterval += .055f; ;
            if (currentTextIndex < textLength) {
                if (useLetterSound)
                {
                    SoundPlayer.playLetterSound();
                }
                currentTextIndex++;
                chatText.text = currentText.Substring(0, currentTextIndex);
                lipOpen = !lipOpen;
            } else {
                lipOpen = false;
                
                // After the last character, the 0.6 hold is reduced by the current frame's delta
                // once per 0.055-second step, rather than once per frame.
                displayTime -= Time.deltaTime;
                if (displayTime < 0f && deleteAfterTime) {
                    Destroy(gameObject);
                }
            }
            if (moveLips) {
                if (lipOpen) {
                    faceSprite.sprite = faceSprites[1];
                    
                } else {
                    faceSprite.sprite = faceSprites[0];

                }
            }
        }
	}
    public Text secondChatText;
    float displayTime = .6f;
    /// <summary>
    /// Copies the first text's size and position onto secondChatText and makes it the typing
    /// target, so all later text goes there.
    /// </summary>
    private void showFinalText()
    {
        secondChatText.rectTransform.sizeDelta = chatText.rectTransform.sizeDelta;
        secondChatText.rectTransform.anchoredPosition = chatText.rectTransform.anchoredPosition;
        chatText = secondChatText;
        chatText.text = string.Empty;
    }

    /// <summary>
    /// Widens the background by the text size divided by the background's scale. For example,
    /// 200-wide text on a 100-wide background at scale 1 gives 300.
    /// </summary>
    private void centerText()
    {
        Vector2 pos = chatText.rectTransform.anchoredPosition;
        pos.x = chatText.rectTransform.sizeDelta.x * -.5f;
        Vector2 size = bg.rectTransform.sizeDelta;
        size.x = (chatText.rectTransform.sizeDelta.x / bg.rectTransform.localScale.x) + bg.rectTransform.sizeDelta.x;
        size.y = (chatText.rectTransform.sizeDelta.y / bg.rectTransform.localScale.y) + bg.rectTransform.sizeDelta.y;
        bg.rectTransform.sizeDelta = size;
        pos.x = size.x *-.5f;
    }
}
