/*
 * Localizes and colors the HUD texts once per instance, then eases the HUD between a hidden
 * position and an in-game position. The in-game position is set by ActivateGameHud and left by
 * DeactivateHud. While the HUD is in game, the coin and score texts follow GameManager each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDController : MonoBehaviour {

    private Vector3[] hudPositions;
    /// <summary>
    /// 0 is the hidden position and 1 is the in-game position. IsGameHudActive tests for 1.
    /// </summary>
    private int hudGamePositionIndex;
    public float hudAnimSpeed = 5;

    public Transform gameHudParent;

    public TextMesh[] textsToLocalize;
    /// <summary>
    /// Parallel to textsToLocalize. Each value is cast to an index into textMats, so it must be at
    /// least as long.
    /// </summary>
    public GameSide[] textTypes;
    private Material[] textMats;

    public TextMesh coinsNumber;
    public TextMesh scoreNumber;

    public float hudTextsDefaultSize;
    public Vector3[] hudTextIpadOffsets;

    private bool languageApplied = false;

    void Awake() {
        bool useDefaultFont         = LocalizationManager.Instance.UseDefaultFont;
        float defaultFontScale      = LocalizationManager.Instance.DefaultFontScale;

        // The flag is per instance, so each new HUD localizes its own texts and fills textMats once.
        if (!languageApplied) {
            Font arial                                  = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            Dictionary<string, string> languageDictionary = LocalizationManager.Instance.LanguageDictionary();
            for (int i = 0; i < textsToLocalize.Length; ++i) {
                TextMesh text       = textsToLocalize[i];
                string textToLocalize = text.text.ToUpper();
                if (languageDictionary.ContainsKey(textToLocalize))
                    text.text = languageDictionary[textToLocalize];

                if (useDefaultFont) {
                    text.font                   = null;
                    // With the default font, the first four texts get a fixed size, and the rest
                    // are scaled by the font scale times 0.9. Size 40 with scale 0.8 gives 28.8,
                    // which truncates to 28.
                    if (i < 4)
                      text.fontSize = (int)hudTextsDefaultSize;
                    else
                        text.fontSize               = (int)(text.fontSize * defaultFontScale * 0.9f);
                    text.GetComponent<MeshRenderer>().material = arial.material;
                    text.lineSpacing                = 1;
                }
            }

            // Needs a GameManager in the scene when Awake runs.
            textMats = FindObjectOfType<GameManager>().textMaterials;

            languageApplied = true;
        }
        

        // Runs in Awake so hudPositions exists before Start and the first Update read it.
        Init();
    }

    void Init() {
        hudPositions = new Vector3[2];
        hudPositions[0] = Vector3.forward * GameManager.frameSize.y * 0.5f;
        // The in-game position sits one player size lower along z than the hidden one.
        hudPositions[1] = Vector3.forward * (GameManager.frameSize.y * 0.5f - GameManager.playerSize);

        Vector3 bgPos = gameHudParent.GetChild(0).localPosition;
        // Pushes the first child, the background, half a player size along z.
        bgPos.z = GameManager.playerSize * 0.5f;
        gameHudParent.GetChild(0).localPosition = bgPos;
    }

    void Start() {
        transform.position = hudPositions[0];
    }

    public void UpdateTextColors() {
        if (LocalizationManager.Instance.UseDefaultFont) {
            for (int i = 0; i < textsToLocalize.Length; ++i) {
                int index = (int)textTypes[i];
                if (index < textMats.Length)
                    textsToLocalize[i].color = textMats[index].color;
            }
        }
        else {
            // Without the default font, only the first four texts are recolored. Indices beyond
            // textMats are skipped.
            for (int i = 0; i < 4; ++i) {
                int index = (int)textTypes[i];
                if (index < textMats.Length)
                    textsToLocalize[i].color = textMats[index].color;
            }
        }
        
    }

    void Update() {
        // Lerping by speed times deltaTime each frame eases toward the target without landing
        // exactly on it.
        gameHudParent.position = Vector3.Lerp(gameHudParent.position, hudPositions[hudGamePositionIndex], hudAnimSpeed * Time.deltaTime);
        if (IsGameHudActive()) {
            coinsNumber.text = GameManager.coins.ToString();
            scoreNumber.text = GameManager.score.ToString();
        }
    }

    public void ActivateGameHud() {
        hudGamePositionIndex = 1;
    }

    public void DeactivateHud() {
        hudGamePositionIndex = 0;
    }

    public bool IsGameHudActive() {
        return hudGamePositionIndex == 1;
    }
}
