/*
 * A popup panel that starts hidden. showText fills in a description and up to two button labels
 * and then shows it, and hide turns it off again by toggling the panel's own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapPopup : MonoBehaviour
{
    public Text descriptionText;
    public Text button1Text;
    public Text button2Text;
    public GameObject button1;
    public GameObject button2;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    internal void showText(string description, string button1Label, string button2Label)
    {
        descriptionText.text = description;
        button1Text.text = button1Label;
        button2Text.text = button2Label;




        // An empty second label hides the second button entirely and gives a single-button popup;
        // the first button's visibility is never changed here.
        button2.SetActive(button2Label!=string.Empty);
        gameObject.SetActive(true);
    }

    internal void hide()
    {
        gameObject.SetActive(false);
    }
}
