/*
 * Singleton game loop: counts down timed modes and calls the menu's lose handling once the time
 * runs out, and eases platform emission, ambient light, fog and camera background toward palette
 * entries. It also toggles distant children of the first ListChild and shows tutorial panels by
 * player distance and saved values. SetGame resets state and calls LoadMap, whose coroutine later
 * hides the loading panel and starts the round through MainMenu. Every static method goes through
 * instance, which Awake assigns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class GameController : MonoBehaviour {
	public static GameController instance;
	[HideInInspector]
	public int game;
	float timer = 60;
	[HideInInspector]
	public bool lose = true;
	public Transform panelRecord;
	List<GameObject> world = new List<GameObject>();
	[System.Serializable]
	public class DistanceActive{
		public List<int> distanceActive = new List<int>();
	}
	public List<DistanceActive> _distanceActive = new List<DistanceActive>();
	int lastDistance = 70;
	public Color[] _colorPlatform;
	Color _lastColor;
	Color _lastColorAmbient;
	Color _colorLastFog;
	int colorIndex;
	int lightIndex;
	public float speedColor;
	public Color[] ambientLight;
	public Color[]colorFog;
	void Awake () {
		instance = this;
		_camera = Camera.main;
	}
	void Start(){
		UIMenu.instance.panelTut_1.SetActive(false);
	}
	public static void SetGame(int gameType){
		instance.map = 0;
		instance.game = gameType;
		UIMenu.instance.panelTimeGame.SetActive(gameType != 0);
		// Mode 0 is untimed, so Update skips the countdown; mode 1 starts at 30 seconds and any
		// other mode at 25.
		instance.timer = (gameType == 1)? 30:25;
		instance.LoadMap(gameType);
	}
	public static void ContinueTimer(){
		// Only an expired timer gets 4 seconds; a running one keeps its value, and lose is rearmed
		// either way.
		if(instance.timer <= 0){
			instance.timer = 4;
		}
		instance.lose = true;
	}
	public static void GetClock(){
		// The cap is checked before adding, so the timer can pass 60: at 58 in mode 1 it becomes
		// 64.
		if(instance.timer < 60)
			instance.timer += (instance.game == 1) ?6 : 3;
	}
	public static void GetClock(int time){
		if(instance.timer < 60)
			instance.timer += time;
	}
	public static void SetPanelRecord(int  typeGame)
	{
		instance.panelRecord.position = new Vector3(0,
		                                            PlayerSave.GetPosition("NewRecord"+typeGame).y + 12,
		                                            PlayerSave.GetPosition("NewRecord"+typeGame).z);
	}
	public ListChild[]listChild;
	public int[]lengtAmbLvl;
	void Update () {
		if(game != 0){
		// The first frame the timer goes negative falls through to the lose branch, and lose stays
		// false afterwards so Lose runs once until ContinueTimer rearms it.
		if(timer >= 0){
			
			timer -= Time.deltaTime;
			UIMenu.instance.SetTimer(timer);
		}
		else if(lose == true){
			MainMenu.instance.Lose(true);
			lose = false;
		}
		}
		// Each helper moves r, g and b by the fraction Time.deltaTime*speedColor of the remaining
		// gap, e.g. speedColor 2 at 60 fps closes about 3% per frame.
		if(_lastColor != _colorPlatform[colorIndex]){
			ChangePlatformColor();
		}
		if(_lastColorAmbient != ambientLight[lightIndex]){
			ChangeAmbientColor();
		}
		if(_colorLastFog != colorFog[lightIndex]){
			ChangeFogColor();
		}
		// Only listChild[0] is scanned; a child more than 500 units from the player is deactivated
		// and comes back when in range.
		for (int i = 0; i < listChild[0].target.Length; i++) {
			float dist = Vector3.Distance(Player.instance.gameObject.transform.position, listChild[0].target[i].position);
			listChild[0].target[i].gameObject.SetActive(dist < 500);
		}
		if(Player.instance.distance > 10 && UIMenu.instance.panelTut_1.activeSelf && Player.instance.distance < 50){
			UIMenu.instance.panelTut_1.GetComponent<Animator>().SetBool("rev",true);
		}
		// This branch runs again every frame while the distance, tutorial flag and crystal count
		// conditions hold.
		if(Player.instance.distance > 200 && PlayerSave.GetInt("tutotrial") == 0 && PlayerSave.GetInt("Crystal") > 100){
			UIMenu.instance.panelTut_1.GetComponent<Animator>().SetBool("rev",false);
			UIMenu.instance.panelTut_1.GetComponent<AnimationHandle>().revers = false;
			UIMenu.instance.panelTut_1.SetActive(true);
			UIMenu.instance.imgAccel.SetActive(false);
			UIMenu.instance.imgBut.SetActive(true);
			UIMenu.instance.imgBut.GetComponent<Image>().enabled = true;
			UIMenu.instance.imgBut.GetComponent<Image>().color = new Color(1,1,1,0.6f);
			UIMenu.instance.imgBut.transform.Find("LeftArrow").gameObject.SetActive(false);
			UIMenu.instance.imgBut.transform.Find("RightArrow").gameObject.SetActive(false);
			UIMenu.instance.textTut_1.text = LocalizationManager.GetWord("Tut_1");
		}
	}
	/// <summary>
	/// Fog also uses lightIndex, so colorFog needs at least as many entries as ambientLight.
	/// </summary>
	public void RandomColor(){
		// Integer Random.Range excludes the upper bound, so both indices stay inside their arrays.
		colorIndex = Random.Range(0,_colorPlatform.Length);
		lightIndex = Random.Range(0,ambientLight.Length);
	}
	void ChangePlatformColor(){
		_lastColor.r = Mathf.Lerp(_lastColor.r,_colorPlatform[colorIndex].r,Time.deltaTime * speedColor);
		_lastColor.g = Mathf.Lerp(_lastColor.g,_colorPlatform[colorIndex].g,Time.deltaTime * speedColor);
		_lastColor.b = Mathf.Lerp(_lastColor.b,_colorPlatform[colorIndex].b,Time.deltaTime * speedColor);
		CurvedControls.instance._mat[2].SetColor("_EmissionColor",_lastColor);
	}
	void ChangeAmbientColor(){
		_lastColorAmbient.r = Mathf.Lerp(_lastColorAmbient.r,ambientLight[lightIndex].r,Time.deltaTime * speedColor);
		_lastColorAmbient.g = Mathf.Lerp(_lastColorAmbient.g,ambientLight[lightIndex].g,Time.deltaTime * speedColor);
		_lastColorAmbient.b = Mathf.Lerp(_lastColorAmbient.b,ambientLight[lightIndex].b,Time.deltaTime * speedColor);
		RenderSettings.ambientLight = _lastColorAmbient;
	}
	void ChangeFogColor(){
		_colorLastFog.r = Mathf.Lerp(_colorLastFog.r,colorFog[lightIndex].r,Time.deltaTime * speedColor);
		_colorLastFog.g = Mathf.Lerp(_colorLastFog.g,colorFog[lightIndex].g,Time.deltaTime * speedColor);
		_colorLastFog.b = Mathf.Lerp(_colorLastFog.b,colorFog[lightIndex].b,Time.deltaTime * speedColor);
		RenderSettings.fogColor = _colorLastFog;
		_camera.backgroundColor = _colorLastFog;

	}
	Camera _camera;
	public void DestroyMap(){
		for (int i = 0; i < world.Count; i++) {
			Destroy(world[i]);
		}
		world.Clear();
	}
	public int[] lengthMap;
	public void LoadMap(int _type){
		StartCoroutine(Map(_type));
		UIMenu.instance.panelTut_1.SetActive(true);
		// A saved value of 1 selects the button tutorial, and any other value selects the
		// accelerometer one.
		bool controll = PlayerSave.GetInt("Controll") == 1;
		UIMenu.instance.imgBut.SetActive(controll);
		UIMenu.instance.imgAccel.SetActive(!controll);
		UIMenu.instance.textTut_1.text = LocalizationManager.GetWord((controll) ? "Tut_But" :"Tut_accel");
		mapObj.SetActive(true);
	}
	IEnumerator MapsIns(){
		for (int i = 0; i < 5; i++) {
			yield return new WaitForSeconds(2);
		}
	}
	public void MapInstance(int _distance)
	{
		if(_distance > lastDistance){

		}
	}
	[HideInInspector]
	public int map;
	public GameObject mapObj;
	IEnumerator Map (int _type)
	{
		
		// Because the coroutine yields first, LoadMap finishes its UI setup before the loading
		// panel is hidden and MainMenu.Game runs.
		yield return new WaitForEndOfFrame();
		UIMenu.instance.panelLoading.SetActive(false);
		MainMenu.instance.Game(_type);

	}
	IEnumerator MapActive(List<GameObject>_obj)
	{
		yield return new WaitForSeconds(2);
		for (int i = 0; i < _obj.Count; i++) {
			_obj[i].SetActive(true);
		}
	}
}
