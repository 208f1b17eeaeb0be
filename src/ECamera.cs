/// <summary>
/// Pairs a Unity camera with a flag marking it as a GUI camera.
/// </summary>
[System.Serializable]
public class ECamera
{
	public UnityEngine.Camera camera;
	public bool guiCamera;

	public ECamera(UnityEngine.Camera cam,bool gui)
	{
		camera = cam;
		guiCamera = gui;
	}
}
