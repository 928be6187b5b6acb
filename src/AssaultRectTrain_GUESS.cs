// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class AssaultRectTrain_GUESS : MonoBehaviour
{
    public List<AssaultPosTrain> positions;

    public AssaultPosTrain posAvailable() { return default(AssaultPosTrain); }
    public bool available() { return default(bool); }
}
