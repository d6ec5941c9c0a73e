/*
 * Turns the chosen sprite into a grid of gray pixel objects and builds a palette button for each
 * distinct opaque color, counting how many pixels use each one. A coroutine walks the texture one
 * column per frame, moving the loading text from 50% toward 100%. It then hands the colors and
 * counts to Coloring. Coloring calls CompletedColoring once painting is done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class LoadingPixels : MonoBehaviour {
    public GameObject originalSprite;
    public GameObject originalColor;
    public Transform pixelsTransform;
    public RectTransform colorTransform;
    public Coloring coloring;
    public TextMeshProUGUI Progress;
    public List<Color> pixelColors;
    public List<int> left;
    public Sprite[] numbers;
    public RuntimeAnimatorController animator;
    public Sprite temp;

    private void LoadPictureTexture(Texture2D texture) {
        pixelColors = new List<Color>();

        StartCoroutine(LoadSpriteVisual());

        // Only pixels with alpha exactly 1 become objects, placed at local position (x, y), so one
        // texture pixel is one world unit.
        IEnumerator LoadSpriteVisual() {
            float loadCount = 0;
            for (int x = 0; x < texture.width; x++) {
                //Go through each Sprite pixel by pixel
                for (int y = 0; y < texture.height; y++) {
                    Color pixelColor = texture.GetPixel(x, y);

                    if (pixelColor.a == 1) { //if color worthwile
                        GameObject currPixel = Instantiate(originalSprite, pixelsTransform);
                        currPixel.GetComponent<SpriteRenderer>().color = toGrayScaleColor(pixelColor);
                        currPixel.transform.localPosition = new Vector3(x, y, 0);
                        // loadCount counts every pixel visited, transparent ones too. For a 32x32
                        // texture after 512 pixels: 512 / 1024 * 50 = 25, shown as 75%.
                        Progress.text = "Loading " + (50 + Mathf.RoundToInt((loadCount / (texture.width * texture.height)) * 50)) + "%";

                        //Spawn Colors
                        if (pixelColors.Find(c => c == pixelColor) != pixelColor) {
                            pixelColors.Add(pixelColor);
                            // left grows in step with pixelColors, so one index names both a color
                            // and its pixel count.
                            left.Add(0);
                            GameObject newColor = Instantiate(originalColor, colorTransform);
                            // The palette content widens by 250 units for each color.
                            colorTransform.sizeDelta = new Vector2(pixelColors.Count * 250, 0);
                            newColor.transform.GetChild(0).GetComponent<Image>().color = pixelColor;
                            // The palette number comes from numbers at the color's index, so
                            // numbers needs at least one sprite per distinct color.
                            newColor.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = numbers[pixelColors.Count - 1];
                            newColor.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Image>().color = pixelColor;
                            //Make Color do the stuff
                            int colorIndex = pixelColors.Count - 1;
                            newColor.GetComponent<Button>().onClick.AddListener(() => {
                                coloring.SetSelected(colorIndex);
                            });
                        }
                        currPixel.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = numbers[pixelColors.IndexOf(pixelColor)];
                        left[pixelColors.IndexOf(pixelColor)]++;
                    }
                    loadCount++;
                }
                // Yielding after each column spreads the work over frames so the progress text can
                // redraw.
                yield return new WaitForEndOfFrame();
            }
            Progress.text = "Loading 100%";
            GetComponent<Animator>().SetTrigger("TriggerFinished");
            // Coloring gets array copies, and colored starts at zero for each color.
            coloring.colors = pixelColors.ToArray();
            coloring.left = left.ToArray();
            coloring.colored = new int[left.Count];
        }

    }

    /// <summary>
    /// Averages the three channels and keeps alpha: (0.9, 0.3, 0.0) gives 0.4.
    /// </summary>
    public Color toGrayScaleColor(Color originalColor) {
        float colorAmount = (originalColor.r + originalColor.g + originalColor.b) / 3F;
        return new Color(colorAmount, colorAmount, colorAmount, originalColor.a);
    }

    // Start is called before the first frame update
    void Start() {
        // A sprite set in temp replaces whatever the selection scene stored.
        if (temp != null) {
            StaticVariables.SpriteToLoad = temp;
        }
        LoadPictureTexture(StaticVariables.SpriteToLoad.texture);
    }

    public void FinishedAnimation() {
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        // The Animator is removed here, so CompletedColoring adds a new one.
        Destroy(GetComponent<Animator>());
        StartCoroutine(wait(0.3F));

        // After 0.3 seconds, the first child is moved to (960, 125, 0).
        IEnumerator wait(float time) {
            yield return new WaitForSeconds(time);
            transform.GetChild(0).position = new Vector3(960, 125, 0);
        }
    }

    /// <summary>
    /// Reloads the Draw scene and reports its progress on the first child's text.
    /// </summary>
    public void CompleteScene() {
        transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Loading 0%";
        AsyncOperation LoadingAsync = SceneManager.LoadSceneAsync("Draw");

        StartCoroutine(onLoading());

        IEnumerator onLoading() {
            while (!LoadingAsync.isDone) {
                // Load progress is scaled by 0.9 before clamping: progress 0.5 shows 45%.
                transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Loading " + Mathf.RoundToInt(Mathf.Clamp01(LoadingAsync.progress * 0.9f) * 100).ToString() + "%";
                yield return null;
            }
        }
    }

    public void CompletedColoring() {
        Animator newAnimator = gameObject.AddComponent<Animator>();

        StartCoroutine(changeScene(0.3F));

        // The controller is set 0.3 seconds after the Animator is added, and the trigger fires 0.2
        // seconds later.
        IEnumerator changeScene(float time) {
            yield return new WaitForSeconds(time);
            newAnimator.runtimeAnimatorController = animator;
            yield return new WaitForSeconds(0.2F);
            newAnimator.SetTrigger("LoadTrigger");
        }
    }
}
