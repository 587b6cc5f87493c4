// Stand-in for Oculus LipSync's OVRLipSync: only its Frame type, which the game names.
public class OVRLipSync
{
    public class Frame
    {
    }
}
