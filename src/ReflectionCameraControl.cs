/*
 * Reverses backface culling only while this camera renders, so mirrored geometry draws its front
 * faces, then restores it after rendering or when destroyed.
 */
using UnityEngine;

public class ReflectionCameraControl : MonoBehaviour {

	void OnPreRender() {
		GL.SetRevertBackfacing(true);
	}

	void OnPostRender() {
		GetComponent<Camera>().targetTexture = MirrorReflection.m_ReflectionTexture;
		GL.SetRevertBackfacing(false);
	}

	void OnDestroy() {
		GL.SetRevertBackfacing(false);
	}
}
