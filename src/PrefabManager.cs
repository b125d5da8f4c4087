/*
 * Acts as the scene's registry of prefabs, UI objects, colors and sprites, reached through the
 * static prefabManager that Awake sets. GameManager's pool setup reads these references in its own
 * Awake, so this Awake has to run first. It also keeps the saved high score in PlayerPrefs under
 * the key "score".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PrefabManager : MonoBehaviour
{
    [System.Serializable]
    public class ShipClass
    {
        public GameObject BatteringRam;
        public GameObject Catapult;
        public GameObject Fighter;
        public GameObject Flamethrower;
        public GameObject Long;
        public GameObject Medium;
        public GameObject Raft;
        public GameObject Short;
        public GameObject Sloop;
        public GameObject Trebuchet;
        public GameObject Tank;
    }
    public static PrefabManager prefabManager;
    public GameObject bullet;

    public Joystick joystick;
    public GameObject cameraObje;
    [HideInInspector]
    public Camera cam;
    [Header("XP")]
    public GameObject smallXp;
    public GameObject shipXp;
    public GameObject mediumXp;
    public GameObject xpText;
    [Header("UI")]
    public GameObject upgradePanel;
    public GameObject shortUpgradePanel;
    public GameObject mediumUpgradePanel;
    public GameObject longUpgradePanel;
    public GameObject skillPanel;
    public GameObject menuCanvas;
    public GameObject inGameCanvas;
    public GameObject reloadObje;
    public Image levelProgress;
    public TextMeshProUGUI levelText;
    public RectTransform animationObje;
    public RectTransform scoreboard;
    public GameObject upgradeImage;
    public TextMeshProUGUI upgradeText;
    public TextMeshProUGUI highScore;

    [Header("Color")]
    public Color damageColor;
    public Color chargeColor;
    public Color healthColor;
    public Color speedColor;
    public Color rangeColor;
    public Color reloadColor;
    [Header("ScoreBoard")]
    public TextMeshProUGUI[] scoreBoardTexts;
    public TextMeshProUGUI playerNameText;
    [Header("Skill")]
    public Button DamageButton;
    public Image[] Damage;
    public Button ChargeButton;
    public Image[] Charge;
    public Button HealthButton;
    public Image[] Health;
    public Button SpeedButton;
    public Image[] Speed;
    public Button RangeButton;
    public Image[] Range;
    public Button ReloadButton;
    public Image[] Reload;
    public Sprite ActiveSprite;
    public Sprite PasiveSprite;
    [Header("Player")]
    public GameObject player;
    [Header("ShipClass")]
    public ShipClass shipClass;
    [Header("Ocean")]
    public GameObject ocean;
    [Header("Particle")]
    public GameObject waterSplash;
    public GameObject destruction;
    public GameObject damaged;
    public GameObject deadShipSplash;
    [Header("ShipSprite")]
    public GameObject shipHealthBar;
    [Header("State")]
    public State lookState;
    public State remain;



    private void Awake()
    {
        prefabManager = this;
        cam = cameraObje.GetComponent<Camera>();
        // Calling with 0 creates the "score" key on first launch and shows the current best.
        HighScoreSave(0);
    }
    /// <summary>
    /// Stores xp scaled by 100/9.4, and only when it beats the saved value. For example, xp 94
    /// stores 1000 and shows "1000", while xp 188 stores 2000 and shows "2.0k".
    /// </summary>
    public void HighScoreSave(float xp)
    {
        if (!PlayerPrefs.HasKey("score"))
        {
            PlayerPrefs.SetFloat("score",xp*100/9.4f);
        }
        else if (PlayerPrefs.GetFloat("score") < xp * 100 / 9.4f)
        {
            PlayerPrefs.SetFloat("score", xp * 100 / 9.4f);
        }
        highScore.text = LeaderBoardManager.ScoreK((int)PlayerPrefs.GetFloat("score"));
    }
}
