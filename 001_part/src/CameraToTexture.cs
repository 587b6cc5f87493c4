/*
 * Mirrors the camera's image into renderTexture, optionally flipped. When 360 mode is on, it
 * renders a cubemap each frame, converts it to an equirectangular texture and shows that texture
 * in place of the normal view.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class CameraToTexture : MonoBehaviour
{
    public RenderTexture renderTexture;
    bool active360Mode;
    public RenderTexture threeSixtyTexture;
    public int cubeDimension = 512;
    RenderTexture cubeTexture;
    Camera cam;
    bool renderingCube = false;
    public bool mirrorRender = false;

    void Start()
    {
        cam = GetComponent<Camera>();
        if (ConfigSaver.instance.ConfigExists)
        {
            int number = ConfigSaver.instance.configuration.cubemapResolution;
            // Config value 0 gives 512 per face, 1 gives 1024, 2 gives 2048.
            cubeDimension = (int)(2 * Mathf.Pow(2, 8 + number));
        }
    }

    public void Toggle360()
    {
        active360Mode = !active360Mode;
        if (!active360Mode)
        {
            threeSixtyTexture.Release();
            cubeTexture.Release();
        }
        else
        {
            // Textures are made on entering 360 mode and released on leaving it.
            threeSixtyTexture = new RenderTexture(Screen.width, Screen.height, 32);
            cubeTexture = new RenderTexture(cubeDimension, cubeDimension, 32);
            cubeTexture.dimension = TextureDimension.Cube;
        }
    }

    private void LateUpdate()
    {
        if (active360Mode)
        {
            renderingCube = true;
            // The mask selects all six cube faces.
            cam.RenderToCubemap(cubeTexture, (1 << 0) | (1 << 1) | (1 << 2) | (1 << 3) | (1 << 4) | (1 << 5));
            cubeTexture.ConvertToEquirect(threeSixtyTexture, Camera.MonoOrStereoscopicEye.Mono);
            renderingCube = false;
        }
    }

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // OnRenderImage also runs during RenderToCubemap. The renderingCube flag makes those
        // renders pass through unchanged.
        if (active360Mode && !renderingCube)
        {
            Graphics.Blit(threeSixtyTexture, destination);
        }
        else {
            Graphics.Blit(source, destination);
        }
        if (renderTexture != null)
        {
            if (mirrorRender)
            {
                // Scale -1 with offset 1 maps u to 1 - u, so the copy is mirrored horizontally.
                Graphics.Blit(source, renderTexture, new Vector2(-1, 1), new Vector2(1, 0));
            }
            else
            {
                Graphics.Blit(source, renderTexture);
            }
        }
    }
}
