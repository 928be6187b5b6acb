/*
 * Stage step that focuses the game camera on cameraRef when it is initialised and reports itself
 * done about three seconds later.
 */
using UnityEngine;

public class SS_CameraFocus : StageScript
{

    public Camera cameraRef;
    public override void Start() { }

    public override void init()
    {
        base.init();
        GameCamera.focusOn(cameraRef);
        counter = 3;
    }

    void Update()
    {
        counter -= Time.deltaTime;
        if (counter < 0)
        {
            isDone = true;
        }
    }

    public override void disable()
    {
    }
}
