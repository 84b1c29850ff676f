/*
 * Shows the eye visual for eyeIndex inside a gift button, with its localized name and price.
 * OnEnable borrows the visual from a pool and parents it to eyeContainer, and OnDisable returns
 * it, so eyeIndex must be set before the object is enabled. For eye 8, a spring joint is moved out
 * of the visual while shown and put back on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GiftEyeController : MonoBehaviour {

    public int eyeIndex = 1;
    public PoolController visualPool;

    public CharacterStoreLayout characterStore;

    public Transform eyeContainer;
    public Text eyeNameText;
    public TextMesh eyePriceText;

    private Transform eyeTransform;
    private Transform springTransform;
    private EyeController eyeController;
    public CharacterAudioController characterAudio;
    public bool shouldPlayEyeSound = false;

    public Transform hiddenEyePos;

    public Vector3 m_dstEyeScale = new Vector3(2, 2, 2);


    void OnEnable() {
        // Looks the visual up by the name "EyeVisual " plus the index, so the pool must hold an
        // object with that name.
        eyeTransform = visualPool.GetTransformWithName("EyeVisual " + eyeIndex.ToString());
        eyeTransform.position = eyeContainer.position;
        eyeTransform.SetParent(eyeContainer);

        eyeTransform.localScale = m_dstEyeScale;
        if (eyeIndex == 8) {
            // The spring joint is detached from the visual and made to follow the container.
            springTransform = eyeTransform.GetChild(0).FindChild("PlayerEyeJoint 0");
            springTransform.GetComponent<SpringEyeBaseJoint>().target = eyeContainer;
            springTransform.parent = null;
        }

        eyeController = eyeTransform.GetChild(0).GetComponent<EyeController>();
        eyeController.OpenTheEye();

        //Localized Strings
        Dictionary<string, string> languageDictionary = LocalizationManager.Instance.LanguageDictionary();

        // Names are stored upper-cased as dictionary keys, with "BASIC" as the default. An
        // untranslated name is shown as it is.
        string eyeNameInEngish = PlayerPrefs.GetString("VisualName" + eyeIndex, "Basic").ToUpper();
        eyeNameText.text = (languageDictionary.ContainsKey(eyeNameInEngish)) ? languageDictionary[eyeNameInEngish] : eyeNameInEngish;
        if (eyePriceText != null)
            eyePriceText.text = PlayerPrefs.GetInt("VisualPrice" + eyeIndex, 100).ToString() + string.Format(" {0}",
                                                (languageDictionary.ContainsKey("COINS")) ? languageDictionary["COINS"] : "coins");
        if (shouldPlayEyeSound)
            characterAudio.PlayCharacterSound(eyeIndex);
    }

    void OnDisable() {
        // The joint is moved back under the visual at the visual's position and retargeted to
        // hiddenEyePos before the visual returns to the pool.
        if (springTransform != null) {
            springTransform.position = eyeTransform.position;
            springTransform.parent = eyeTransform.GetChild(0);
            springTransform.GetComponent<SpringEyeBaseJoint>().target = hiddenEyePos;
            springTransform = null;
        }
        if (visualPool != null)
            visualPool.AddTransform(eyeTransform);
        eyeTransform = null;
        eyeController = null;
    }

    public void BuyThisEye() {
        // Unlocking is delegated to the character store with this eye's index.
        characterStore.UnlockCharacter(eyeIndex, true);
    }
}
