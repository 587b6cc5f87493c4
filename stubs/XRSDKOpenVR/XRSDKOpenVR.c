/* Stand-in for the OpenVR XR plugin's native library: takes the settings the game hands it before
   XR starts (the layout of VRInitialize.UserDefinedSettings) and says what it got. */
#include <stdio.h>

typedef struct
{
    unsigned short stereoRenderingMode, initializationType, mirrorViewMode;
    const char *editorAppKey, *actionManifestPath, *applicationName;
} UserDefinedSettings;

void SetUserDefinedSettings(UserDefinedSettings s)
{
    printf("XRSDKOpenVR: stereoRenderingMode=%u initializationType=%u mirrorViewMode=%u editorAppKey=%s actionManifestPath=%s applicationName=%s\n",
           s.stereoRenderingMode, s.initializationType, s.mirrorViewMode, s.editorAppKey, s.actionManifestPath, s.applicationName);
    fflush(stdout);
}
