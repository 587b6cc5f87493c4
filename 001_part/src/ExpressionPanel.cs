using System.Collections.Generic;
using UnityEngine;
using VRM;
/// <summary>
/// Expression Slider များစွာကို ဖန်တီးပေးရန်
/// </summary>
public class ExpressionPanel : MonoBehaviour
{
    public GameObject controllerPrefab;
    public Transform container;

    private List<ExpressionController> controllers;

    // Start is called before the first frame update
    void Start()
    {
        BlendShapeClip[] clips = LoadAvatar.avatarIk.GetComponent<VRMBlendShapeProxy>().BlendShapeAvatar.Clips.ToArray();

        foreach (BlendShapeClip item in clips)
        {
            Instantiate(controllerPrefab, container).GetComponent<ExpressionController>().bsKey = item.Key;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
