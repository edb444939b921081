/*
 * Permission checks always report granted, and asking does nothing.
 */
using UnityEngine;

public class PushSupport
{
    public static bool hasGivenPermissions()
    {
        return true;
    }

    public static void askForPermissions()
    {

    }
}
