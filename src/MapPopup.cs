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

    internal void showText(string v1, string v2, string v3)
    {
        descriptionText.text = v1;
        button1Text.text = v2;
        button2Text.text = v3;




        button2.SetActive(v3!=string.Empty);
        gameObject.SetActive(true);
    }

    internal void hide()
    {
        gameObject.SetActive(false);
    }
}
