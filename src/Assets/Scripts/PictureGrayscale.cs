/*
 * On Awake, replaces each picture thumbnail under PictureContent with a grayscale copy. Each
 * thumbnail's button then shows the original color sprite in SelectedImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PictureGrayscale : MonoBehaviour {
    public Transform PictureContent;
    public Image SelectedImage;

    void Awake() {
        if (PictureContent != null) {
            for (int i = 0; i < PictureContent.childCount; i++) {
                Image original = PictureContent.GetChild(i).GetChild(0).GetChild(0).GetComponent<Image>();
                // The color sprite is kept before replacement so a click can show it.
                Sprite picture = original.sprite;
                original.sprite = buildGrayscaleSprite(original.sprite);
                PictureContent.GetChild(i).GetComponent<Button>().onClick.AddListener(() => {
                    changeSpriteOfSelected(picture);
                });
            }
        } else {
            print("WTF is it null??");
        }
    }

    private void changeSpriteOfSelected(Sprite spr) {
        SelectedImage.sprite = spr;
    }

    /// <summary>
    /// Builds a new point-filtered texture of the same size, with each pixel set to the average of
    /// its RGB channels and alpha kept. Then wraps it in a sprite using the original rect and
    /// pivot.
    /// </summary>
    private Sprite buildGrayscaleSprite(Sprite original) {
        Texture2D textureOriginal = original.texture;
        textureOriginal.Apply();
        Texture2D grayscaleTexture = new Texture2D(textureOriginal.width, textureOriginal.height);
        grayscaleTexture.filterMode = FilterMode.Point;

        for (int x = 0; x < grayscaleTexture.width; x++) {
            for (int y = 0; y < grayscaleTexture.height; y++) {
                Color original_pixel = textureOriginal.GetPixel(x, y);
                float colorAmount = (original_pixel.r + original_pixel.g + original_pixel.b) / 3F;
                grayscaleTexture.SetPixel(x, y, new Color(colorAmount, colorAmount, colorAmount, original_pixel.a));
            }
        }
        grayscaleTexture.Apply();

        return Sprite.Create(grayscaleTexture, original.rect, original.pivot);
    }
}
