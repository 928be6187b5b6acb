/*
 * Drives a UI button that forwards presses to CommandoControl and tints its image with dnColor
 * while reality check is on and upColor while it is off; it starts in the off colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class RealityCheckPauseButton : MonoBehaviour {
    public Image image;
    public Color upColor;
    public Color dnColor;
    public Text txt;
    public void Start() {
        setOnRealityCheck(false);
    }

    public void pressedRealityCheckPauseButton() {

        // The press is forwarded first and the state is read back afterwards, so the colour
        // follows whatever state CommandoControl ends up in.
        CommandoControl.pressedRealityCheckButton();
        setOnRealityCheck(CommandoControl.instance.onRealityCheck());

    }


    internal void setOnRealityCheck(bool onRealityCheck) {
        if (onRealityCheck) {
            image.color = dnColor;
        } else {
            image.color = upColor;
        }
    }
}
