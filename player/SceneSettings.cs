/*
 * Builds the desktop settings UI and wires each control straight to a component method. A
 * full-screen background image hands clicks to the camera's CameraControl. Panels cover saved
 * camera positions, the background colour, sun and ambient lighting, and display options: cubemap
 * size, 360 capture, window resize, a framerate limit, an FPS readout and a help link.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MainScene
    {
        /// <summary>
        /// The full-screen background that steers the camera, and the camera position, background
        /// colour and lighting panels.
        /// </summary>
        static partial void BuildSettings()
        {
            var background = Go("Background", canvas, typeof(Image), typeof(BackgroundClick));
            // The background sits under the canvas and hands its clicks to the CameraControl on
            // the main camera.
            Get<BackgroundClick>(background).cameraControl = Get<CameraControl>(camera.gameObject);

            var positions = Panel("CameraPositions");
            var positionPanel = positions.AddComponent<CameraPositionPanel>();
            // The slot is a prefab handed to CameraPositionPanel as buttonPrefab; a click on it
            // calls its own CameraPositionButton.TriggerPosition.
            var slot = Prefab("Slot", typeof(Image), typeof(Button), typeof(CameraPositionButton));
            Label(slot.transform, "Text", "");
            Get<Button>(slot).onClick.AddListener(Get<CameraPositionButton>(slot).TriggerPosition);
            positionPanel.buttonPrefab = slot;
            MakeButton(positions.transform, "Save", "Save").onClick.AddListener(positionPanel.ToggleSaveMode);
            // Reset goes to the CameraPositionManager on the game controller, the same call the
            // scene button in BuildShortcuts makes.
            MakeButton(positions.transform, "Reset", "Reset").onClick.AddListener(Get<CameraPositionManager>(gameController).ResetPosition);

            var color = Panel("Color");
            color.AddComponent<ColorPanel>().backgroundChange = Get<BackgroundChange>(camera.gameObject);
            // One ColorComponent is made per value of CComponent, each named after its value. Its
            // slider spans 0–255 and applies on every move, while its field applies only when
            // editing ends.
            foreach (ColorComponent.CComponent channel in System.Enum.GetValues(typeof(ColorComponent.CComponent)))
            {
                var part = Get<ColorComponent>(Go(channel.ToString(), color.transform, typeof(ColorComponent)));
                part.component = channel;
                part.slider = MakeSlider(part.transform, "Slider", 0, 255, 0);
                part.field = MakeField(part.transform, "Field", "0");
                part.slider.onValueChanged.AddListener(part.ChangeSlider);
                part.field.onEndEdit.AddListener(part.ChangeField);
            }

            RenderSettings.ambientLight = new Color(0.212f, 0.227f, 0.259f, 1f); // the scene's ambient light
            var lighting = Panel("Lighting");
            var lightingPanel = lighting.AddComponent<LightingPanel>();
            var control = lightingPanel.lightingControl = Get<LightingControl>(loadAvatar.sun);
            // The order of the sliders matters, since indices 0–3 are wired below to yaw (0–360),
            // pitch (0–90), sun intensity (0–2) and ambient (0–1). All four start at 0.
            lightingPanel.sliders = new[]
            {
                MakeSlider(lighting.transform, "SunYaw", 0, 360, 0),
                MakeSlider(lighting.transform, "SunPitch", 0, 90, 0),
                MakeSlider(lighting.transform, "SunIntensity", 0, 2, 0),
                MakeSlider(lighting.transform, "Ambient", 0, 1, 0)
            };
            lightingPanel.sliders[0].onValueChanged.AddListener(control.SetSunYaw);
            lightingPanel.sliders[1].onValueChanged.AddListener(control.SetSunPitch);
            lightingPanel.sliders[2].onValueChanged.AddListener(control.SetSunIntensity);
            lightingPanel.sliders[3].onValueChanged.AddListener(control.SetAmbientIntensity);

            var display = Panel("Display");
            var cubemap = MakeDropdown(display.transform, "Cubemap");
            cubemap.AddOptions(new List<string> { "512", "1024", "2048" });
            // OnChangeResolution gets the option index: 0 for 512, 1 for 1024, 2 for 2048.
            cubemap.onValueChanged.AddListener(cubemap.gameObject.AddComponent<CubemapDropDown>().OnChangeResolution);
            MakeButton(display.transform, "360", "360").onClick.AddListener(Get<CameraToTexture>(camera.gameObject).Toggle360);
            var resize = display.AddComponent<ResizeWindow>();
            // Width and height start empty, and ChangeResolution reads them only when Apply is
            // pressed.
            resize.width = MakeField(display.transform, "Width", "");
            resize.height = MakeField(display.transform, "Height", "");
            MakeButton(display.transform, "Resize", "Apply").onClick.AddListener(resize.ChangeResolution);
            var limit = display.AddComponent<FramerateLimit>();
            limit.limitToggle = MakeToggle(display.transform, "Limit", false);
            limit.framerateInput = MakeField(display.transform, "Framerate", "60");
            var positive = limit.framerateInput.gameObject.AddComponent<InputFieldPositive>();
            // Validate is added first, so it runs before SetFramerate on each end edit. Changing
            // the Limit toggle also calls SetFramerate, so either control reapplies the limit.
            limit.framerateInput.onEndEdit.AddListener(positive.Validate);
            limit.framerateInput.onEndEdit.AddListener(_ => limit.SetFramerate());
            limit.limitToggle.onValueChanged.AddListener(_ => limit.SetFramerate());
            Label(display.transform, "FPS", "").gameObject.AddComponent<FPSDisplay>();
            // The help image opens its URL through ButtonLink.
            Go("Help", display.transform, typeof(Image), typeof(ButtonLink)).GetComponent<ButtonLink>().URL = "https://example.org/help";
        }
    }
}
