// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour
{
    public static SoundPlayer instance;
    public float volumeVoz;

    public static void playLetterSound() { }
    public static void playRicochetSound() { }
}
