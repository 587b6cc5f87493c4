using UnityEngine;
using UnityEngine.UI;

/** <summary> The panel to manager instruction input from MMD </summary> */
public class SendReceivePanel : MonoBehaviour
{
    /** <summary> Script to manager where to forward the instructions to if checked </summary> */
    public SendReceiveManager manager;

    /** <summary> Input field for the target hostname </summary> */
    public InputField sendAddress;

    /** <summary> Input field for the target port number </summary> */
    public InputField sendPort;

    /** <summary> Input field for the listened port number </summary> */
    public InputField receivePort;

    /** <summary> Checkbox for sending the blendshapes information </summary> */
    public Toggle blendshapeSyncToggle;

    /** <summary> Checkbox for sending the root displacement information </summary> */
    public Toggle rootSyncToggle;

    /** <summary> Checkbox for sending the hips displacment information </summary> */
    public Toggle hipsSyncToggle;

    /** <summary> Checkbox for sending the head and neck rotations </summary> */
    public Toggle headBoneToggle;

    /** <summary> Checkbox for sending the chest, spine, shoulders, and arms rotations </summary> */
    public Toggle upperBodyBoneToggle;

    /** <summary> Checkbox for sending the fingers rotations </summary> */
    public Toggle fingersBoneToggle;
    /** <summary> Checkbox for sending the pelvis, legs, and foots rotations </summary> */
    public Toggle lowerBodyBoneToggle;
    /** <summary> Checkbox for sending the eyes rotations </summary> */
    public Toggle eyesBoneToggle;

    /** <summary> Sets the boxes value based on the script's value </summary> */
    void OnEnable()
    {
        sendAddress.text = manager.sendAddress;
        // Ports are shown with the current culture's formatting; int.Parse when reading them back
        // uses it too.
        sendPort.text = manager.sendPort.ToString();
        receivePort.text = manager.receivePort.ToString();
        blendshapeSyncToggle.isOn = manager.blendshapeSync;
        rootSyncToggle.isOn = manager.rootSync;
        hipsSyncToggle.isOn = manager.hipsSync;
        headBoneToggle.isOn = manager.IsBoneGroup(SendReceiveManager.BoneGroup.Head);
        upperBodyBoneToggle.isOn = manager.IsBoneGroup(SendReceiveManager.BoneGroup.UpperBody);
        fingersBoneToggle.isOn = manager.IsBoneGroup(SendReceiveManager.BoneGroup.Fingers);
        lowerBodyBoneToggle.isOn = manager.IsBoneGroup(SendReceiveManager.BoneGroup.LowerBody);
        eyesBoneToggle.isOn = manager.IsBoneGroup(SendReceiveManager.BoneGroup.Eyes);
    }

    /** <summary> Changes the target hostname </summary> */
    public void SetSendAddress(string address)
    {
        manager.sendAddress = address;
    }

    /** <summary> Changes the target port number </summary> */
    public void SetSendPort(string port)
    {
        // int.Parse throws on empty or non-numeric input, leaving the previous port unchanged.
        manager.sendPort = int.Parse(port);
    }

    /** <summary> Start the sending </summary> */
    public void ToggleSend(bool toggle)
    {
        // Address and port must be set before sending starts for them to be used.
        manager.ToggleSend(toggle);
    }

    /** <summary> Changes the listened port </summary> */
    public void SetReceivePort(string port)
    {
        // int.Parse throws on empty or non-numeric input, leaving the previous port unchanged.
        manager.receivePort = int.Parse(port);
    }

    /** <summary> Start listening for instruction </summary> */
    public void ToggleReceive(bool toggle)
    {
        Debug.Log(Time.timeScale);
        manager.ToggleReceive(toggle);
    }

    /** <summary> Toggle the sending of blendshapes </summary> */
    public void ToggleBlendshapeSync(bool toggle)
    {
        manager.blendshapeSync = toggle;
    }

    /** <summary> Toggle the sending of the root's position and rotation </summary> */
    public void ToggleRootSync(bool toggle)
    {
        manager.rootSync = toggle;
    }

    /** <summary> Toggle the sending of the hips' position </summary> */
    public void ToggleHipsSync(bool toggle)
    {
        manager.hipsSync = toggle;
    }

    /** <summary> Toggle the sending of the head and neck </summary> */
    public void ToggleHeadBones(bool toggle)
    {
        // Each bone group is toggled on its own; IsBoneGroup reads the same groups back in
        // OnEnable.
        manager.ToggleBoneGroup(SendReceiveManager.BoneGroup.Head, toggle);
    }

    /** <summary> Toggle the sending of the chest, spine, shoulders, and arms </summary> */
    public void ToggleUpperBodyBones(bool toggle)
    {
        manager.ToggleBoneGroup(SendReceiveManager.BoneGroup.UpperBody, toggle);
    }

    /** <summary> Toggle the sending of the fingers </summary> */
    public void ToggleFingersBones(bool toggle)
    {
        manager.ToggleBoneGroup(SendReceiveManager.BoneGroup.Fingers, toggle);
    }

    /** <summary> Toggle the sending of the pelvis, legs, and foots </summary> */
    public void ToggleLowerBodyBones(bool toggle)
    {
        manager.ToggleBoneGroup(SendReceiveManager.BoneGroup.LowerBody, toggle);
    }

    /** <summary> Toggle the sending of the eyes </summary> */
    public void ToggleEyesBones(bool toggle)
    {
        manager.ToggleBoneGroup(SendReceiveManager.BoneGroup.Eyes, toggle);
    }
}
