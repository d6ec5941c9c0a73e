/*
 * Stores the selected sprite in StaticVariables, starts the load animation, and loads the Draw
 * scene. Its loading text covers 0–50%, and LoadingPixels continues from 50%.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class SelectSprite : MonoBehaviour {
    public Image SelectedImage;
    public TextMeshProUGUI LoadingText;

    private void Start() {
        QualitySettings.vSyncCount = 1;
    }

    public void PlayWithCurrentSprite() {
        StaticVariables.SpriteToLoad = SelectedImage.sprite;
        GetComponent<Animator>().SetTrigger("SetLoadAnimation");
        LoadingText.text = "Loading 0%";
    }
    public void BackToNormal() {
        GetComponent<Animator>().SetBool("GoingBack", false);
    }

    public void LandScene() {
        AsyncOperation LoadingAsync = SceneManager.LoadSceneAsync("Draw");

        StartCoroutine(onLoading());

        IEnumerator onLoading() {
            while (!LoadingAsync.isDone) {
                // Progress 0.6 gives 0.54 * 50 = 27%.
                LoadingText.text = ("Loading " + Mathf.RoundToInt(Mathf.Clamp01(LoadingAsync.progress * 0.9f) * 50).ToString() + "%");
                yield return null;
            }
        }
    }
}
