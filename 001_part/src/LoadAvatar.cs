/*
 * Loads the avatar chosen before this scene, either from a VRM file or from an asset bundle,
 * chosen by file extension. It parents the avatar under parentContainer and gives it a disabled
 * VRIK component. The results live in static fields that outlive scene loads, and scripts such as
 * HandPoseManager and LightingControl read them. LoadVRM and LoadBundle return true on failure,
 * and any failure sends the player back to the Startup scene. After a successful load, Awake
 * adjusts the scene when it is external and stores the avatar's starting pose in clipToSave.
 * ReturnTitle clears the statics and goes back to Startup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RootMotion.FinalIK;
using Crosstales.FB;
using VRM;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniGLTF;
using UniHumanoid;

public class LoadAvatar : MonoBehaviour
{
    /// <summary>
    /// Set by whatever opens this scene. When it is null, Awake falls back to a DebugTools object's
    /// avatarPath.
    /// </summary>
    public static string avatarFilePath;
    public static VRIK avatarIk;
    /// <summary>
    /// When isExternalScene is true, Awake hides the built-in sun and reflection probe and disables
    /// the disableIfScene objects, and LightingControl skips its setup.
    /// </summary>
    public static bool isVRM, isExternalScene;

    public GameObject sun, reflectionProbe;
    public Camera filmCamera;
    public Transform parentContainer;
    public GameObject[] disableIfScene;

    public HumanPoseClip clipToSave;

    public GameObject playButtonPrefab;

    void Awake()
    {
        // True means failure. It starts true so that an exception, which leaves it unchanged,
        // counts as a failed load.
        bool result = true;
        if (avatarFilePath == null)
        {
            var debugTools = FindObjectOfType<DebugTools>();
            if (debugTools != null)
            {
                avatarFilePath = debugTools.avatarPath;
            }
        }

        try
        {
            // The extension check ignores case. With no path at all, GetExtension returns null,
            // ToLower throws, and the catch treats that as a failed load.
            if (Path.GetExtension(avatarFilePath).ToLower() == ".vrm")
            {
                // VRM
                result = LoadVRM();
            }
            else
            {
                // AssetBundle
                result = LoadBundle();
            }
        }
        catch (Exception e)
        {
            // A file that can't be read or imported counts as a failed load.
            Debug.LogException(e);
        }

        if (result)
        {
            // The scene change takes effect after this frame, so returning here stops the code
            // below from using an avatarIk that may be null.
            SceneManager.LoadScene("Startup");
            return;
        }


        var smr = avatarIk.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < smr.Length; i++)
        {
            // Skinned meshes keep updating even while they are off screen.
            smr[i].updateWhenOffscreen = true;
        }

        if (isExternalScene)
        {
            sun.SetActive(false);
            reflectionProbe.SetActive(false);
            // The camera clears to a solid colour instead of drawing the skybox.
            filmCamera.clearFlags = CameraClearFlags.Color;

            Selectable selectable = null;
            for (var index = 0; index < disableIfScene.Length; index++)
            {
                var obj = disableIfScene[index];

                // An object with a Selectable stays visible but becomes non-interactable; any
                // other object is deactivated.
                selectable = obj.GetComponent<Selectable>();
                if (selectable != null)
                {
                    selectable.interactable = false;
                }
                else
                {
                    obj.SetActive(false);
                }
            }
            
        }

        // Captures the avatar's pose right after loading and applies it to clipToSave. A new clip
        // is created when none is assigned.
        var handler = new HumanPoseHandler(avatarIk.GetComponent<Animator>().avatar, avatarIk.transform);
        HumanPose pose = new HumanPose();
        handler.GetHumanPose(ref pose);
        if (clipToSave == null)
        {
            clipToSave = ScriptableObject.CreateInstance<HumanPoseClip>();
        }
        clipToSave.ApplyPose(ref pose);
    }

    void AddIK(GameObject avatarInstance)
    {
        // Finds the bones automatically and sets the solver's defaults. With position weight 0 and
        // the component disabled, the IK has no effect until other code turns it on. The new
        // component is published as avatarIk.
        var ik = avatarInstance.AddComponent<VRIK>();
        ik.AutoDetectReferences();

        ik.solver.leftArm.stretchCurve = new AnimationCurve();
        ik.solver.rightArm.stretchCurve = new AnimationCurve();
        ik.solver.DefaultAnimationCurves();

        ik.solver.IKPositionWeight = 0;
        ik.solver.spine.minHeadHeight = 0;
        ik.solver.locomotion.footDistance = 0.15f;
        ik.solver.locomotion.stepThreshold = 0.16f;
        ik.solver.locomotion.stepSpeed = 1.5f;
        ik.solver.leftLeg.bendToTargetWeight = 0;
        ik.solver.rightLeg.bendToTargetWeight = 0;
        ik.enabled = false;

        avatarIk = ik;
    }

    bool LoadVRM()
    {
        isVRM = true;
        var context = new VRMImporterContext();
        context.Load(avatarFilePath);

        var root = context.Root;

        var FP = root.GetComponent<VRMFirstPerson>();
        if (FP != null)
        {
            FP.Setup();
        }

        // Every renderer under the imported root is switched on.
        Array.ForEach(context.Root.GetComponentsInChildren<Renderer>(), r =>
        {
            r.enabled = true;
        });

        if (root != null)
        {
            var instance = root;
            // The imported root itself becomes the avatar, with no copy made.
            instance.transform.parent = parentContainer;
            instance.name = root.name;
            AddIK(instance);
            
            var lookHead = instance.GetComponent<VRMLookAtHead>();
            if (lookHead != null)
            {
                // The head look-at follows the EyeManagement object and updates in LateUpdate.
                lookHead.Target = FindObjectOfType<EyeManagement>().transform;
                lookHead.UpdateType = VRM.UpdateType.LateUpdate;
            }

            // Each forearm that VRIK found gets a TwistRelaxer that spreads twist toward the hand,
            // weighted by the model's upperArmTwist.
            if (avatarIk.references.leftForearm != null)
            {
                var twist = avatarIk.references.leftForearm.gameObject.AddComponent<TwistRelaxer>();
                twist.ik = avatarIk;
                twist.child = avatarIk.references.leftHand;
                twist.parentChildCrossfade = 1.0f;
                twist.weight = context.AvatarDescription.upperArmTwist;
            }
            if (avatarIk.references.rightForearm != null)
            {
                var twist = avatarIk.references.rightForearm.gameObject.AddComponent<TwistRelaxer>();
                twist.ik = avatarIk;
                twist.child = avatarIk.references.rightHand;
                twist.parentChildCrossfade = 1.0f;
                twist.weight = context.AvatarDescription.upperArmTwist;
            }

            var script = FindObjectOfType<ExpressionLipSync>();
            // Gives the lip-sync script this avatar's blend shape proxy so that it can drive
            // expressions.
            script.blendShapeProxy = instance.GetComponent<VRMBlendShapeProxy>();

            return false;
        }
        else
        {
            Debug.LogError("Can't import");
        }

        return true;
    }

    bool LoadBundle()
    {
        isVRM = false;

        var assetBundle = AssetBundle.LoadFromFile(avatarFilePath);

        if (assetBundle != null)
        {
            var assetName = assetBundle.GetAllAssetNames();
            // Only the first asset name in the bundle is used, and it must load as a GameObject.
            var asset = assetBundle.LoadAsset<GameObject>(assetName[0]);
            // The loaded asset stays; the file is freed so that the same avatar can be loaded again.
            assetBundle.Unload(false);

            if (asset != null)
            {
                var instance = Instantiate(asset, Vector3.zero, Quaternion.identity);
                instance.name = asset.name;
                instance.transform.parent = parentContainer;
                AddIK(instance);

                EyeTrack eyeTrack = instance.GetComponent<EyeTrack>();
                if (eyeTrack)
                {
                    eyeTrack.target = FindObjectOfType<EyeManagement>().transform;
                }

                // Each IKTwist marker in the model becomes a TwistRelaxer with the same target
                // bone, crossfade and amount.
                foreach (var twist in instance.GetComponentsInChildren<IKTwist>())
                {
                    var tw = twist.gameObject.AddComponent<TwistRelaxer>();
                    tw.ik = avatarIk;
                    tw.child = twist.targetBone;
                    tw.parentChildCrossfade = twist.crossfade;
                    tw.weight = twist.amount;
                }

                // Expression data from the bundle is rebuilt as a VRM blend shape setup, so a
                // bundle avatar uses the same expression path as a VRM one.
                var expressionInfo = avatarIk.GetComponent<ExpressionInfo>();
                if (expressionInfo != null)
                {
                    var blendShapeProxy = instance.AddComponent<VRMBlendShapeProxy>();
                    var blendShapeAsset = ScriptableObject.CreateInstance<BlendShapeAvatar>();
                    blendShapeProxy.BlendShapeAvatar = blendShapeAsset;

                    blendShapeAsset.Clips = new List<BlendShapeClip>();

                    for (int i = 0; i < expressionInfo.expressions.Length; i++)
                    {
                        var expression = expressionInfo.expressions[i];
                        var blendShapeClip = ScriptableObject.CreateInstance<BlendShapeClip>();
                        blendShapeClip.BlendShapeName = expression.name;

                        var values = new List<BlendShapeBinding>();

                        for (var mA = 0; mA < expression.morphArrays.Length; mA++)
                        {
                            for (var mV = 0; mV < expression.morphArrays[mA].morphValues.Length; mV++)
                            {
                                // Only positive morph values become bindings. For example, morph
                                // values [0, 50, 0] on one renderer give a single binding with
                                // Index 1 and Weight 50.
                                if (expression.morphArrays[mA].morphValues[mV] > 0)
                                {
                                    var blendShapeBinding = new BlendShapeBinding();
                                    blendShapeBinding.Index = mV;
                                    blendShapeBinding.RelativePath = expression.morphArrays[mA].renderer;
                                    blendShapeBinding.Weight = expression.morphArrays[mA].morphValues[mV];
                                    values.Add(blendShapeBinding);
                                }
                            }
                        }

                        blendShapeClip.Values = values.ToArray();
                        blendShapeAsset.Clips.Add(blendShapeClip);
                    }

                    var lipSyncInfo = avatarIk.GetComponent<LipSyncInfo>();
                    if (lipSyncInfo != null)
                    {
                        var script = FindObjectOfType<ExpressionLipSync>();
                        script.blendShapeProxy = blendShapeProxy;
                        // There are 15 viseme slots, and a null entry in lipSyncInfo leaves its
                        // slot at the default key.
                        script.visemeKeys = new BlendShapeKey[15];
                        for (int i = 0; i < 15; i++)
                        {
                            if (lipSyncInfo.blendshapeExpression[i] != null)
                            {
                                script.visemeKeys[i] = BlendShapeKey.CreateUnknown(lipSyncInfo.blendshapeExpression[i]);
                            }
                        }
                    }

                }

                return false;
            }
            else
            {
                Debug.LogError("No assets");
            }
        }
        else
        {
            Debug.LogError("Not found");
        }

        return true;
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void ReturnTitle()
    {
        // Clears every static field so that the next avatar load starts fresh instead of reusing
        // this avatar.
        avatarFilePath = null;
        avatarIk = null;
        isVRM = false;
        isExternalScene = false;
        SceneManager.LoadScene("Startup");
    }
}
