/*
 * Shows a short-lived order arrow. setAs picks a sprite name before Start runs. Start lifts the
 * arrow half a unit and swaps in the matching sprite. Update destroys the arrow after 0.8 seconds.
 */
using UnityEngine;

public class CommandArrow : MonoBehaviour {
    public GameObject GOSprite;
    public Sprite walkArrow, healArrow, fixArrow, errorArrow, mountArrow,miscArrow;
    SpriteRenderer spriteRenderer;
    string spriteName = "orderArrow";

    Vector3 endPos;
    float lifeTime;
    // Use this for initialization
    void Start () {
        spriteRenderer = GOSprite.GetComponent<Renderer>() as SpriteRenderer;
        lifeTime = .8f;
        transform.Translate(0f, .5f, 0f);
        endPos = transform.localPosition;
        // walkArrow and any unmatched name, including the default, keep the prefab's sprite.
        // miscArrow is never assigned here.
        if (spriteName == "walkArrow") {
         
        } else if (spriteName == "healArrow") {
            spriteRenderer.sprite = healArrow;
        } else if (spriteName == "fixArrow") {
            spriteRenderer.sprite = fixArrow;
        } else if (spriteName == "errorArrow") {
            spriteRenderer.sprite = errorArrow;
        } else if (spriteName == "mountArrow") {
            spriteRenderer.sprite = mountArrow;
        }

    }
	
	// Update is called once per frame
	void Update () {
        lifeTime -= Time.deltaTime;
        if (lifeTime < 0f) {
            Destroy(gameObject);
        }
	}

    /// <summary>
    /// Takes effect only if called before Start runs.
    /// </summary>
    internal void setAs(string arrowName)
    {
        spriteName = arrowName;
    }
}
