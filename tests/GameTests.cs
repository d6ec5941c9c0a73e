/*
 * xUnit tests drive the game through Play's text commands and check Show's output and the built
 * objects. Each test gets a fresh instance, whose constructor paints a 4 by 2 picture, restarts
 * the engine on it and picks it in the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests { // one class: the tests share the engine's static state
    static readonly Color Red = new(1, 0, 0, 1), Green = new(0, 1, 0, 1), Blue = new(0, 0, 1, 1), Grey = new(1 / 3f, 1 / 3f, 1 / 3f, 1);
    /// <summary>
    /// Unset pixels keep the default colour, whose alpha is 0.
    /// </summary>
    readonly Sprite picture = new() { texture = new(4, 2) };

    public GameTests() { // columns: none, red red, blue green, green none
        foreach (var (x, y, c) in new[] { (1, 0, Red), (1, 1, Red), (2, 0, Blue), (2, 1, Green), (3, 0, Green) }) picture.texture.SetPixel(x, y, c);
        Start(new[] { picture });
        Act("pick 1");
    }

    [Fact]
    public void MenuShowsGreyPicturesAndPicksOneInItsColours() {
        var shown = menu.PictureContent.GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite.texture;
        Assert.Equal((Grey, 0f), (shown.GetPixel(2, 1), shown.GetPixel(0, 1).a));
        Assert.Same(picture, menu.SelectedImage.sprite);
        Act("back");
        Assert.False(select.GetComponent<Animator>().bools["GoingBack"]);
    }

    [Fact]
    public void PlayAnimatesThenLoadsDrawWithThePickedPicture() {
        play.onClick.Invoke();
        Assert.Equal("Loading 0%", select.LoadingText.text);
        PlayerLoop.Run();
        Assert.NotNull(draw);
        Assert.Same(picture, StaticVariables.SpriteToLoad);
    }

    [Fact]
    public void DrawLoadsGreyPixelsNumberedByColour() {
        Act("play");
        Assert.StartsWith("Loading 100%, shown False", Show());
        // Reading bottom-up: red is 1, blue 2 and green 3, the order of the colour entries checked
        // below.
        Assert.EndsWith("     1  3   \n     1  2  3", Show());
        Assert.False(draw.transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(Grey, draw.pixelsTransform.GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(new[] { Red, Blue, Green }, draw.colorTransform.Cast<Transform>().Select(e => e.GetChild(0).GetComponent<Image>().color));
        // Two red, one blue and two green pixels.
        Assert.Equal(new[] { 2, 1, 2 }, draw.coloring.left);
    }

    [Fact]
    public void PaintingByNumberColoursPixelsUntilThePictureIsDone() {
        foreach (var action in "play,color 1,paint 2 0,paint 1 0".Split(',')) Act(action);
        // Painting red at (1, 0) drops its number; painting the blue cell (2, 0) with red leaves
        // it 2.
        Assert.EndsWith("     1  3   \n     #  2  3", Show());
        // One of the two red pixels is done, so the fill is half.
        Assert.Contains("fill 0.5 [IsSelected, True]", Show());
        Assert.Equal(Red, draw.pixelsTransform.GetChild(0).GetComponent<SpriteRenderer>().color);
        var done = draw;
        // The rest are painted with matching colours, finishing all five pixels.
        foreach (var action in "paint 1 1,color 2,paint 2 0,color 3,paint 2 1,paint 3 0".Split(',')) Act(action);
        Assert.Single(done.gameObject.components.OfType<Animator>());
        Assert.NotSame(done, draw);
    }

    [Fact]
    public void CameraPansAgainstTheDragAndZooms() {
        Act("play");
        var camera = draw.coloring.GetComponent<Camera>();
        var (start, size) = (camera.transform.position, camera.orthographicSize);
        Act("pan 70 0");
        // With size 4 the expected shift is 0.8 units left for a 70-pixel drag right, and zoom 0.5
        // expects size 2.4.
        Assert.Equal(start.x - size / 5, camera.transform.position.x, 4);
        Act("zoom 0.5");
        Assert.Equal(size * .6f, camera.orthographicSize, 4);
    }
}
