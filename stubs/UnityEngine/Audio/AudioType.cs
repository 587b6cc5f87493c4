// Stand-in for Unity's AudioType: the container a WWW audio download is decoded as.
namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0,
        MPEG = 13,
        OGGVORBIS = 14,
        WAV = 20
    }
}
