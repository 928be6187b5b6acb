// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class AboardSystem : MonoBehaviour
{
    public List<Tiledata> getNextPath() { return default(List<Tiledata>); }
    public TilemapData getTilemapdata() { return default(TilemapData); }
}
