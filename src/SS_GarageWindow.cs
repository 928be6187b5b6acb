// SCAFFOLD: compile-only, to be replaced by the real class.
using UnityEngine;
using System.Collections.Generic;

public class SS_GarageWindow : StageScript
{
    public static void addModuleFromInstalledData(object a0, InstalledTurretData a1, MapPlayerVehicle a2) { }
    public static void addTurretFromInstalledData(InstalledTurretData a0, MapPlayerVehicle a1) { }
}
