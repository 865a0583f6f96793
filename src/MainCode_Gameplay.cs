/*
 * Runs one gameplay scene: it spawns the character, background and level prefab on start, routes
 * input each frame, and updates the score, level, health, shield and hat UI. Game events from
 * TheEventManager drive win, game-over, popup pausing and health refresh; handlers are subscribed
 * in OnEnable and removed in OnDisable, which also saves player data. Win and game-over both go
 * through GAME_MANAGER status checks so each outcome is handled once. Background choice and the
 * last game mode are kept in static fields, so they outlive this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Quan ly gameplay
public class MainCode_Gameplay : MonoBehaviour {

	public static MainCode_Gameplay Instance;
	public GameManager GAME_MANAGER;

	[Space(20), SerializeField]
	private Button buPause;
	[SerializeField]
	private Text txtLevel;
	[SerializeField]
	private Text txtScore;
	[SerializeField]
	private GameObject objHeadshot;

	[Space(30)]
	public bool IsShotTouching = false;

	public PlayerInput m_PlayerInput;

	public UiBar m_HpBar;
	public UiBar m_ShieldBar;
	public UiBar m_HatBar;
	public UiBar m_EnemyBar;

	static int iPRE_BG = 0;
	/// <summary>
	/// Static, so the loaded background prefab reference survives scene reloads until a win clears
	/// it.
	/// </summary>
	static GameObject objCURRENG_BG = null;
	static TheEnumManager.GAME_MODE ePRE_GAMEMODE;

	void Awake(){

		// Only the first instance registers; a later one leaves Instance pointing at the earlier
		// object.
		if(Instance == null){
			Instance = this;
		}

		MusicManager.Instance.Play();

		Camera camera = GameObject.Find("Main Camera").GetComponent<Camera>();
		TheUiManager.Instance.SetCameraForPopupCanvas(camera);
	}

	void Start(){

		GameObject newCharacter = Instantiate(TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character).GetPrefab());

		// Status is set to loading before the level prefab is instantiated.
		GAME_MANAGER.SetStatus(GameManager.GAME_STATUS.loading);

		m_PlayerInput.Init();

		LoadBg();

		LoadLevel(TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL);

		//event
		buPause.onClick.AddListener(() => SetButton(buPause));
		txtScore.text = "SCORE: 0";

		TheEventManager.PostGameEvent_OnUpdateInfo();
	}

	void SetButton(Button _bu){

		if(_bu == buPause){

			TheSoundManager.Instance.PlaySound(TheSoundManager.SOUND.ui_click_next);

			TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.pause);
		}
	}

	void LoadLevel(int _indexLevel){

		GameObject objLevel = null;

		switch(TheDataManager.Instance.THE_DATA_PLAYER.eGAME_MODE){

		case TheEnumManager.GAME_MODE.campain:
			// Campaign levels load by number, e.g. level 7 loads "Levels/Level_7", with
			// Level_Defaul as the fallback when that prefab is missing.
			objLevel = Resources.Load<GameObject>("Levels/Level_" + _indexLevel.ToString());

			if(objLevel == null){
				objLevel = Resources.Load<GameObject>("Levels/Level_Defaul");
			}
			break;

		case TheEnumManager.GAME_MODE.nightmare:
			objLevel = Resources.Load<GameObject>("Levels/Level_Defaul");
			break;
		}

		Instantiate(objLevel);
	}

	void LoadBg(){

		int iIndex = TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL;

		// Levels up to 10 share background 0; above that the tens digit picks it, e.g. level 25
		// gives chars "25", chars[0] '2', so bg_2, and level 123 also gives 2.
		if(iIndex <= 10){
			_indexOfBg = 0;
		}
		else{
			char[] chars = iIndex.ToString().ToCharArray();
			int length = chars.Length;
			Debug.Log("BG: " + chars [0]);
			_indexOfBg = int.Parse(chars [length - 2].ToString ());
		}

		objCURRENG_BG = Resources.Load <GameObject> ("Bgs/bg_" + _indexOfBg.ToString ());

		if (objCURRENG_BG == null) {
			// Falls back to a zero-padded name, e.g. "Bgs/bg_03" when "Bgs/bg_3" is missing.
			objCURRENG_BG = Resources.Load <GameObject> ("Bgs/bg_0" + _indexOfBg.ToString ());
		}

		Instantiate (objCURRENG_BG);
	}

	private int _indexOfBg = 0;

	void Update(){
		m_PlayerInput.Update();
	}

	void OnMouseDown(){
		IsShotTouching = true;
	}

	public void ContinueGame(){

		// The current character is destroyed and a fresh prefab spawned, then play resumes and the
		// game-over popup closes.
		Destroy(Character.Instance.gameObject);

		GameObject newCharacter = Instantiate(TheWeaponManager.Instance.GetCharacterData(TheEnumManager.KIND_OF_CHARACTER.character).GetPrefab());

		GAME_MANAGER.SetStatus(GameManager.GAME_STATUS.playing);
		TheUiManager.Instance.HidePopup(TheUiManager.POP_UP.gameover);
	}

	public void ShowHeadshotLable(){

		// Turning the label off then on restarts its activation even when it is already visible.
		objHeadshot.SetActive(false);
		objHeadshot.SetActive(true);
	}

	public void SetTextDamage(int _damage, Vector2 _posOfEffect){

		// A random offset within a unit circle keeps several damage numbers at one spot from
		// stacking exactly.
		_posOfEffect += Random.insideUnitCircle;

		GameObject pooledItem = TheObjectPoolingManager.Instance.GetObjectPooling(TheEnumManager.POOL.effect_text_score).GetObject();

		pooledItem.transform.position = _posOfEffect;

		pooledItem.SetActive(true);
		pooledItem.GetComponent<TextScore>().ShowText("-" + _damage);
	}

	public void SetScore(TheEnumManager.SCORE _score){

		TheLevel.Instance.iPlayerScore += (int)_score;
		txtScore.text = "SCORE: " + TheLevel.Instance.iPlayerScore;

		// Toggling the text object re-triggers its activation each time the score changes.
		txtScore.gameObject.SetActive(false);
		txtScore.gameObject.SetActive(true);
	}

	public void HandleGameOver(){

		// Repeated game-over events return here, so the popup is shown once per loss.
		if(GAME_MANAGER.IsCurrent(GameManager.GAME_STATUS.gameover)){
			return;
		}

		GAME_MANAGER.SetStatus(GameManager.GAME_STATUS.gameover);
		TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.gameover, 2f);
	}

	void HandleGameWin(){

		if(GAME_MANAGER.IsCurrent(GameManager.GAME_STATUS.victory)){
			return;
		}

		GAME_MANAGER.SetStatus(GameManager.GAME_STATUS.victory);

		objCURRENG_BG = null;

		ePRE_GAMEMODE = TheDataManager.Instance.THE_DATA_PLAYER.eGAME_MODE;

		StartCoroutine(IeWaitToShowWin());
	}

	/// <summary>
	/// Waits 0.1s, then polls every 0.3s until no arrows remain alive, and only then decides the
	/// outcome.
	/// </summary>
	IEnumerator IeWaitToShowWin(){

		Debug.Log("Set win");

		yield return new WaitForSeconds(0.1f);

		while(TheLevel.Instance.CheckArrowAlive()){
			Debug.Log("Arrow alive");
			yield return new WaitForSeconds(0.3f);
		}

		//dam bao la ko bi die
		if(!Character.Instance.isDie){

			Debug.Log("GAME WIN");
			TheUiManager.Instance.ShowPopup(TheUiManager.POP_UP.victory, 1f);
		}
		else{
			// Status is victory, not gameover, at this point, so HandleGameOver passes its guard
			// and shows the game-over popup.
			HandleGameOver();
		}
	}

	void HandleBug1(){

		Debug.Log("GAME WIN");
		// Resumes time and drawing only once no popup is showing; it keeps polling every second
		// until then.
		if(!TheUiManager.Instance.isShowing()){
			Time.timeScale = 1f;
			m_PlayerInput.bAllowDraw = true;
		}
	}

	void HandleShowPopup(){

		Time.timeScale = 0f;
		// Cancelling first keeps a single repeating poll, even when several popups open in a row.
		CancelInvoke("HandleBug1");
		InvokeRepeating("HandleBug1", 0f, 1f);
	}

	void HandleHidePopup(){

		// Time resumes only when the last popup closes, so stacked popups keep the game paused.
		if(!TheUiManager.Instance.isShowing()){

			Time.timeScale = 1f;
		}
	}

	void HandleUpdateInfo(){
		
	}

	void HandlePlayerHealth(){

		m_HpBar.SetFillmount(Character.Instance.FACTOR_HP);
		m_HpBar.SetText(Character.Instance.CURRENT_HP + "/" + Character.Instance.ORIGINAL_HP);

		if(Character.Instance.SHIELD != null){

			// Multiplying by 1f forces float division, e.g. 30 of a base 60 gives a fill of 0.5
			// rather than 0.
			m_ShieldBar.SetFillmount(Character.Instance.DEFENSE_SHIELD * 1f / Character.Instance.SHIELD.iConfig_BaseDefense);
			m_ShieldBar.SetText(Character.Instance.DEFENSE_SHIELD + "/" + Character.Instance.SHIELD.iConfig_BaseDefense);
		}
		else{
			m_ShieldBar.SetFillmount(0f);
			m_ShieldBar.SetText("0");
		}

		if(Character.Instance.HAT != null){

			m_HatBar.SetFillmount(Character.Instance.DEFENSE_HAT * 1f / Character.Instance.HAT.iConfig_Headshot);
			m_HatBar.SetText(Character.Instance.DEFENSE_HAT + "/" + Character.Instance.HAT.iConfig_Headshot);
		}
		else{
			m_HatBar.SetFillmount(0f);
			m_HatBar.SetText("0");
		}
	}

	void HandleLevelLoadDone(){

		txtLevel.text = "LEVEL " + TheDataManager.Instance.THE_DATA_PLAYER.CURRENT_LEVEL;

		m_EnemyBar.SetFillmount(0f);
	}

	void OnEnable(){

		Debug.Log("GAME WIN1");

		TheEventManager.OnGameWin += HandleGameWin;
		TheEventManager.OnGameOver += HandleGameOver;
		TheEventManager.OnShowPopup += HandleShowPopup;
		TheEventManager.OnHidePopup += HandleHidePopup;
		TheEventManager.OnUpdateInfo += HandleUpdateInfo;
		TheEventManager.OnUpdatePlayerHealth += HandlePlayerHealth;
		TheEventManager.OnLoadLevelDone += HandleLevelLoadDone;

		m_PlayerInput.OnEnable();
	}

	void OnDisable(){

		Debug.Log("GAME WIN2");

		TheEventManager.OnGameWin -= HandleGameWin;
		TheEventManager.OnGameOver -= HandleGameOver;
		TheEventManager.OnShowPopup -= HandleShowPopup;
		TheEventManager.OnHidePopup -= HandleHidePopup;
		TheEventManager.OnUpdateInfo -= HandleUpdateInfo;
		TheEventManager.OnUpdatePlayerHealth -= HandlePlayerHealth;
		TheEventManager.OnLoadLevelDone -= HandleLevelLoadDone;

		m_PlayerInput.OnDisable();

		// Player data is saved every time this component is disabled, including on scene unload.
		TheDataManager.Instance.SaveDataPlayer();
	}
}
