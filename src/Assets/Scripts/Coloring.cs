/*
 * Lets the player paint numbered pixels by holding the left mouse button over a pixel whose number
 * matches the selected palette entry. Each frame it updates every palette entry's remaining-fill
 * bar and selection animation. Once every color's painted count equals its total, it calls
 * LoadingPixels.CompletedColoring, only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Coloring : MonoBehaviour {
    public LoadingPixels loadingPixels;
    public Transform colorsTransform;
    Camera cam;
    int selected = -1;
    public Color[] colors;
    public int[] colored;
    public int[] left;
    bool Completed = false;

    void Start() {
        cam = this.GetComponent<Camera>();
    }

    public void SetSelected(int newSelected) {
        selected = newSelected;
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButton(0)) {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit rayHit;
            if (Physics.Raycast(ray, out rayHit, Mathf.Infinity)) {
                // The number child's sprite name must parse as an integer; palette index 0 matches
                // the name "1", so the selected index is offset by one.
                if (int.Parse(rayHit.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name) == selected + 1) {
                    rayHit.transform.GetComponent<SpriteRenderer>().color = colors[selected];
                    // Removing the number child and collider stops the same pixel being hit and
                    // counted again.
                    Destroy(rayHit.transform.GetChild(0).gameObject);
                    Destroy(rayHit.transform.GetComponent<BoxCollider>());
                    colored[selected]++;
                }
            }
        }
        int completeCount = 0;
        int colorCount = 0;
        for (int i = 0; i < colorsTransform.childCount; i++) {
            // The bar shows what remains: 3 of 12 pixels painted gives 1 - 0.25 = 0.75.
            colorsTransform.GetChild(i).GetChild(0).GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = 1f - Mathf.Clamp01((float)colored[i] / left[i]);
            colorsTransform.GetChild(i).GetComponent<Animator>().SetBool("IsSelected", i == selected);
            colorCount++;
            if (colored[i] == left[i]) {
                completeCount++;
            }
        }

        if (colored != null && completeCount == colorCount && !Completed) {
            //Complete Animation
            loadingPixels.CompletedColoring();
            Completed = true;
        }
    }
}
