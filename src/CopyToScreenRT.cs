/*
 * On the deferred path, each frame's image is copied into the render target that was active before
 * rendering, then passed on to the destination. A format mismatch is logged and the copy skipped.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CopyToScreenRT : MonoBehaviour
{
	RenderTexture activeRT;

	public Camera camera;

	void OnPreRender()
	{
		if (camera.actualRenderingPath == RenderingPath.DeferredShading)
			activeRT = RenderTexture.active;
		else
			activeRT = null;
	}

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		if (camera.actualRenderingPath == RenderingPath.DeferredShading && activeRT)
		{
			if (src.format == activeRT.format)
				Graphics.Blit(src, activeRT);
			else
				Debug.LogWarning("Cant resolve texture, because of different formats!");
		}

		Graphics.Blit(src, dest);
	}
}
