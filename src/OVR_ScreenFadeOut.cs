/*
 * Fades the view to fadeColor over fadeTime seconds by drawing a full-screen quad after the camera
 * renders. StartFadeOut starts a coroutine that raises the quad's alpha each frame. Once the fade
 * has started, the quad keeps being drawn at its last alpha. OnPostRender is only called when this
 * component sits on an object with a Camera.
 */
using UnityEngine;
using System.Collections;

public class OVR_ScreenFadeOut : MonoBehaviour 
{
    public float fadeTime = 2.0f;
    public Color fadeColor = new Color(0.01f, 0.01f, 0.01f, 0.0f);

    private Material fadeMaterial = null;
    private bool isFading = false;
    private float fadeAlpha = 0.0f;

    void Awake()
    {
        fadeMaterial = new Material(Shader.Find("Oculus/Unlit Transparent Color"));
        fadeAlpha = 0f;
    }

    void OnDestroy()
    {
        if (fadeMaterial != null)
        {
            Destroy(fadeMaterial);
        }
    }

    public void StartFadeOut()
    {
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        float elapsedTime = 0.0f;
        fadeMaterial.color = fadeColor;
        Color color = fadeColor;

        isFading = true;

        while (elapsedTime < fadeTime)
        {
            yield return new WaitForEndOfFrame();
            elapsedTime += Time.deltaTime;
            // Alpha is elapsed time over fadeTime, clamped to 0..1; with fadeTime 2 and 0.5 s
            // elapsed, the quad is 25% opaque.
            fadeAlpha = 0f + Mathf.Clamp01(elapsedTime / fadeTime);
            if (fadeAlpha > 1f)
            {
                color.a = 1f;
            }
            else
            {
                color.a = fadeAlpha;
            }
            fadeMaterial.color = color;

        }
    }


    void OnPostRender()
    {
        if (isFading)
        {
            fadeMaterial.SetPass(0);
            GL.PushMatrix();
            GL.LoadOrtho();
            GL.Color(fadeMaterial.color);
            GL.Begin(GL.QUADS);
            // LoadOrtho maps 0..1 onto the whole viewport, so these four corners cover the screen.
            GL.Vertex3(0f, 0f, -12f);
            GL.Vertex3(0f, 1f, -12f);
            GL.Vertex3(1f, 1f, -12f);
            GL.Vertex3(1f, 0f, -12f);
            GL.End();
            GL.PopMatrix();
        }
    }
}
