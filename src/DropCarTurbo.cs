/*
 * Adds nothing to TroopTransport; it is only a separate component type.
 */
using UnityEngine;

public class DropCarTurbo : TroopTransport {

}
