/*
 * On enable, picks one tint by gameManager.colIndexes[2] and writes it to every material in
 * destMats, changing all renderers sharing them.
 */
using UnityEngine;

public class MaterialAnimator : MonoBehaviour {

    public GameManager gameManager;
    public Material[] destMats;
    public Color[] targetColors;

    Color c;
    void OnEnable () {
        // 2 or 3 picks targetColors[1]; 0, 4, 5 or 6 picks targetColors[3]; other values such as 1
        // or 7 keep targetColors[0].
        c = targetColors[0];
        if (gameManager.colIndexes[2] > 1 && gameManager.colIndexes[2] < 4) {
            c = targetColors[1];
        } else if (gameManager.colIndexes[2] == 0 || gameManager.colIndexes[2] == 4 || gameManager.colIndexes[2] == 5 || gameManager.colIndexes[2] == 6) {
            c = targetColors[3];   
        }
        
        for (int i=0; i<destMats.Length; i++) {
            destMats[i].color = c;
        }
    }
}
