/*
 * Singleton front end for importing an image from the camera or the gallery. The first access to
 * Instance creates a persistent GameObject, adds an AndroidImageImporter to it and initializes
 * that with this object. Requests are forwarded to the AndroidImageImporter, and its result comes
 * back through nofityImageImportedResult to ImportCallback.
 */
using UnityEngine;

public class ImageImporter : MonoBehaviour
{
	public delegate void OnImageImported(bool result, string imagePath);

	/// <summary>
	/// This is a single delegate, so assigning it replaces the previous callback, and results are
	/// dropped while it is null.
	/// </summary>
	public ImageImporter.OnImageImported ImportCallback;

	#region singleton
	protected static ImageImporter ms_instance = null;
	public static ImageImporter Instance
	{
		get{
			if(ms_instance == null)
			{
				GameObject go = new GameObject("ImageImporter_Instance");
				Object.DontDestroyOnLoad(go);
				ms_instance = go.AddComponent<ImageImporter>();
				ms_instance.init();
			}
			return ms_instance;
		}
	}
	#endregion

	protected IPlatformImageImporter m_importer;

	protected void init()
	{
		m_importer = gameObject.AddComponent<AndroidImageImporter>();
		
		if(m_importer != null)
		{
			m_importer.init(this);
		}
	}
	
	public void nofityImageImportedResult(bool result, string imagePath)
	{
		if(ImportCallback != null)
		{
			ImportCallback(result, imagePath);
		}
	}
	
	protected bool checkPlatformSupport()
	{
		if(m_importer == null)
		{
			// With no platform importer, the caller still gets a failure result, delivered
			// synchronously.
			nofityImageImportedResult(false, string.Empty);
			return false;
		}

		return true;
	}

	public void requestPickImage(int requestWidth, int requestHeight, string url, string token)
	{
		if(! checkPlatformSupport())
		{
			return;
		}
		m_importer.requestPickImage(requestWidth, requestHeight, url, token);
	}
	
	public void requestCaptureImage(int requestWidth, int requestHeight, string url, string token)
	{
		if(! checkPlatformSupport())
		{
			return;
		}
		m_importer.requestCaptureImage(requestWidth, requestHeight, url, token);
	}
}
