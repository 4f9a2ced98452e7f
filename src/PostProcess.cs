/*
 * Passes each rendered camera frame through one material's shader, including in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PostProcess : MonoBehaviour
{
    public Material mat;

    void Awake()
    {
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, mat);
    }
}
