/*
 * Runs one endless jumping session for a dino. It loads the saved diamonds, the chosen dino and
 * the unlocked dinos from PlayerPrefs, keeps a pool of road segments, and switches between a menu
 * state (gameStatus 0) and a play state (1). Each jump reported through startjump adds score with
 * combo and skill bonuses, feeds experience, and moves roads that fall behind to the front. When
 * addHeart brings hearts to zero, a countdown in FixedUpdate turns the score into diamonds. Start
 * must run initData before restart, because restart reads curDinoId and dinoLockMap; inst, dino,
 * roadMap and dinoLockMap are exposed as static fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
	[SerializeField]
	private GameObject rainDay;

	[SerializeField]
	private GameObject sunDay;

	[SerializeField]
	private Transform roadPrefab;

	[SerializeField]
	private Image[] heartIcons;

	[SerializeField]
	private Image headIcon;

	[SerializeField]
	private Slider expSlider;

	[SerializeField]
	private Text expText;

	[SerializeField]
	private Text gameOverFlag;

	[SerializeField]
	private PopValue popDiamond;

	[SerializeField]
	private PopValue popDiamond1;

	[SerializeField]
	private PopValue popHeart;

	[SerializeField]
	private PopValue popLevelUp;

	[SerializeField]
	private ScoreManager scoreManager;

	[SerializeField]
	private PopValue popScoreV0;

	[SerializeField]
	private PopValue popScoreV1;

	[SerializeField]
	private PopValue popScoreV2;

	[SerializeField]
	private GameObject diamondBill;

	[SerializeField]
	private Text txtDiamondBill;

	[SerializeField]
	private GameObject menuUI;

	[SerializeField]
	private GameObject gameUI;

	[SerializeField]
	private GuideButton leftBtn;

	[SerializeField]
	private GuideButton rightBtn;

	[SerializeField]
	private GuideButton jumpBtn;

	[SerializeField]
	public GameObject UIRoot;

	private admobdemo ADManager;

	/// <summary>
	/// Road segments keyed by the id they had when initRoad created them. Keys are not updated when
	/// a road is recycled and its id changes, so lookups compare road.id rather than the key.
	/// </summary>
	public static Hashtable roadMap = new Hashtable();

	/// <summary>
	/// Highest road id handed out so far. Each new or recycled road takes the next value and is
	/// placed at maxRoads * DEF.JumpLength along z.
	/// </summary>
	private int maxRoads;

	/// <summary>
	/// Persisted under "DiamondRoad"; it starts at 4 on first launch and is changed only through
	/// updateDiamondRoad.
	/// </summary>
	public static int diamondRoad = 0;

	/// <summary>
	/// Unlocked dinos by id, loaded from the "dinoList" preference and written back by saveDinoInfo
	/// as "id:level:exp," entries.
	/// </summary>
	public static Dictionary<int, DinoInfo> dinoLockMap = new Dictionary<int, DinoInfo>();

	public static Game inst;

	public float comboDelay = 2.5f;

	public int diamond = 150;

	private int heart = 3;

	private int comboSize = 28;

	[SerializeField]
	private Text tscore;

	[SerializeField]
	private Text tmaxScore;

	[SerializeField]
	private Text tcombo;

	public int score;

	public int combo;

	[SerializeField]
	private Text troad;

	[SerializeField]
	private Text tdiamond;

	public static DinoControl dino;

	public static DinoModel dinoModel;

	private int curDinoId;

	private DinoInfo curDinoInfo;

	/// <summary>
	/// 0 means the menu, where the camera orbits the dino; 1 means play. FixedUpdate switches on
	/// this value.
	/// </summary>
	public int gameStatus;

	private float groundX;

	private float groundZ;

	private int scoreAdd;

	private int comboScore;

	private bool startZoomIn;

	private float lastComboTime;

	private bool hitRecord;

	private bool showBill;

	/// <summary>
	/// Points drained from the score in one FixedUpdate tick of the post-death countdown; it is
	/// chosen again on every tick around scoreDownBase.
	/// </summary>
	private int scoreDownStep = 50;

	/// <summary>
	/// Points drained but not yet converted; every full score2Diamond becomes one diamond.
	/// </summary>
	private int decScore;

	/// <summary>
	/// Points per diamond in the countdown: 400, or less when the SKILL_ID_5_BILL_ADD_1 skill
	/// lowers it in showGameOver.
	/// </summary>
	private int score2Diamond = 400;

	/// <summary>
	/// Centre of the per-tick drain, set by showGameOver to score / steps and never below 3.
	/// </summary>
	private int scoreDownBase;

	private int billDiamond;

	/// <summary>
	/// Score at death, shown again once the countdown reaches zero.
	/// </summary>
	private int oldScore;

	private float lastJumpTime;

	private float dt;

	/// <summary>
	/// Chain state of the player's last jump: 0 plain, 1 first quick follow-up, 2 sustained chain.
	/// </summary>
	private int lastJumpMode;

	/// <summary>
	/// Speed factor set in restart from SKILL_ID_4_SPEED_1; a skill value of 20 gives 0.8, and no
	/// skill gives 1.
	/// </summary>
	public static float spdpct = 1f;

	private float pct = 1f;

	public bool needGuide;

	[SerializeField]
	private GameObject recPanel;

	/// <summary>
	/// Tutorial progress within the current road; every player jump resets it to 0.
	/// </summary>
	private int guideStep;

	/// <summary>
	/// Shows the rain scene when DEF.randomInt(0, 100) returns below 20, otherwise the sun scene.
	/// It then puts the camera in its menu pose, sets state 0 and refreshes the best-score label.
	/// </summary>
	private void changeStateMenu()
	{
		ADManager.showInsertAD();
		if (DEF.randomInt(0f, 100f) < 20)
		{
			sunDay.gameObject.SetActive(false);
			rainDay.gameObject.SetActive(true);
		}
		else
		{
			sunDay.gameObject.SetActive(true);
			rainDay.gameObject.SetActive(false);
		}
		Camera.main.transform.position = new Vector3(0f, 10f, 15f);
		Camera.main.transform.rotation = Quaternion.Euler(new Vector3(35f, 0f, 0f));
		gameStatus = 0;
		gameUI.SetActive(false);
		menuUI.SetActive(true);
		tmaxScore.text = scoreManager.getMaxScore() + string.Empty;
		hideHitRecord();
	}

	/// <summary>
	/// Moves the camera to the play view and sets state 1, so that FixedUpdate starts driving the
	/// dino.
	/// </summary>
	public void changeStateGame()
	{
		EventManager.startScoreGame();
		Camera.main.transform.position = new Vector3(14f, 28f, -10f);
		Camera.main.transform.rotation = Quaternion.Euler(new Vector3(55f, -35f, 0f));
		gameStatus = 1;
		gameUI.SetActive(true);
		menuUI.SetActive(false);
	}

	/// <summary>
	/// initData only checks whether the "guide" key exists, so storing any value here turns the
	/// tutorial off on later launches.
	/// </summary>
	public void guideOver()
	{
		PlayerPrefs.SetInt("guide", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Each missing preference gets a default. A missing "Diamond" key also turns the tutorial on.
	/// A missing "CurDinoId" key leaves curDinoId at 0.
	/// </summary>
	private void initData()
	{
		DinoModelManager.init();
		if (!PlayerPrefs.HasKey("guide"))
		{
			needGuide = true;
		}
		if (!PlayerPrefs.HasKey("Diamond"))
		{
			diamond = 100;
			PlayerPrefs.SetInt("Diamond", diamond);
			needGuide = true;
		}
		else
		{
			diamond = PlayerPrefs.GetInt("Diamond");
		}
		if (!PlayerPrefs.HasKey("DiamondRoad"))
		{
			diamondRoad = 4;
			PlayerPrefs.SetInt("DiamondRoad", diamondRoad);
		}
		else
		{
			diamondRoad = PlayerPrefs.GetInt("DiamondRoad");
		}
		if (!PlayerPrefs.HasKey("CurDinoId"))
		{
			PlayerPrefs.SetInt("CurDinoId", 0);
		}
		else
		{
			curDinoId = PlayerPrefs.GetInt("CurDinoId");
		}
		if (!PlayerPrefs.HasKey("dinoList"))
		{
			PlayerPrefs.SetString("dinoList", "0");
			dinoLockMap.Add(0, new DinoInfo(0, 1, 0));
		}
		else
		{
			// "0,3:2:50," yields dino 0 at level 1 with 0 exp and dino 3 at level 2 with 50 exp.
			// The empty text after the trailing comma is skipped, and for a repeated id the first
			// entry wins.
			foreach (string entry in PlayerPrefs.GetString("dinoList").Split(','))
			{
				if (entry.Length <= 0)
				{
					continue;
				}
				string[] fields = entry.Split(':');
				if (fields.Length < 3)
				{
					int id = int.Parse(fields[0]);
					if (!dinoLockMap.ContainsKey(id))
					{
						dinoLockMap.Add(id, new DinoInfo(id, 1, 0));
					}
					continue;
				}
				int dinoId = int.Parse(fields[0]);
				if (!dinoLockMap.ContainsKey(dinoId))
				{
					dinoLockMap.Add(dinoId, new DinoInfo(dinoId, int.Parse(fields[1]), int.Parse(fields[2])));
				}
			}
		}
		// The saved current dino must be in dinoLockMap; the Dictionary indexer throws otherwise.
		curDinoInfo = dinoLockMap[curDinoId];
		PlayerPrefs.Save();
		// A zero amount skips the popup, sound and save, so this call only refreshes the diamond
		// label.
		addDiamond(0, -1);
		scoreManager.load();
	}

	public void updateDiamondRoad(int id)
	{
		diamondRoad = id;
		PlayerPrefs.SetInt("DiamondRoad", diamondRoad);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Refuses when the price exceeds the balance: with 150 diamonds and d = 200 it shows the
	/// message, returns false and changes nothing. Otherwise it deducts, persists and reports the
	/// spend.
	/// </summary>
	public bool costDiamond(int d, int eventId)
	{
		if (d > diamond)
		{
			PopupManager.showMsg(PopupManager.MSG_NOT_ENOUGH_DIAMOND);
			return false;
		}
		diamond -= d;
		tdiamond.text = diamond.ToString();
		PlayerPrefs.SetInt("Diamond", diamond);
		PlayerPrefs.Save();
		EventManager.costDiamondEvent(eventId, diamond, d);
		return true;
	}

	/// <summary>
	/// Saves the choice and rebuilds the run through restart, whose initDino reads curDinoId.
	/// </summary>
	public void changeDino(DinoModel model)
	{
		PlayerPrefs.SetInt("CurDinoId", model.id);
		PlayerPrefs.Save();
		curDinoId = model.id;
		headIcon.overrideSprite = Resources.Load("DinoHead/head" + model.id, typeof(Sprite)) as Sprite;
		restart();
		EventManager.selectDinoEvent(curDinoId);
	}

	/// <summary>
	/// Swaps only the visible model and refills hearts to model.maxHp. curDinoId and the saved
	/// choice stay unchanged; addHeart(0, maxHp) just redraws the icons.
	/// </summary>
	public void changeDinoModel(DinoModel model)
	{
		headIcon.overrideSprite = Resources.Load("DinoHead/head" + model.id, typeof(Sprite)) as Sprite;
		if (dino != null)
		{
			Destroy(dino.gameObject);
		}
		Object original = Resources.Load("Dino/Dino" + model.id, typeof(GameObject));
		// The prefab at "Dino/Dino" + id gets its DinoControl added at runtime.
		GameObject dinoObject = Instantiate(original) as GameObject;
		dinoObject.AddComponent<DinoControl>();
		dino = dinoObject.GetComponent<DinoControl>();
		dino.reset(model);
		heart = model.maxHp;
		addHeart(0, model.maxHp);
	}

	public void addExp(int exp)
	{
	}

	/// <summary>
	/// A new id starts at level 1 with 0 exp; the whole map is saved even when the id was already
	/// unlocked.
	/// </summary>
	public void unlockDino(int dinoId)
	{
		if (!dinoLockMap.ContainsKey(dinoId))
		{
			dinoLockMap.Add(dinoId, new DinoInfo(dinoId, 1, 0));
		}
		saveDinoInfo();
	}

	/// <summary>
	/// The map {0: level 1 exp 0, 3: level 2 exp 50} becomes "0:1:0,3:2:50,". initData skips the
	/// trailing empty entry when it reads this back.
	/// </summary>
	public void saveDinoInfo()
	{
		string text = string.Empty;
		foreach (DinoInfo info in dinoLockMap.Values)
		{
			text = text + info.id + ":" + info.level + ":" + info.exp + ",";
		}
		PlayerPrefs.SetString("dinoList", text);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Builds a fresh dino for curDinoId, mapping the model's spd, str and agi onto the run speed,
	/// jump height and jump speed.
	/// </summary>
	private void initDino()
	{
		if (dino != null)
		{
			Destroy(dino.gameObject);
		}
		curDinoInfo = dinoLockMap[curDinoId];
		dinoModel = DinoModelManager.getModel(curDinoId);
		Object original = Resources.Load("Dino/Dino" + curDinoId, typeof(GameObject));
		GameObject dinoObject = Instantiate(original) as GameObject;
		dinoObject.AddComponent<DinoControl>();
		dino = dinoObject.GetComponent<DinoControl>();
		dino.runSpeed = dinoModel.spd;
		dino.jumpHight = dinoModel.str;
		dino.jumpSpeed = dinoModel.agi;
	}

	private void Start()
	{
		EventManager.loginEvent();
		groundX = transform.position.x;
		groundZ = transform.position.z;
		ADManager = GetComponent<admobdemo>();
		ADManager.initAdmob();
		Application.targetFrameRate = 35;
		initData();
		inst = this;
		restart();
		changeStateMenu();
	}

	/// <summary>
	/// Keeps x and places this object groundZ + posz ahead, plus a random offset from
	/// DEF.randomInt(0, 25).
	/// </summary>
	public void setGround(float posz)
	{
		transform.position = new Vector3(groundX, 0f, posz + groundZ + DEF.randomInt(0f, 25f));
	}

	/// <summary>
	/// Returns to the menu, rebuilds the run and resets the experience info held by
	/// DinoModelManager.inst.
	/// </summary>
	public void restart2()
	{
		changeStateMenu();
		restart();
		DinoModelManager.inst.resetExpInfo();
	}

	/// <summary>
	/// Does nothing while the death countdown runs (showBill), so a restart during the countdown is
	/// ignored.
	/// </summary>
	public void restart()
	{
		if (!showBill)
		{
			transform.position = new Vector3(groundX, 0f, groundZ);
			diamondBill.SetActive(false);
			initDino();
			dino.reset(dinoModel);
			heart = dinoModel.maxHp;
			Road.MaxDiamonds = 2;
			Road.diamondRate = 10;
			maxRoads = 0;
			tcombo.enabled = false;
			combo = 0;
			addCombo(0);
			troad.text = "Road 0";
			score = 0;
			// Zero amounts only refresh the score label and redraw the hearts at the model's
			// maxHp. heart was just refilled, so addHeart's early return for a dead dino does not
			// apply.
			addScore(0, 0);
			addHeart(0, -1);
			dino.roadId = 0;
			if (DinoModelManager.inst != null)
			{
				float skillValue = DinoModelManager.inst.getSkillValue(curDinoInfo, dinoModel, DinoModel.SKILL_ID_4_SPEED_1);
				if (skillValue > 0f)
				{
					spdpct = 1f - skillValue * 0.01f;
				}
				else
				{
					spdpct = 1f;
				}
			}
			// The first call creates ten roads with ids 1 to 10. Later calls renumber the existing
			// roads from 1 upward, because maxRoads was just set to 0, in the Hashtable's
			// enumeration order.
			if (roadMap.Count == 0)
			{
				for (int i = 0; i < 10; i++)
				{
					initRoad();
				}
			}
			else
			{
				resetRoad();
			}
			refExpSlider();
			gameOverFlag.gameObject.SetActive(false);
			if (DinoModelManager.inst != null)
			{
				float skillValue = DinoModelManager.inst.getSkillValue(curDinoInfo, dinoModel, DinoModel.SKILL_ID_6_NOT_FEAR_REX);
				if (skillValue > 0f)
				{
					dino.fearTrex = false;
				}
			}
		}
	}

	private Vector3 getDinoXY()
	{
		return Camera.main.WorldToScreenPoint(dino.transform.position);
	}

	/// <summary>
	/// s is the change in hearts; a negative max means the model's maxHp. Once hearts reach zero
	/// every later call is ignored, so death is handled only once.
	/// </summary>
	public void addHeart(int s, int max)
	{
		if (max < 0)
		{
			max = dinoModel.maxHp;
		}
		if (heart <= 0)
		{
			return;
		}
		if (s > 0)
		{
			SoundManager.inst.play(SoundManager.SOUND_EAT);
		}
		else if (s < 0 && s + heart > 0)
		{
			SoundManager.inst.play(SoundManager.SOUND_HURT);
		}
		if (popHeart != null && s != 0)
		{
			Vector3 dinoXY = getDinoXY();
			popHeart.setValue(dinoXY.x, dinoXY.y, s);
		}
		heart += s;
		if (heart > max)
		{
			heart = max;
		}
		// With max 3 and heart 2, icons 0 and 1 are opaque, icon 2 is faded to 0.3 alpha, and any
		// icons from index 3 on are hidden.
		for (int i = 0; i < heartIcons.Length; i++)
		{
			Image image = heartIcons[i];
			if (i >= max)
			{
				image.gameObject.SetActive(false);
			}
			else
			{
				image.gameObject.SetActive(true);
			}
			if (i + 1 <= heart)
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, 1f);
			}
			else
			{
				image.color = new Color(image.color.r, image.color.g, image.color.b, 0.3f);
			}
		}
		if (heart > 0)
		{
			return;
		}
		// On death the score is first handed to the countdown, then recorded with the road
		// reached, and the experience earned is saved.
		SoundManager.inst.play(SoundManager.SOUND_DIE);
		dino.die();
		showGameOver();
		scoreManager.setScore(score, dino.roadId);
		saveDinoInfo();
	}

	public void addDiamond(int s, int id)
	{
		if (popDiamond != null && s != 0)
		{
			Vector3 dinoXY = getDinoXY();
			popDiamond.setValue(dinoXY.x, dinoXY.y, s);
		}
		diamond += s;
		tdiamond.text = diamond.ToString();
		// Only gains are persisted and reported; a negative s changes just the shown balance.
		if (s > 0)
		{
			SoundManager.inst.play(SoundManager.SOUND_EAT);
			PlayerPrefs.SetInt("Diamond", diamond);
			PlayerPrefs.Save();
			EventManager.getDiamondEvent();
		}
	}

	/// <summary>
	/// With s = 10 and a score skill of 20: scoreAdd = 10 + 2 = 12. At combo 3 the bonus is (int)(3
	/// * 0.1 * 10) = 3, and a combo skill of 50 raises it to 4, so score grows by 16. The combo
	/// bonus is never below 1 while combo &gt; 0.
	/// </summary>
	public void addScore(int s, int vtype)
	{
		if (s == 0)
		{
			tscore.text = score.ToString();
			return;
		}
		scoreAdd = s;
		float skillValue = DinoModelManager.inst.getSkillValue(curDinoInfo, dinoModel, DinoModel.SKILL_ID_1_MORE_SCORE_1);
		if (skillValue > 0f)
		{
			scoreAdd += (int)(skillValue * 0.01f * s);
		}
		comboScore = 0;
		if (combo > 0)
		{
			comboScore = (int)(combo * 0.1f * s);
			skillValue = DinoModelManager.inst.getSkillValue(curDinoInfo, dinoModel, DinoModel.SKILL_ID_3_COMBO_DOUBLE_1);
			if (skillValue > 0f)
			{
				comboScore += (int)(skillValue * 0.01f * comboScore);
			}
			if (comboScore < 1)
			{
				comboScore = 1;
			}
		}
		score += comboScore + scoreAdd;
		tscore.text = score.ToString();
		if (score > scoreManager.getMaxScore())
		{
			showHitRecord();
		}
		Vector3 dinoXY = getDinoXY();
		// vtype 0 and 1 pick their own popup; any other value uses the largest one.
		if (vtype == 0)
		{
			popScoreV0.setValueScore(dino.transform.position, scoreAdd, 1.4f, comboScore);
		}
		else if (vtype == 1)
		{
			popScoreV1.setValueScore(dino.transform.position, scoreAdd, 1.5f, comboScore);
		}
		else
		{
			popScoreV2.setValueScore(dino.transform.position, scoreAdd, 1.6f, comboScore);
		}
		// Experience uses the raw s without bonuses; a true result triggers the level-up popup.
		if (DinoModel.addExp(curDinoInfo, s))
		{
			popLevelUp.pop(dinoXY.x, dinoXY.y);
			SoundManager.inst.play(SoundManager.SOUND_EAT);
		}
		refExpSlider();
	}

	private void refExpSlider()
	{
		// At 30 exp with a level cap of 120, the slider shows 0.25 and the text reads "30/120".
		int levelMaxExp = DinoModel.getLevelMaxExp(curDinoInfo.level);
		expSlider.value = curDinoInfo.exp * 1f / levelMaxExp;
		expText.text = curDinoInfo.exp + "/" + levelMaxExp;
	}

	/// <summary>
	/// Runs on every scoring call once the score passes the best, turning the score green and
	/// flashing.
	/// </summary>
	private void showHitRecord()
	{
		tscore.color = Color.green;
		hitRecord = true;
		tscore.gameObject.GetComponent<Flash>().enabled = true;
	}

	private void hideHitRecord()
	{
		hitRecord = false;
		tscore.color = Color.white;
		tscore.gameObject.GetComponent<Flash>().enabled = false;
		tscore.gameObject.GetComponent<Flash>().restore();
	}

	/// <summary>
	/// A zero change does nothing. Any other change restarts the expiry timer and the font zoom,
	/// and the label is hidden when combo drops below 1.
	/// </summary>
	public void addCombo(int s)
	{
		if (s != 0)
		{
			lastComboTime = Time.time;
			combo += s;
			if (combo < 1)
			{
				tcombo.enabled = false;
			}
			else
			{
				tcombo.text = "Comob x " + combo;
				tcombo.enabled = true;
			}
			tcombo.fontSize = comboSize;
			startZoomIn = true;
		}
	}

	public void resetCombo()
	{
		addCombo(-combo);
	}

	/// <summary>
	/// With score 2000 and 400 points per diamond: steps = 60 + (1600 / 400) * 10 = 100 and
	/// scoreDownBase = 20. About 100 ticks then drain the score and grant 5 diamonds. A skill value
	/// of 25 lowers the rate to 300.
	/// </summary>
	private void showGameOver()
	{
		tcombo.enabled = false;
		float skillValue = DinoModelManager.inst.getSkillValue(curDinoInfo, dinoModel, DinoModel.SKILL_ID_5_BILL_ADD_1);
		if (skillValue > 0f)
		{
			score2Diamond = (int)(400f * (1f - skillValue * 0.01f));
		}
		else
		{
			score2Diamond = 400;
		}
		showBill = true;
		billDiamond = 0;
		int steps = 60;
		oldScore = score;
		if (score > score2Diamond)
		{
			steps += (score - score2Diamond) / score2Diamond * 10;
		}
		scoreDownBase = score / steps;
		if (scoreDownBase < 3)
		{
			scoreDownBase = 3;
		}
	}

	private void FixedUpdate()
	{
		// Roads are stepped on every tick in both states.
		foreach (Road road in roadMap.Values)
		{
			road.fixedUpdate();
		}
		switch (gameStatus)
		{
		case 0:
			// The menu camera circles the dino by 0.2 degrees per tick while facing it.
			Camera.main.transform.RotateAround(dino.transform.position, new Vector3(0f, 1f, 0f), 0.2f);
			Camera.main.transform.LookAt(dino.transform.position);
			if (dino != null)
			{
				dino.playIdle();
			}
			break;
		case 1:
			dino.onUpdate();
			if (needGuide)
			{
				doGuide();
			}
			// The combo resets after comboDelay seconds without a new hit. Its label grows one
			// point per tick up to 40, then shrinks back to comboSize.
			if (combo > 0)
			{
				if (Time.time - lastComboTime > comboDelay)
				{
					resetCombo();
				}
				if (startZoomIn)
				{
					if (tcombo.fontSize < 40)
					{
						tcombo.fontSize++;
					}
					else
					{
						startZoomIn = false;
					}
				}
				else if (tcombo.fontSize > comboSize)
				{
					tcombo.fontSize--;
				}
			}
			if (showBill)
			{
				// Each step drains about scoreDownBase points; every score2Diamond drained grants one
				// diamond, and the remainder below that is discarded when the countdown ends.
				scoreDownStep = DEF.randomInt(scoreDownBase - 1, scoreDownBase + 1);
				if (score > scoreDownStep)
				{
					score -= scoreDownStep;
					decScore += scoreDownStep;
				}
				else
				{
					decScore += score;
					score = 0;
				}
				if (decScore >= score2Diamond)
				{
					decScore -= score2Diamond;
					diamond++;
					billDiamond++;
					tdiamond.text = diamond.ToString();
					txtDiamondBill.text = "+" + billDiamond;
					diamondBill.SetActive(true);
					SoundManager.inst.play(SoundManager.SOUND_EAT);
				}
				tscore.text = score.ToString();
				if (score == 0)
				{
					showBill = false;
					gameOverFlag.gameObject.SetActive(true);
					decScore = 0;
					tscore.text = oldScore.ToString();
				}
				// Diamonds are saved only on the tick the countdown ends, and only if any were
				// earned.
				if (billDiamond > 0 && !showBill)
				{
					PlayerPrefs.SetInt("Diamond", diamond);
					PlayerPrefs.Save();
					EventManager.getDiamondEvent();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Takes the player and NPC dinos alike, and moves the given dino onto its next road.
	/// </summary>
	public void startjump(DinoControl dino)
	{
		dino.roadId++;
		if (!dino.isNpc)
		{
			guideStep = 0;
			dt = Time.time - lastJumpTime;
			lastJumpTime = Time.time;
			// roadId 10 after a mode 1 jump with dt 1.0 gives mode 2 and addScore(15, 2). From
			// mode 2 with dt 1.4 neither chain test passes, so the jump falls back to mode 0.
			if (dt < 1.2f && lastJumpMode > 0)
			{
				lastJumpMode = 2;
				pct = 1.5f;
				inst.addScore((int)(dino.roadId * pct), 2);
				SoundManager.inst.play(SoundManager.SOUND_JUMP_0);
			}
			else if (dt < 1.6f && lastJumpMode == 0)
			{
				lastJumpMode = 1;
				pct = 1.2f;
				inst.addScore((int)(dino.roadId * pct), 1);
				SoundManager.inst.play(SoundManager.SOUND_JUMP_0);
			}
			else
			{
				lastJumpMode = 0;
				pct = 1f;
				inst.addScore(dino.roadId, 0);
				SoundManager.inst.play(SoundManager.SOUND_JUMP_0);
			}
			troad.text = "Road " + dino.roadId;
			if (dino.myRoad != null)
			{
				dino.myRoad.desFlag();
			}
			foreach (int key in roadMap.Keys)
			{
				Road road = (Road)roadMap[key];
				if (road.id == dino.roadId)
				{
					dino.myRoad = road;
				}
				// Roads more than three behind the player get the next id and move to the front,
				// so the pool size never changes.
				if (road.id < dino.roadId - 3)
				{
					maxRoads++;
					road.transform.position = new Vector3(0f, -0.3f, maxRoads * DEF.JumpLength);
					road.clear();
					road.id = maxRoads;
					road.init(maxRoads * DEF.JumpLength);
				}
			}
		}
		else
		{
			int maxRoadId = -10;
			foreach (int key in roadMap.Keys)
			{
				Road road = (Road)roadMap[key];
				if (maxRoadId < road.id)
				{
					maxRoadId = road.id;
				}
				if (road.id == dino.roadId)
				{
					dino.myRoad = road;
				}
				if (road.id == dino.roadId + 1)
				{
					dino.nextRoad = road;
				}
			}
			if (dino.roadId > maxRoadId)
			{
				dino.ondie = true;
				dino.dieTime = Time.time - 10f;
			}
		}
	}

	/// <summary>
	/// Creates a road with id maxRoads at z = maxRoads * DEF.JumpLength, stored under that id.
	/// </summary>
	private void initRoad()
	{
		maxRoads++;
		Vector3 position = new Vector3(0f, -0.3f, maxRoads * DEF.JumpLength);
		Transform roadTransform = Instantiate(roadPrefab, position, Quaternion.Euler(new Vector3(0f, 0f, 0f)));
		Road road = roadTransform.GetComponent<Road>();
		road.id = maxRoads;
		road.init(maxRoads * DEF.JumpLength);
		roadMap.Add(maxRoads, road);
	}

	private void resetRoad()
	{
		foreach (Road road in roadMap.Values)
		{
			maxRoads++;
			road.clear();
			road.id = maxRoads;
			road.transform.position = new Vector3(0f, -0.3f, maxRoads * DEF.JumpLength);
			road.init(maxRoads * DEF.JumpLength);
		}
	}

	public void showScoreList()
	{
		scoreManager.showScoreList();
	}

	/// <summary>
	/// During the tutorial, input goes to the GuideButton, which accepts it only when clickable;
	/// doGuide then moves the dino.
	/// </summary>
	public void left()
	{
		if (needGuide)
		{
			leftBtn.click();
		}
		else
		{
			dino.Left();
		}
	}

	public void right()
	{
		if (needGuide)
		{
			rightBtn.click();
		}
		else
		{
			dino.Right();
		}
	}

	public void jump()
	{
		if (needGuide)
		{
			jumpBtn.click();
		}
		else
		{
			dino.Jump();
		}
	}

	public void stop()
	{
		if (needGuide)
		{
			leftBtn.stop();
			rightBtn.stop();
		}
		else
		{
			dino.Stop();
		}
	}

	/// <summary>
	/// Toggles the recharge panel; in the menu state the menu is hidden while the panel is open.
	/// </summary>
	public void recharge()
	{
		recPanel.SetActive(!recPanel.activeSelf);
		if (gameStatus == 0)
		{
			if (recPanel.activeSelf)
			{
				menuUI.SetActive(false);
			}
			else
			{
				menuUI.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Starts the smallest store purchase and logs an attempt with value 1; recharge2 and recharge3
	/// use 5 and 25.
	/// </summary>
	public void recharge1()
	{
		Debug.Log("99");
		IABManager.Instance.PurchaseProduct("com.fennonix.md.p99");
		EventManager.tryRechargeEvent(1);
	}

	public void recharge2()
	{
		Debug.Log("499");
		IABManager.Instance.PurchaseProduct("com.fennonix.md.p499");
		EventManager.tryRechargeEvent(5);
	}

	public void recharge3()
	{
		Debug.Log("2499");
		IABManager.Instance.PurchaseProduct("com.fennonix.md.p2499");
		EventManager.tryRechargeEvent(25);
	}

	/// <summary>
	/// Known products grant 200, 1050 or 5500 diamonds; any other id grants nothing.
	/// </summary>
	public void rechargeSuccessful(string productId)
	{
		if (productId.Equals("com.fennonix.md.p99"))
		{
			EventManager.rechargeEvent(1);
			popRechargeDiamond(200);
		}
		if (productId.Equals("com.fennonix.md.p499"))
		{
			EventManager.rechargeEvent(5);
			popRechargeDiamond(1050);
		}
		if (productId.Equals("com.fennonix.md.p2499"))
		{
			popRechargeDiamond(5500);
			EventManager.rechargeEvent(25);
		}
	}

	/// <summary>
	/// Shows the popup at the screen centre and persists only positive amounts.
	/// </summary>
	public void popRechargeDiamond(int s)
	{
		if (popDiamond1 != null && s != 0)
		{
			popDiamond1.setValue(Screen.width / 2, Screen.height * 0.5f, s);
		}
		diamond += s;
		tdiamond.text = diamond.ToString();
		if (s > 0)
		{
			SoundManager.inst.play(SoundManager.SOUND_EAT);
			PlayerPrefs.SetInt("Diamond", diamond);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Road 0: hold right until x reaches 5, then jump. Road 1: hold right until x reaches 15, then
	/// jump. Road 2: move left to x 8, then press left (or the A key) together with jump; a lone
	/// jump press is discarded. Positions are clamped to the exact target x.
	/// </summary>
	private void doGuide()
	{
		if (dino.roadId == 0)
		{
			if (guideStep == 0)
			{
				rightBtn.clickAble = true;
				leftBtn.clickAble = false;
				jumpBtn.clickAble = false;
				if (rightBtn.onPress)
				{
					dino.Right();
				}
				else
				{
					dino.Stop();
				}
				if (dino.transform.position.x >= 5f)
				{
					dino.transform.position = new Vector3(5f, dino.transform.position.y, dino.transform.position.z);
					guideStep++;
					rightBtn.stop();
					dino.Stop();
				}
			}
			else
			{
				jumpBtn.clickAble = true;
				if (jumpBtn.onPress)
				{
					dino.Jump();
					jumpBtn.stop();
				}
			}
		}
		if (dino.roadId == 1)
		{
			if (guideStep == 0)
			{
				rightBtn.clickAble = true;
				if (rightBtn.onPress)
				{
					dino.Right();
				}
				else
				{
					dino.Stop();
				}
				if (dino.transform.position.x >= 15f)
				{
					dino.transform.position = new Vector3(15f, dino.transform.position.y, dino.transform.position.z);
					guideStep++;
					rightBtn.stop();
					dino.Stop();
				}
			}
			else if (guideStep == 1)
			{
				jumpBtn.clickAble = true;
				if (jumpBtn.onPress)
				{
					dino.Jump();
					jumpBtn.stop();
				}
			}
		}
		if (dino.roadId == 2)
		{
			if (guideStep == 0)
			{
				leftBtn.clickAble = true;
				if (leftBtn.onPress)
				{
					dino.Left();
				}
				else
				{
					dino.Stop();
				}
				if (dino.transform.position.x <= 8f)
				{
					dino.transform.position = new Vector3(8f, dino.transform.position.y, dino.transform.position.z);
					guideStep++;
					leftBtn.stop();
					dino.Stop();
				}
			}
			else if (guideStep == 1)
			{
				leftBtn.clickAble = true;
				jumpBtn.clickAble = true;
				if ((leftBtn.onPress || Input.GetKey(KeyCode.A)) && jumpBtn.onPress)
				{
					dino.Left();
					dino.Jump();
					leftBtn.stop();
					dino.Stop();
					jumpBtn.stop();
					guideStep++;
				}
				else if (jumpBtn.onPress)
				{
					jumpBtn.onPress = false;
				}
			}
			else if (guideStep == 2)
			{
				jumpBtn.clickAble = true;
				if (jumpBtn.onPress)
				{
					dino.Jump();
					jumpBtn.stop();
				}
			}
		}
		// Reaching road 3 ends the tutorial and stores its flag.
		if (dino.roadId == 3)
		{
			needGuide = false;
			guideOver();
		}
	}
}
