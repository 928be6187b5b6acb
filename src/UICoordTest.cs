/*
 * Logs pointer coordinates on press and, on release, spawns an item prefab under a panel at the
 * screen position where the press happened.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UICoordTest : MonoBehaviour , IPointerDownHandler,  IPointerUpHandler
{
    Vector3 clickMousePos;
    Vector3 clickPos;

    bool mouseDown;

    public GameObject itemPrefab;
    public Transform ParentPanel;
    public void OnPointerDown(PointerEventData ped)
    {
        mouseDown = true;

        clickPos = transform.position;
        clickMousePos = Input.mousePosition;

        Debug.Log("clickPos = " + clickPos + "   clickMousePos = " + clickMousePos);

        Vector2 localCursor;
        // A false result only skips the local-coordinate log; the press data above is already
        // stored.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), ped.position, ped.pressEventCamera, out localCursor))
            return;

        Debug.Log("LocalCursor:" + localCursor);
    }

    public void OnPointerUp(PointerEventData ped)
    {
        mouseDown = false;

        GameObject newItem = Instantiate(itemPrefab);

        // Passing false keeps the prefab's local layout values; the position assignment below then
        // sets the final placement.
        newItem.transform.SetParent(ParentPanel, false);
        newItem.transform.localScale = new Vector3(1, 1, 1);

        newItem.transform.position = new Vector3(clickMousePos.x, clickMousePos.y, 0f);
    }

}
