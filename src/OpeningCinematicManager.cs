/*
 * Runs the opening cinematic. Startup loads the basic bundles, then plays the cinematic for the
 * Basic or NoRally resolution and otherwise terminates at once. PlayOpeningCinematic loads the
 * board, and after it the terrain (unless the environment is off), the city and the skip button as
 * nested async loads. Terminate stores the shown flag under ockey, disposes the board, and removes
 * the skip button and every "Opening" child of the 2D UI camera. It then raises
 * onOpeningCinematicTerminate and shows the splash screen again.
 */
using UnityEngine;
using UI;

public class OpeningCinematicManager : MonoBehaviour
{
	public enum ResolutionType
	{
		NoCinematic,
		Basic,
		NoRally,
	}

	public const string ockey = "openingcinematic";
	private const string boardpath = "Prefab/OpeningCinematic/OpeningCinematicBaseboard";
	private const string terrainpath = "Prefab/OpeningCinematic/OpeningTerrain";
	private const string vfxpath = "Prefab/OpeningCinematic/OpeningVFXRoot";
	private const string citypath = "Prefab/OpeningCinematic/OpeningCity";
	private const string skippath = "Prefab/OpeningCinematic/OpeningSkip";
	

	private static OpeningCinematicManager _instance;
	private ResolutionType resolution = ResolutionType.Basic;
	private bool isRunning = false;
	/// <summary>
	/// The board for animation.
	/// </summary>
	public OpeningCinematicController board;
	GameObject skipBtn;
	public System.Action onOpeningCinematicTerminate;

	/// <summary>
	/// Finds the scene's manager on first access and caches it, throwing ArgumentException if there
	/// is none.
	/// </summary>
	public static OpeningCinematicManager Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(OpeningCinematicManager)) as OpeningCinematicManager;
				if (null == _instance) {
					throw new System.ArgumentException("OpeningCinematicManager hasn't been created yet.");
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Reads only the cached field, so it stays false until Instance has been read once, even when
	/// a manager exists in the scene.
	/// </summary>
	public static bool IsAvailable {
		get {
			return _instance ? true : false;
		}
	}

	public bool IsRunning {
		get {
			return isRunning;
		}
	}

	public ResolutionType Resolution {
		get {
			return resolution;
		}
		set {
			resolution = value;
		}
	}

	public void Startup ()
	{
		isRunning = true;
		BundleManager.Instance.LoadBasicBundle("static+troops");
		BundleManager.Instance.LoadBasicBundle("static+kingdom_tiles");
		BundleManager.Instance.LoadBasicBundle("static+kingdom_buildings");
		if(resolution == ResolutionType.Basic || resolution == ResolutionType.NoRally)
		{
			PlayOpeningCinematic();
		}
		else
		{
			Terminate();
		}
		
	}

	public void Terminate()
	{
		isRunning = false;
		// With this flag set, later PlayOpeningCinematic calls outside the editor go straight to
		// Terminate.
		PlayerPrefsEx.SetInt(ockey,1);
		if(null != board)
		{
			board.Dispose();
			Destroy(board.gameObject);
		}

		if(null!= skipBtn)
		{
			skipBtn.transform.parent = null;
			Destroy(skipBtn);
		}

		Transform tfrmUi2DCamera = UIManager.inst.ui2DCamera.transform;
        int nChildCount = tfrmUi2DCamera.childCount;
        // Walks the children backwards, so unparenting one does not shift the indexes still to be
        // visited.
        for (int i = nChildCount - 1; i >= 0; --i)
        {
            Transform tfrmChild = tfrmUi2DCamera.GetChild(i);
            if (tfrmChild.name.Contains ("Opening"))
            {
                tfrmChild.parent = null;
                Destroy (tfrmChild.gameObject);
            }
        }

		if(onOpeningCinematicTerminate != null)
		{
			onOpeningCinematicTerminate();
		}	
		UIManager.inst.splashScreen.gameObject.SetActive(true);
	}


	public void PlayOpeningCinematic()
	{
		// In the editor the cinematic always plays; elsewhere it plays only while the ockey flag
		// is absent.
		bool noCinematic = true;
		if(!Application.isEditor)
		{
			noCinematic = !PlayerPrefsEx.HasKey(ockey);
		}
		if(noCinematic)
		{
			AudioManager.Instance.PlayBGM("bgm_loading2");
			AssetManager.Instance.LoadAsync(boardpath,(obj,ret)=>
	        {  
				GameObject go = GameObject.Instantiate(obj) as GameObject;
	            AssetManager.Instance.UnLoadAsset(boardpath);		
				board = go.GetComponent<OpeningCinematicController>();
				
				if(!SettingManager.Instance.IsEnvironmentOff)
				{
					AssetManager.Instance.LoadAsync(terrainpath,(objterrain,retterrain)=>
			        {                 
				        GameObject goterrain = Utils.DuplicateGOB(objterrain as GameObject, go.transform);
						goterrain.transform.localScale = Vector3.one;
				        AssetManager.Instance.UnLoadAsset(terrainpath);
			        });
					
				}

				AssetManager.Instance.LoadAsync(citypath,(objcity,retcity)=>
		        {                 
			        GameObject gocity = Utils.DuplicateGOB(objcity as GameObject, go.transform);
					gocity.transform.localScale = Vector3.one;
					// The splash screen is hidden and action 1 started only once the city is in
					// place.
					UIManager.inst.splashScreen.gameObject.SetActive(false);
					board.PlayAction(1);
			        AssetManager.Instance.UnLoadAsset(citypath);
		        });
				
				AssetManager.Instance.LoadAsync(skippath,(objskip,retskip)=>
		        {                 
			        // The skip button sits under the overlay camera, out of reach of Terminate's
			        // scan of the 2D UI camera, so it is removed through skipBtn instead.
			        skipBtn = Utils.DuplicateGOB(objskip as GameObject, UIManager.inst.ui2DOverlayCamera.transform);
			        AssetManager.Instance.UnLoadAsset(skippath);
		        });
	        });
		}
		else
		{
			Terminate();
		}

	}
}
