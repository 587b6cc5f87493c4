/*
 * Static display labels for VRM usage-permission and license metadata, looked up by array
 * position.
 */
using UnityEngine;
using VRM;


public static class VRMExtraUtils
{
    public static string[] AllowedUseLabel = { "Author Only", "Explicitly Licensed Person", "Everyone" };
    public static string[] LicenseTypeLabel =
    {
        "Redistribution Prohibited",
        "CC0", "CC-BY", "CC-BY-NC", "CC-BY-SA", "CC-BY-NC-SA", "CC-BY-ND", "CC-BY-NC-ND", "Other"
    };
    /// <summary>
    /// Index 0 is Forbidden and 1 is Allowed.
    /// </summary>
    public static string[] UsageLabel = { "Forbidden", "Allowed" };

}
