/*
 * Passes each camera frame through Mat while a replay runs or H is held, using a screen-sized
 * texture made once in Awake; otherwise the frame is copied unchanged.
 */
using UnityEngine;

public class PostEffect : MonoBehaviour 
{
	public Material Mat;
	private RenderTexture intermediateRT;

	void Awake()
	{
		intermediateRT = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.Default);
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		if(ReplayMode.ReplayControl.Replay || Input.GetKey(KeyCode.H))
		{
			Graphics.Blit(source, intermediateRT, Mat);
			Graphics.Blit(intermediateRT, destination);
		}
		else 
			Graphics.Blit(source, destination);
	}
}
