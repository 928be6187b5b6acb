/*
 * Base for a bar that follows a unit on screen. After addToLayer, each Update turns the viewport
 * position given by updateScreenPos, plus a viewport offset from getOffset or getFixedOffset, into
 * an anchored position on the main canvas. Subclasses override the empty virtual value and icon
 * methods, and showing or hiding toggles the child object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseBar : MonoBehaviour
{
    RectTransform canvasRect;
    Vector2 halfScreen;
    internal Vector2 screenPos;
    public bool rectTransformMode = false;
    bool addedToLayer;
    public bool isEnemy = true;
    RectTransform rectTransform;

    internal Vector2 offsetPos;
    internal bool showOn = false;
    public GameObject child;
    internal bool showOnLock = true;


    void Start()
    {
    }

    public virtual void updateValues(float current, float max)
    {
    }


    // Update is called once per frame
    void Update()
    {
        // Until addToLayer has stored the canvas and own RectTransform, no position is computed.
        if (addedToLayer)
        {
         
                updateHealthbarScreenPos();
           
        }
    }

    private void updateHealthbarScreenPos()
    {
        // Anchored positions are measured from the canvas centre, while viewport coordinates run 0
        // to 1 from the bottom-left corner. For a 1920x1080 canvas with x = 0.75 and no offset, x
        // becomes 0.75*1920 - 960 = 480.
        halfScreen = canvasRect.sizeDelta * 0.5f;

        Vector2 newPos = new Vector2((screenPos.x + offsetPos.x) * canvasRect.sizeDelta.x - halfScreen.x, (screenPos.y + offsetPos.y) * canvasRect.sizeDelta.y - halfScreen.y);

        rectTransform.anchoredPosition = newPos;
    }

    internal void getFixedOffset(Vector3 soldierPos, Vector3 healthPos)
    {
        if (Camera.main != null)
        {
            // Both arguments are ignored, and the bar always sits 0.0785 viewport units above the
            // unit.
            offsetPos = new Vector2(0, 0.0785f);
        }
    }

    internal void getOffset(Vector3 soldierPos, Vector3 healthPos)
    {

        if (Camera.main != null)
        {
            Vector2 soldierScreenPos = Camera.main.WorldToViewportPoint(soldierPos);
            Vector2 healthScreenPos = Camera.main.WorldToViewportPoint(healthPos);
            // The offset is the difference of the two points in viewport space, so it is in the
            // same 0 to 1 units as screenPos.
            offsetPos = healthScreenPos - soldierScreenPos;
        }

    }

    internal void addToLayer(RectTransform rectTransform)
    {
        rectTransformMode = true;
        canvasRect = MainCanvas.getRectTransform();
        addedToLayer = true;

        // The rectTransform argument is not used, and the component's own RectTransform is looked
        // up instead.
        this.rectTransform = GetComponent<RectTransform>();
    }

    internal void updateScreenPos(Vector3 screenPos)
    {

        // Only x and y of the given vector are kept, because the field is a Vector2.
        this.screenPos = screenPos;
    }

    public virtual void hideHealthBar()
    {
        if (child != null)
        {
            child.SetActive(false);
        }
    }
    public void forceShow()
    {
        // showOn is cleared before showing, whatever its previous value.
        showOn = false;
        showHealthbar();


    }

    public virtual void updateBar2(float current, float max)
    {

    }



    public virtual void showHealthbar()
    {
        if (child != null)
        {
            child.SetActive(true);
        }
    }

    internal virtual void showExtraIcon(Sprite sprite)
    {
       
    }

    public virtual void updateUpperValues(float currentArmor, float maxArmor)
    {
        
    }
}
