// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class MusicPlayer : MonoBehaviour
{
    public static void playSound(string a0) { }
}
