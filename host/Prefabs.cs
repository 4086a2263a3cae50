// The prefabs that the game loads with Resources.Load: the cars, their wheels, hoods and accessories.
using UnityEngine;

public static class Prefabs
{
    public static void Register()
    {
    }
}
