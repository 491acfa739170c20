/*
 * Applies one of three preset sky looks to the skybox material, the sun light, the island
 * materials and the flat and grass object materials. A preset method fills the private fields and
 * calls UpdateValues. UpdateValues pushes the fields to the materials in four setter steps, each
 * adding one to checksDone. It then starts a coroutine that switches the listed reflection probes
 * off and waits for that count before switching them back on. Start applies the 19 preset; Sky21
 * and Sky23 are public, so other code can switch looks at run time.
 */
using UnityEngine;
using System.Collections;

public class SkydomeCtrl : MonoBehaviour {

	public Material mSky, mIslands, mIslands360, mObjFlat, mObjGrass;
	public GameObject sunLight, refProbe;
	public ReflectionProbe[] refProbesToReset;
	/// <summary>
	/// Each preset writes its own number here (19, 21 or 23); inside this class the field is only
	/// written, never read.
	/// </summary>
	public int timeOfTheDay = 19;

	Color baseSkyColor, horizonColor, colorTop, colorMiddle, colorBottom;
	float horizonColorPlase, horizonColorBlend, baseColorPlase, baseColorBlend, topColorPlace, topColorBlend, starsAmount;
	Color sunColor;
	float sunSize, haloSharpness, haloSize, haloStrenght, horizonSharpness, horizonSize, windSpeed;
	float cloudEdge, cloudHeight;
	Vector3 cloudAmount;
	float cloudThickness;
	Vector3 cloudTiling;
	float cloudStrenght, cloudNormalStrenght;
	Color cloudColor;
	float sunRotX;
	Color islandColor360, islandColor;
	Color colorSunLight, colorObjFlat;
	Color colorGrass, colorGrassBright;

	/// <summary>
	/// Shared between the setters and ResetRefProbes: each of the four setters adds one, and the
	/// coroutine waits for 4 before resetting it to 0.
	/// </summary>
	int checksDone = 0;

	void Start () {
		Sky19();
	}

	/// <summary>
	/// The four setters run synchronously before the coroutine starts, so checksDone already reads
	/// 4 when the coroutine begins, given it started at 0.
	/// </summary>
	void UpdateValues(){
		SetSkyValues();
		SetSun();
		SetIslandColors();
		SetOtherMaterialColors();
		StartCoroutine(ResetRefProbes());
	}

	/// <summary>
	/// The strings are the skybox shader's property names and must match them as written. Because
	/// of this they differ from the field names in places; for example, baseColorPlase is sent as
	/// baseColorPlace.
	/// </summary>
	void SetSkyValues(){
		mSky.SetColor("baseSkyColor", baseSkyColor);
		mSky.SetColor("horizonColor", horizonColor);

		mSky.SetColor("topColor", colorTop);
		mSky.SetColor("middleColor", colorMiddle);
		mSky.SetColor("bottomColor", colorBottom);

		mSky.SetFloat("horizonColorPlase", horizonColorPlase);
		mSky.SetFloat("horizonColorBlend", horizonColorBlend);

		mSky.SetFloat("baseColorPlace", baseColorPlase);
		mSky.SetFloat("baseColorBlend", baseColorBlend);

		mSky.SetFloat("topColorPlace", topColorPlace);
		mSky.SetFloat("topColorBlend", topColorBlend);

		mSky.SetFloat("starDensity", starsAmount);

		mSky.SetColor("sunColor", sunColor);
		mSky.SetFloat("sunSize", sunSize);
		mSky.SetFloat("haloSharpness", haloSharpness);
		mSky.SetFloat("haloSize", haloSize);
		mSky.SetFloat("haloStrenght", haloStrenght);
		mSky.SetFloat("horizonEdgeSharpness", horizonSharpness);
		mSky.SetFloat("horizonEdgeSize", horizonSize);
		mSky.SetFloat("windSpeed", windSpeed);

		mSky.SetFloat("cloudEdge", cloudEdge);
		mSky.SetFloat("cloudHeight", cloudHeight);
		mSky.SetVector("cloudAmount", cloudAmount);
		mSky.SetFloat("cloudThicness", cloudThickness);
		mSky.SetVector("cloudTiling", cloudTiling);
		mSky.SetFloat ("cloudStrenght", cloudStrenght);
		mSky.SetFloat ("cloudNormalStrenght", cloudNormalStrenght);
		mSky.SetColor("cloudExtraColor", cloudColor);

		checksDone ++;
	}

	void SetSun(){
		//light dir
		sunLight.GetComponent<Light> ().color = colorSunLight;
		// Resetting to identity first makes the Euler angles absolute rather than added to the
		// previous preset's rotation.
		sunLight.transform.rotation = Quaternion.identity;
		sunLight.transform.Rotate (sunRotX, -8f, 0f);
		mSky.SetVector ("sunDirection", sunLight.transform.forward);
		//particle lights
		sunLight.transform.rotation = Quaternion.identity;
		// The sky keeps the direction from the first rotation, while the light ends 12 degrees
		// lower on X. For Sky19 the sky gets the forward vector of (150, -8, 0) and the light
		// stays at (138, -8, 0).
		sunLight.transform.Rotate (sunRotX - 12f, -8f, 0f);		
		checksDone ++;
	}

	void SetIslandColors(){
		mIslands360.SetColor("_BaseColor", islandColor360);
		mIslands.SetColor("_BaseColor", islandColor);
		checksDone ++;
	}

	void SetOtherMaterialColors(){
		mObjFlat.SetColor("_shadowColor", colorObjFlat);
		mObjGrass.SetColor("_grassDarkness", colorGrass);
		mObjGrass.SetColor("_grassGreen", colorGrassBright);
		checksDone ++;
	}

	/// <summary>
	/// Disables each listed probe's GameObject, yields frame by frame until checksDone reaches 4,
	/// then resets the counter and enables them again. When called from UpdateValues the loop never
	/// yields, so the probes go off and on within that same call; with an empty array only the
	/// counter is reset.
	/// </summary>
	IEnumerator ResetRefProbes(){
		foreach (ReflectionProbe p in refProbesToReset) {
			p.gameObject.SetActive (false);
		}

		while (checksDone < 4) {		
			yield return null;
		}
		checksDone = 0;
		foreach (ReflectionProbe p in refProbesToReset) {
			p.gameObject.SetActive (true);
		}
		yield return null;
	}
	#region Set SKYS

	/// <summary>
	/// Runs from Start. Besides Sky23, it is the only preset that sets light intensity and grass
	/// colors, and it turns the post-process override off.
	/// </summary>
	void Sky19 () {
		sunLight.GetComponent<Light> ().intensity = 1;
		timeOfTheDay = 19;
		//Sun direction
		sunRotX = 150f;
		//Light
		colorSunLight = new Color32 (255, 255, 184, 255);
		//light is sun light
		islandColor360 = new Color32 (46,74,17, 255);
		islandColor = new Color32(255, 255, 255, 255);
		//SKybox

		baseSkyColor = new Color32 (76, 76, 166, 255);
		horizonColor = new Color32 (167, 210, 255, 255);
		//base color is horizon
		colorTop = new Color32 (145, 197, 250, 255);
		colorMiddle = colorTop;
		colorBottom = new Color32 (232, 241, 250, 255);
		horizonColorPlase = -0.27f;
		horizonColorBlend = .83f;
		baseColorPlase = .24f;
		baseColorBlend = -1.04f;
		topColorPlace = 4f;
		topColorBlend = -6f;
		starsAmount = 0f;
		//Sun
		sunColor = new Color32 (255, 255, 230, 255);
		//make sun/hale smaller
		sunSize = 0.14f;
		haloSharpness = 0.09f;
		haloSize = 0.14f;
		haloStrenght = 0.27f;
		horizonSharpness = .39f;
		horizonSize = 5f;
		//Clouds
		windSpeed = .1f;
		cloudEdge = 1.1f;
		cloudHeight = .1f;
		cloudAmount = new Vector3 (0.49f, 2.6f, 0f);
		cloudThickness = .77f;
		cloudTiling = new Vector3 (2f, 2.5f, 0f);
		cloudStrenght = .69f;
		cloudNormalStrenght = 0; //+, -
		cloudColor = colorBottom;
		//other colors
		colorObjFlat = new Color32(120,120,120,0);
		colorGrass = new Color32 (195,195, 195, 0);
		colorGrassBright = new Color32 (107,255, 0, 0);

		PostProcessExtras(false);
		UpdateValues ();
	}

	/// <summary>
	/// Leaves light intensity, grass colors and the post-process override untouched, so those keep
	/// the values of whichever preset ran before.
	/// </summary>
	public void Sky21(){		
		timeOfTheDay = 21;

		sunRotX = 165f;

		colorSunLight = new Color32 (255, 237, 222, 255);

		islandColor360 = new Color32 (31,51,11, 255);
		islandColor = new Color32(255, 215, 222, 255);

		baseSkyColor = new Color32 (162, 197, 243, 255);
		horizonColor = new Color32 (227, 233, 255, 255);

		colorTop = new Color32 (247, 251, 255, 255);
		colorMiddle = new Color32 (148, 201, 255, 255);
		colorBottom = new Color32 (230,62,90, 255);
		horizonColorPlase = -0.3f;
		horizonColorBlend = .55f;
		baseColorPlase = 30f;
		baseColorBlend = -10f;
		topColorPlace = 2.3f;
		topColorBlend = -3.4f;
		starsAmount = 0f;

		sunColor = new Color32 (255, 255, 230, 255);
		sunSize = 0.11f;
		haloSharpness = 0.05f;
		haloSize = 0.02f;
		haloStrenght = 1.1f;
		horizonSharpness = .39f;
		horizonSize = 1.06f;

		windSpeed = .07f;
		cloudEdge = 1f;
		cloudHeight = 0.08f;
		cloudAmount = new Vector3 (0.53f, 2.5f, 0f);
		cloudThickness = .85f;
		cloudTiling = new Vector3 (1.8f, 2.5f, 0f);
		cloudStrenght = .48f;
		cloudNormalStrenght = .8f;
		cloudColor = new Color32 (255, 215, 222, 255);

		colorObjFlat = new Color32(100,100,100,0);

		UpdateValues ();
	}

	public void Sky23(){
		sunLight.GetComponent<Light> ().intensity = 1.3f;
		timeOfTheDay = 23;
		//Sun direction
		sunRotX = 180.5f;
		//Light
		colorSunLight = new Color32 (221, 165, 180, 255);
		//light is sun light
		islandColor360 = new Color32 (0,0,0, 255);
		islandColor = islandColor360;
		//SKybox
		baseSkyColor = new Color32 (47, 69, 123, 255);
		horizonColor = new Color32 (102, 124, 147, 255);
		//base color is horizon
		colorTop = new Color32 (106, 102, 152, 255);
		colorMiddle = new Color32 (230,62,90, 255);
		colorBottom = new Color32 (248, 255, 98, 255);
		horizonColorPlase = -2.84f;
		horizonColorBlend = 1.41f;
		baseColorPlase = -0.14f;
		baseColorBlend = 0.14f;
		topColorPlace = -.06f;
		topColorBlend = 0.35f;
		// Among the three presets, only this one gives the stars a nonzero density.
		starsAmount = 14f;
		//Sun
		sunColor = new Color32 (255, 255, 208, 255);
		//make sun/hale smaller
		sunSize = 0.01f;
		haloSharpness = 0f;
		haloSize = 0.025f;
		haloStrenght = 1f;
		horizonSharpness = .39f;
		horizonSize = 1.06f;
		//Clouds
		windSpeed = .04f;
		cloudEdge = 0.8f;
		cloudHeight = .32f;
		cloudAmount = new Vector3 (0.5f, 2.08f, 0f);
		cloudThickness = 1.03f;
		cloudTiling = new Vector3 (1.5f, 3.04f, 0f);
		cloudStrenght = .85f;
		cloudNormalStrenght = -.55f; //+, -
		cloudColor = colorMiddle;
		//other colors
		colorObjFlat = new Color32(80,80,80,0);
		colorGrass = new Color32 (160,160, 160, 0);
		colorGrassBright = new Color32 (0,203, 0, 0);

		PostProcessExtras(true);
		UpdateValues ();
	}

	/// <summary>
	/// Looks up the Volume on the PostProcess child of GameSystem. If its profile holds a
	/// ShadowsMidtonesHighlights override, the method switches that override to BOOL; otherwise
	/// nothing changes.
	/// </summary>
	void PostProcessExtras(bool BOOL){
		UnityEngine.Rendering.Universal.ShadowsMidtonesHighlights smh;
		if(GameObject.Find("GameSystem").transform.Find("PostProcess").GetComponent<UnityEngine.Rendering.Volume>().profile.TryGet (out smh)){
			smh.active = BOOL;
		}
	}
	#endregion

}
