/*
 * Checks whether another app is installed, opens it, or sends the user to its store page, using
 * Android's package manager through Unity's Java bridge. ApplicationPackage carries an identifier
 * for each platform. Only androidPackage leads to any action, because the URL-scheme check always
 * answers false.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ApplicationPackage
{
    public string iosSchema;
    public string androidPackage;
    public string iosAppStoreId;
}

public class IsPackageInstalled
{
    /// <summary>
    /// Filled on first access and never refreshed, so apps installed or removed later in the
    /// session are not seen.
    /// </summary>
    static List<string> _packages = null;
    static List<string> installedPackages
    {
        get
        {
            if (_packages == null)
            {
                _packages = new List<string>();

                AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject obj_activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject obj_PackageManager = obj_activity.Call<AndroidJavaObject>("getPackageManager");
                // Flags value 0 asks for basic package info, which is enough to read each
                // packageName.
                AndroidJavaObject obj_PackageList = obj_PackageManager.Call<AndroidJavaObject>("getInstalledPackages", 0);
                int count = obj_PackageList.Call<int>("size");
                for (int i = 0; i < count; i++)
                {
                    AndroidJavaObject obj_PackageInfo = obj_PackageList.Call<AndroidJavaObject>("get", i);
                    string package = obj_PackageInfo.Get<string>("packageName");
                    obj_PackageInfo.Dispose();
                    _packages.Add(package);
                }

                cls_UnityPlayer.Dispose();
                obj_activity.Dispose();
                obj_PackageManager.Dispose();
                obj_PackageList.Dispose(); 
            }
            return _packages;
        }
    }

    public static bool canUseUrlSchema(string url)
    {
        return false;
    }

    public static bool isPackageInstalled(string package)
    {
        return installedPackages.Contains(package);
    }

    public static bool isPackageInstalled(ApplicationPackage package)
    {
        // A null identifier is skipped rather than passed on; a match on either identifier counts.
        if (package.androidPackage != null && isPackageInstalled(package.androidPackage))
            return true;

        if (package.iosSchema != null && canUseUrlSchema(package.iosSchema))
            return true;
        return false;
    }

    /// <summary>
    /// Returns false only when androidPackage is null; otherwise the app is launched or, if that
    /// fails, its store page is opened.
    /// </summary>
    public static bool openPackageOrInstall(ApplicationPackage package)
    {
        bool isInstalled = isPackageInstalled(package);
        if (isInstalled && openPackage(package))
            return true;
        // otherwise open store
        return openStore(package);
    }

    public static void moveGameToBackground()
    {
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // moveTaskToBack(true) sends the whole activity task behind other apps without finishing
        // it.
        obj_activity.Call<bool>("moveTaskToBack", true);
    }

    public static bool openPackage(ApplicationPackage package)
    {
        if (package.androidPackage != null && isPackageInstalled(package.androidPackage))
            return openAndroidPackage(package.androidPackage);
        return false;
    }

    public static bool openStore(ApplicationPackage package)
    {
        if (package.androidPackage != null)
        {
            // Reports success as soon as the store URL is handed to Application.OpenURL; it does
            // not check whether any app handles it.
            openStoreById(package.androidPackage);
            return true;
        }
        return false;
    }


    static bool openAndroidPackage(string package_id)
    {
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject obj_PackageManager = obj_Activity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject intent = null;
        bool success = true;
        // A Java exception while fetching the launch intent, or no launch intent, counts as
        // failure; the activity start is outside the try.
        try
        {
            intent = obj_PackageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", package_id);
            success = intent != null;
        }
        catch (Exception)
        {
            success = false;
        }

        if (success)
        {
            obj_Activity.Call("startActivity", intent);
            intent.Dispose();
        }

        cls_UnityPlayer.Dispose();
        obj_Activity.Dispose();
        obj_PackageManager.Dispose();

        return success;
    }

    static void openStoreById(string store_id)
    {
        // The market: scheme opens the store page for the given package name.
        Application.OpenURL("market://details?id=" + store_id);
    }
}
