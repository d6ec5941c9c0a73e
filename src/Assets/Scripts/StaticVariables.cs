/*
 * Carries the chosen sprite from SelectSprite to LoadingPixels across scene loads.
 */
using UnityEngine;

public static class StaticVariables {
    public static Sprite SpriteToLoad;
}
