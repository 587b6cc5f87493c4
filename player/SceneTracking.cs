/*
 * Sets up body tracking. The head and hands are made as tracked objects under the size scaler,
 * each with a scaled CopyTransform under the length scaler. All copies share one SizeManager and
 * one transparent material, which also go on the prefabs for devices found later. The two hands
 * get a SteamVR Hand. Then it builds the Trackers panel, with one dropdown per ReferenceType, the
 * calibration buttons, and the VR length slider that drives the SizeManager. It fills
 * TrackedManager.initialObjects, which BuildPreview reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Valve.VR;
using Valve.VR.InteractionSystem;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// Trackers and body size: the tracked objects (the head and hands in the scene, other devices
        /// from prefabs) with their scaled copies, SizeManager on the tracking space, the assignment
        /// panel, the calibrate, save and load buttons, and the VR length slider.
        /// </summary>
        static partial void BuildTracking()
        {
            var space = ConfigSaver.instance.sizeScaler;
            // This one SizeManager on the size scaler object is shared by every scaled copy and by
            // the LengthSlider.
            var size = space.gameObject.AddComponent<SizeManager>();
            // A single transparent material is shared by the scaled prefab and the three scaled
            // copies.
            var fade = new Material(Shader.Find("Transparent")) { name = "Transparent" };
            var manager = TrackedManager.instance;
            // Devices added after start are built from these two prefabs, which take the same
            // components as the three objects below.
            manager.trackedPointPrefab = TrackedObject(prefabs, "TrackedPoint");
            manager.scaledPointPrefab = Prefab("ScaledPoint", typeof(CopyTransform));
            Get<CopyTransform>(manager.scaledPointPrefab).transparentMaterial = fade;

            // TrackedManager's slots: 0 the left hand, 1 the right hand, 2 the head.
            string[] names = { "LeftHand", "RightHand", "Head" };
            manager.initialObjects = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                var point = manager.initialObjects[i] = TrackedObject(space, names[i]);
                // Each copy, for example "LeftHand (scaled)", sits under the length scaler and
                // follows its original. TrackedPoint.scaledObject links the original to it.
                var copy = Get<CopyTransform>(Go(names[i] + " (scaled)", ConfigSaver.instance.lengthScaler, typeof(CopyTransform)));
                copy.original = point.transform;
                copy.sizeManager = size;
                copy.transparentMaterial = fade;
                Get<TrackedPoint>(point).scaledObject = copy.gameObject;
                // Slot 2 is the head, which gets no Hand; slot 0 becomes the left hand and slot 1
                // the right.
                if (i == 2) continue;
                var hand = point.AddComponent<Hand>();
                hand.handType = i == 0 ? SteamVR_Input_Sources.LeftHand : SteamVR_Input_Sources.RightHand;
                hand.grabPinchAction = SteamVR_Actions.default_Grab;
                // The attachment point and the hover sphere are both the tracked object itself.
                hand.objectAttachmentPoint = hand.hoverSphereTransform = point.transform;
            }

            var calibrator = Get<Calibrator>(gameController);
            var panel = Panel("Trackers");
            var assignment = panel.AddComponent<AssignmentPanel>();
            assignment.calibrator = calibrator;
            assignment.onDeviceUpdated = new UnityEvent();
            // One dropdown per body point: it lists trackersOptions and its choice goes to Assign with its type.
            foreach (ReferenceType type in Enum.GetValues(typeof(ReferenceType)))
            {
                var dropdown = MakeDropdown(panel.transform, type.ToString());
                // Each lambda captures its own type and dropdown, since a foreach variable is
                // fresh on every pass.
                dropdown.onValueChanged.AddListener(value => assignment.Assign(type, value));
                // Every onDeviceUpdated replaces each dropdown's options with a new copy of
                // trackersOptions, so the index sent to Assign refers to that list.
                assignment.onDeviceUpdated.AddListener(() => dropdown.options = new List<Dropdown.OptionData>(assignment.trackersOptions));
            }

            var ui = Go("Calibration", canvas).transform;
            MakeToggle(ui, "Simple", false).onValueChanged.AddListener(on => calibrator.simpleMode = on);
            foreach (int delay in new[] { 0, 5 })
            {
                string text = delay == 0 ? "Calibrate" : "Calibrate in " + delay + " s";
                // Two buttons are made: delay 0 gives "Calibrate", and delay 5 gives "Calibrate5"
                // labelled "Calibrate in 5 s". Each passes its own delay to Calibrate.
                var button = MakeButton(ui, "Calibrate" + (delay == 0 ? "" : delay), text);
                button.onClick.AddListener(() => calibrator.Calibrate(delay));
                var label = button.gameObject.AddComponent<CalibrateButton>();
                label.calibrateText = text;
                label.resetText = "Reset calibration";
            }
            var save = MakeButton(ui, "Save", "Save calibration");
            save.onClick.AddListener(calibrator.SaveCalibration);
            var load = MakeButton(ui, "Load", "Load calibration");
            load.onClick.AddListener(calibrator.LoadCalibration);
            foreach (var button in new[] { save, load })
            {
                var enable = button.gameObject.AddComponent<EnableOnCalibration>();
                enable.selectable = button;
                enable.calibrator = calibrator;
                // Load gets disableOnCalibrate set, while Save does not.
                enable.disableOnCalibrate = button == load;
            }

            // The VR length slider, shown until calibration: a hand's grab along Start..End sets Length.
            var slider = Go("LengthSlider", calibrator.activableContainer.transform, typeof(Interactable), typeof(LinearMapping), typeof(LinearDrive), typeof(LengthSlider));
            // The slider starts 1.2 m up and 0.4 m along z. Its track is 1 m long, from local x
            // −0.5 to +0.5.
            slider.transform.position = new Vector3(0, 1.2f, 0.4f);
            var drive = Get<LinearDrive>(slider);
            drive.linearMapping = Get<LinearMapping>(slider);
            drive.startPosition = Go("Start", slider.transform).transform;
            drive.startPosition.localPosition = new Vector3(-0.5f, 0, 0);
            drive.endPosition = Go("End", slider.transform).transform;
            drive.endPosition.localPosition = new Vector3(0.5f, 0, 0);
            Get<LengthSlider>(slider).manager = size;
        }

        /// <summary>A device's tracked object with its render model as a child.</summary>
        static GameObject TrackedObject(Transform parent, string name)
        {
            // A tracked object carries SteamVR_TrackedObject and TrackedPoint, and its child Model
            // carries SteamVR_RenderModel.
            var go = Go(name, parent, typeof(SteamVR_TrackedObject), typeof(TrackedPoint));
            Go("Model", go.transform, typeof(SteamVR_RenderModel));
            return go;
        }
    }
}
