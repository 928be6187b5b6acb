/*
 * Builds and lays out a grid of item thumbnails cloned from a hidden template, and shows the
 * hovered item's icon, title and description in an info panel. Thumbnails are added one at a time
 * through addThumb, which advances column and row counters and grows an optional mask rectangle by
 * one thumbnail whenever a new line starts. clearThumbs destroys the clones, resets those counters
 * and puts the mask back to its first recorded size, so it must run before a list is rebuilt;
 * disabling the component calls it.
 */
using Vectrosity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WindowListBasic : MonoBehaviour {

    public GameObject thumbRef;
    internal ItemSlot hoveredItemSlot;
    public Image infoIcon;
    public Text infoTitle;
    public Text infoDescription;

    [HideInInspector]
    public List<GameObject> thumbs = new List<GameObject>();
    /// <summary>
    /// Column (x) and row (y) of the next thumbnail; xx and yy are reset along with them.
    /// </summary>
    int x = 0;
    int y = 0; int xx = 0; int yy = 0;
    /// <summary>
    /// Running index given to thumbnails that are added without an explicit slot index.
    /// </summary>
    int indexC = 0;
    public RectTransform maskRect;
    /// <summary>
    /// Mask size captured on the first clearThumbs call; zero means it has not been captured yet.
    /// </summary>
    Vector2 maskSize = Vector2.zero;

    /// <summary>
    /// Thumbnails per row, or per column when horizonalLines is false.
    /// </summary>
    public float maxElementsPerLine = 7f;
    public bool horizonalLines = true;
    float step = 112f;


    public virtual void OnDisable()
    {
        clearThumbs();
    }
    public virtual void Awake()
    {
        // The template stays hidden; only its clones are shown.
        thumbRef.SetActive(false);
    }
    public virtual void clearThumbs()
    {

        if (maskRect != null)
        {
            // The first call records the mask's design size; later calls shrink the mask back to
            // it after addThumb has grown it.
            if (maskSize == Vector2.zero)
                maskSize = maskRect.sizeDelta;
            else
                maskRect.sizeDelta = maskSize;
        }

        for (int i = thumbs.Count - 1; i >= 0; i--)
            Destroy(thumbs[i]);
        thumbs.Clear();
        x = 0;
        y = 0;
        xx = 0; yy = 0; indexC = 0;
    }
    public virtual void showThumbInfo(ItemSlot itemSlot)
    {
       
        if (infoIcon != null)
        {
            // An empty icon leaves the panel showing the previous item.
            if (itemSlot.icon.sprite == null)
                return;
            hoveredItemSlot = itemSlot;
            infoIcon.enabled = true;
            infoIcon.sprite = itemSlot.icon.sprite;
            infoTitle.text = StringMap.getText(itemSlot.currentItem.name);
            // The description is looked up under the item name with "_DESCRIPTION" appended.
            infoDescription.text = StringMap.getText(itemSlot.currentItem.name + "_DESCRIPTION");
        }
        
    }

    public virtual void addThumbsFromList(List<ItemID> list)
    {
        addThumbsFromList(list, -1);
    }
    public virtual void addThumbsFromList(List<ItemID> list, int slotIndex)
    {
        for (int i = 0; i < list.Count; i++)
            addThumb(list[i], slotIndex);
    }
    public virtual void addThumbsFromList(List<GameObject> list)
    {
        addThumbsFromList(list, -1);
    }
    public virtual void addThumbsFromList(List<GameObject> list, int slotIndex)
    {
        for (int i = 0; i < list.Count; i++)
            addThumb(list[i].GetComponent<ItemID>(), slotIndex);
    }
    public virtual GameObject addThumb(ItemID itemid, int slotIndex)
    {
        GameObject thumb = Instantiate(thumbRef);
        thumb.name = thumbRef.name;
        thumb.transform.SetParent(thumbRef.transform.parent, false);
        thumb.SetActive(true);
        thumbs.Add(thumb);

        // A negative slot index takes the next running index; an explicit one is used as given and
        // does not advance the counter, so two thumbs can share an index.
        if (slotIndex < 0)
        {
            thumb.GetComponent<ItemSlot>().flag = indexC;
            thumb.GetComponent<ItemSlot>().index = indexC;
            indexC++;
        }
        else
        {
            thumb.GetComponent<ItemSlot>().flag = slotIndex;
            thumb.GetComponent<ItemSlot>().index = slotIndex;
        }
        thumb.GetComponent<ItemSlot>().updateValues(itemid.gameObject, itemid.name, itemid.icon);
        thumb.GetComponent<ItemSlot>().updateNoValues(itemid.name, itemid.itemDescription, itemid.icon);
        thumb.GetComponent<ItemSlot>().isWeapon = true;
        thumb.GetComponent<ItemSlot>().currentItem = itemid;

        RectTransform thumbRect = thumb.GetComponent<RectTransform>();
        if (horizonalLines)
        {
            // Wraps to a new row once a row holds maxElementsPerLine thumbnails: with 7 per line,
            // the eighth thumb finds x = 7, moves to x = 0, y = 1, and the mask grows by one
            // scaled thumb height.
            if (x >= maxElementsPerLine)
            {
                x = 0;
                y++;
                if (maskRect != null)
                {
                    Vector2 maskSizeDelta = maskRect.sizeDelta;
                    maskSizeDelta.y += thumbRect.sizeDelta.y * thumbRect.localScale.y;
                    maskRect.sizeDelta = maskSizeDelta;
                }
            }
        }
        else
        {
            if (y >= maxElementsPerLine)
            {
                y = 0;
                x++;
                if (maskRect != null)
                {
                    Vector2 maskSizeDelta = maskRect.sizeDelta;
                    maskSizeDelta.x += thumbRect.sizeDelta.x * thumbRect.localScale.x;
                    maskRect.sizeDelta = maskSizeDelta;
                }
            }
        }
        RectTransform rt = thumb.GetComponent<RectTransform>();
        // Offsets from the template's anchored position, which the clone inherited: column x moves
        // right by whole widths and row y moves down by whole heights.
        rt.anchoredPosition = rt.anchoredPosition + new Vector2(thumbRect.sizeDelta.x * x, y * -thumbRect.sizeDelta.y);
        thumb.GetComponent<ItemSlot>().saveOriginPos();
        if (horizonalLines)
            x++;
        else
            y++;
        return thumb;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Maps a screen point to a position relative to the canvas centre, then shifts it by half the
    /// element size, left and up; with a centred pivot this puts the element's bottom-right corner
    /// on the point. On a canvas 1920 wide, viewport x 0.75 gives 1440 - 960 = 480 before the
    /// shift.
    /// </summary>
    internal void hoverOn(Vector3 screenPos, RectTransform UI_Element, RectTransform CanvasRect)
    {
        Vector2 ViewportPosition = Camera.main.ScreenToViewportPoint(screenPos);

		Vector2 WorldObject_ScreenPosition = new Vector2(
		((ViewportPosition.x * CanvasRect.sizeDelta.x) - (CanvasRect.sizeDelta.x * 0.5f)) - (UI_Element.sizeDelta.x * 0.5f),
		((ViewportPosition.y * CanvasRect.sizeDelta.y) - (CanvasRect.sizeDelta.y * 0.5f)) + (UI_Element.sizeDelta.y * 0.5f));

		UI_Element.localPosition = WorldObject_ScreenPosition;
	}
}
