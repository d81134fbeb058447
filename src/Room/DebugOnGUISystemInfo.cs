/*
 * Draws a plain list of device, graphics and platform properties from SystemInfo every time Unity
 * runs OnGUI for this component. Each GUILayout.Label call adds one line below the previous one,
 * so the order of calls here is the on-screen order. Unlike DebugWindow, nothing here checks for a
 * debug build, so the list appears whenever the component is enabled.
 */
using Common;
using UnityEngine;

namespace Room
{
    public class DebugOnGUISystemInfo : MonoBehaviour
    {
        void OnGUI()
        {
            GUILayout.Label("deviceModel : " + SystemInfo.deviceModel);
            GUILayout.Label("deviceName : " + SystemInfo.deviceName);
            GUILayout.Label("deviceType : " + SystemInfo.deviceType);
            // Prints the device's unique identifier as reported by Unity, as plain text on screen.
            GUILayout.Label("deviceUniqueIdentifier : " + SystemInfo.deviceUniqueIdentifier);            
            GUILayout.Label("graphicsDeviceID : " + SystemInfo.graphicsDeviceID);
            GUILayout.Label("graphicsDeviceName : " + SystemInfo.graphicsDeviceName);
            GUILayout.Label("graphicsDeviceVendor : " + SystemInfo.graphicsDeviceVendor);
            GUILayout.Label("graphicsDeviceVendorID : " + SystemInfo.graphicsDeviceVendorID);
            GUILayout.Label("graphicsDeviceVersion : " + SystemInfo.graphicsDeviceVersion);
            // Unity reports graphicsMemorySize and systemMemorySize in megabytes, so both lines
            // print whole MB values with no unit text.
            GUILayout.Label("graphicsMemorySize : " + SystemInfo.graphicsMemorySize);
            GUILayout.Label("graphicsShaderLevel : " + SystemInfo.graphicsShaderLevel);
            GUILayout.Label("maxTextureSize : " + SystemInfo.maxTextureSize);            
            // npotSupport is an enum, so its name rather than a number is printed.
            GUILayout.Label("npotSupport : " + SystemInfo.npotSupport);            
            GUILayout.Label("operatingSystem : " + SystemInfo.operatingSystem);            
            GUILayout.Label("processorCount : " + SystemInfo.processorCount);            
            GUILayout.Label("processorType : " + SystemInfo.processorType);
            GUILayout.Label("supportedRenderTargetCount : " + SystemInfo.supportedRenderTargetCount);
            GUILayout.Label("supports3DTextures : " + SystemInfo.supports3DTextures);
            GUILayout.Label("supportsAccelerometer : " + SystemInfo.supportsAccelerometer);
            // The supports flags from here down print as True or False through string
            // concatenation.
            GUILayout.Label("supportsComputeShaders : " + SystemInfo.supportsComputeShaders);
            GUILayout.Label("supportsGyroscope : " + SystemInfo.supportsGyroscope);
            GUILayout.Label("supportsImageEffects : " + SystemInfo.supportsImageEffects);
            GUILayout.Label("supportsInstancing : " + SystemInfo.supportsInstancing);
            GUILayout.Label("supportsLocationService : " + SystemInfo.supportsLocationService);            
            GUILayout.Label("supportsRenderToCubemap : " + SystemInfo.supportsRenderToCubemap);
            GUILayout.Label("supportsShadows : " + SystemInfo.supportsShadows);
            GUILayout.Label("supportsSparseTextures : " + SystemInfo.supportsSparseTextures);            
            GUILayout.Label("supportsVibration : " + SystemInfo.supportsVibration);
            GUILayout.Label("systemMemorySize : " + SystemInfo.systemMemorySize);
        }
    }
}// end namespace
