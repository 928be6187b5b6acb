// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class ConsoleView : MonoBehaviour
{
    public static void showText(string a0) { }
}
