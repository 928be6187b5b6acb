/*
 * Central input layer: static helpers map game actions to Unity input buttons and axes, and choose
 * mouse or gamepad behaviour from platformMode. Once a second it polls the connected joysticks and
 * switches platformMode, telling the HUD through updateInputMode. Axis-based actions go through
 * InputData objects that report one press per hold: pressed fires during the frame, and the
 * LateUpdate pass then locks each one until its axis falls back to the dead zone. The static
 * helpers read the instance set in Awake, so that component must exist.
 */
using Vectrosity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ZLInput : MonoBehaviour
{
    public static ZLInput instance;

    public DeviceMode deviceMode;
    public PlatformMode platformMode;

    public float gamePadScrollSpeed = 1f;
    /// <summary>
    /// Shared static trackers; inputDatas lists all six so that updateLocks checks each one every
    /// frame.
    /// </summary>
    private static InputData inventoryDt = new InputData("Inventory");
    private static InputData selectAllDt = new InputData("Select All");
    private static InputData select1Dt = new InputData("SelectMember1");
    private static InputData select2Dt = new InputData("SelectMember2");
    private static InputData select3Dt = new InputData("SelectMember3");
    private static InputData select4Dt = new InputData("SelectMember4");



    private InputData[] inputDatas = new InputData[] { inventoryDt, selectAllDt, select1Dt, select2Dt, select3Dt, select4Dt };



    public enum DeviceMode
    {
        Pc,
        PsVita,
        Ps4,
        Xbox360,
        XboxOne,
        Android,
        Ios
    }

    public enum PlatformMode
    {
        Mouse,
        Touch,
        GamePad
    }

    public static Vector3 mousePos = new Vector3();
    public bool mouseONLY_Lock = true;
    /// <summary>
    /// selectButtonTimer holds the seconds since each of the four select buttons was last pressed.
    /// </summary>
    private float interval = 1f; internal float[] selectButtonTimer = new float[4];
    /// <summary>
    /// Axis values above this count as pressed.
    /// </summary>
    public float deadZone = 0.6f;
    bool inventoryLock = true;
    void Awake()
    {
        instance = this;
        var controllers = Input.GetJoystickNames();

        for (int i = 0; i < controllers.Length; i++)
        {
            Debug.Log("Joystick connected: " + controllers[i]);
            // Gamepad mode needs a non-empty joystick name and mouseONLY_Lock turned off; an empty
            // name counts as no controller.
            if (controllers[i] != string.Empty && !mouseONLY_Lock)
                platformMode = PlatformMode.GamePad;
        }
        updateInputMode();
    }

    private void checkForInputChange()
    {
        var controllers = Input.GetJoystickNames();
        bool gamepadFound = false;
        for (int i = 0; i < controllers.Length; i++)
        {
            if (controllers[i] != string.Empty && !mouseONLY_Lock)
                gamepadFound = true;
        }

        // Switches to gamepad when one appears and back to mouse when none is found; nothing
        // changes if the mode already matches.
        if (gamepadFound)
        {
            if (!isGamePad())
                openHudAskingForGamepadUse();
        }
        else if (isGamePad())
        {
            openHudGamepadDisconnected();

        }

    }

    private void openHudGamepadDisconnected()
    {
        instance.platformMode = PlatformMode.Mouse;
        updateInputMode();
    }
    private void openHudAskingForGamepadUse()
    {
        instance.platformMode = PlatformMode.GamePad;
        updateInputMode();
    }

    public void updateInputMode()
    {
        if (isGamePad())
        {
            GameHud.setInputGamepad();
        }
        else
            GameHud.setInputMouse();

    }

    void Update()
    {
        // Unscaled time keeps the once-a-second poll running while the game is paused.
        interval -= Time.unscaledDeltaTime;
        if (interval < 0f)
        {
            interval = 1f;
            checkForInputChange();
        }

        // Calling pressedSelectN here also resets that timer on a press; otherwise the timer grows
        // by scaled frame time.
        if (!pressedSelect1())
            selectButtonTimer[0] += Time.deltaTime;
        if (!pressedSelect2())
            selectButtonTimer[1] += Time.deltaTime;
        if (!pressedSelect3())
            selectButtonTimer[2] += Time.deltaTime;
        if (!pressedSelect4())
            selectButtonTimer[3] += Time.deltaTime;
    }

    void LateUpdate()
    {
        updateLocks();
    }

    internal static Vector3 getMousePosition()
    {
        if (instance.platformMode == PlatformMode.Mouse)
        {
            return Input.mousePosition;
        }
        else if (instance.platformMode == PlatformMode.GamePad)
        {
            // In gamepad mode the pointer is fixed at the screen centre, so getCameraRay casts
            // through the middle of the view.
            mousePos.x = Screen.width * 0.5f;
            mousePos.y = Screen.height * 0.5f;
            return mousePos;
        }
        return Input.mousePosition;
    }

    internal static bool isMouse()
    {
        return instance.platformMode == PlatformMode.Mouse;
    }

    internal static bool isGamePad()
    {
        return instance.platformMode == PlatformMode.GamePad;
    }

    internal static float getGamePadScrollSpeed()
    {
        return instance.gamePadScrollSpeed;
    }

    internal static float GetHorizontalAxis()
    {
        return Input.GetAxis("Horizontal");
    }
    internal static float getVerticalAxis()
    {
        return Input.GetAxis("Vertical");
    }

    internal static bool pressedPause()
    {
        return Input.GetButtonDown("PauseButton");
    }

    internal static bool pressedNextChar()
    {
        return false;
    }
    internal static bool pressedPrevChar()
    {
        return false;
    }

    internal static bool pressedScrollIn()
    {
        return Input.mouseScrollDelta.y > 0f;
    }
    internal static bool pressedScrollOut()
    {
        return Input.mouseScrollDelta.y < 0f;
    }

    internal static bool pressedRealityCheckButtom()
    {
        return Input.GetButtonDown("Reality Check Mode");
    }
    internal static bool pressedSelectAll()
    {
        return selectAllDt.pressed();
    }

    internal static bool pressedEnterExitVehicle()
    {
        return Input.GetButtonDown("Enter/Exit Vehicle");
    }

    internal static bool pressedSelectChar(int memberIndex)
    {
        if (isGamePad())
        {
            // Gamepad mode reads the axis trackers for members 0 to 3; other indices and other
            // modes use the button named "SelectMember" plus index + 1, so index 0 reads
            // "SelectMember1".
            if (memberIndex == 0)
                return pressedSelect1();
            else if (memberIndex == 1)
                return pressedSelect2();
            else if (memberIndex == 2)
                return pressedSelect3();
            else if (memberIndex == 3)
                return pressedSelect4();
        }

        return Input.GetButtonDown("SelectMember" + (memberIndex + 1));
    }


    internal static bool pressedDischarge()
    {
        return Input.GetButtonDown("Special Skill");
    }

    internal static bool clickRelease()
    {
        // Mouse mode uses the left button; touch and gamepad modes use the Submit button.
        if (instance.platformMode == PlatformMode.Mouse)
        {
            return Input.GetMouseButtonUp(0);
        }
        return Input.GetButtonUp("Submit");
    }
    internal static bool clickDown()
    {
        if (instance.platformMode == PlatformMode.Mouse)
        {
            return Input.GetMouseButtonDown(0);
        }
        return Input.GetButtonDown("Submit");
    }

    internal static bool pressedCancel()
    {
        return Input.GetButtonDown("Cancel");
    }

    internal static Ray getCameraRay(Camera camera)
    {
        return camera.ScreenPointToRay(getMousePosition());
    }

    internal static bool pressedSelect1()
    {
        bool pressed = select1Dt.pressed();
        if (pressed)
            instance.selectButtonTimer[0] = 0;
        return pressed;
    }
    internal static bool pressedSelect2()
    {
        bool pressed = select2Dt.pressed();
        if (pressed)
            instance.selectButtonTimer[1] = 0;
        return pressed;
    }
    internal static bool pressedSelect3()
    {
        bool pressed = select3Dt.pressed();
        if (pressed)
            instance.selectButtonTimer[2] = 0;
        return pressed;
    }
    internal static bool pressedSelect4()
    {
        bool pressed = select4Dt.pressed();
        if (pressed)
            instance.selectButtonTimer[3] = 0;
        return pressed;
    }

    internal static bool pressedUseItem1()
    {
        return Input.GetButtonDown("Use Item 1");
    }
    internal static bool pressedUseItem2()
    {
        return Input.GetButtonDown("Use Item 2");
    }

    internal static bool pressedConfirm()
    {
        return Input.GetButtonDown("Submit");
    }

    internal static bool pressedInventory()
    {
        return inventoryDt.pressed();
    }

    private void updateLocks()
    {
        for (int i = 0; i < inputDatas.Length; i++)
        {
            inputDatas[i].check();
        }
    }
}

public class InputData
{
    public bool free = true;
    public string axisName = string.Empty;
    public InputData(string axisName)
    {
        this.axisName = axisName;
    }

    internal void check()
    {
        // In the LateUpdate after a press the tracker locks; it unlocks only when the axis drops
        // to the dead zone or below, so a held input yields a single press.
        if (markDeathNext)
        {
            free = false;
            markDeathNext = false;
        }
        else if (Input.GetAxis(axisName) <= ZLInput.instance.deadZone)
        {
            free = true;
        }
        else if (Input.GetButtonUp(axisName))
        {

        }



    }
    bool markDeathNext = false;
    public bool pressed()
    {
        // Every call made in the frame of the press returns true, since free is cleared only by
        // check in LateUpdate.
        if (free && Input.GetAxis(axisName) > ZLInput.instance.deadZone)
        {
            markDeathNext = true;
            return true;
        }
        return false;
    }
}
