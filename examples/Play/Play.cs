// Does the engine's part: builds the scenes, reads the player's actions, prints the screen.
using StbImageSharp;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Play {
    public static PictureGrayscale menu;
    public static SelectSprite select;
    public static Button play, back;
    public static LoadingPixels draw;
    static Texture2D picture;

    /// <summary>
    /// Each file becomes a sprite named after it without its extension; then each console line is
    /// acted on and the screen printed, until ReadLine returns null at end of input.
    /// </summary>
    public static void Main(string[] files) {
        Start(files.Select(file => {
            var image = ImageResult.FromMemory(File.ReadAllBytes(file), ColorComponents.RedGreenBlueAlpha);
            var sprite = new Sprite { name = Path.GetFileNameWithoutExtension(file), texture = new(image.Width, image.Height) };
            var c = image.Data.Select(b => b / 255f).ToArray();
            // Decoded rows run top to bottom but texture y counts up from the bottom, so rows
            // flip: in a 4 by 2 image, i = 16 is pixel 4 and lands at (0, 0).
            for (int i = 0; i < c.Length; i += 4) sprite.texture.SetPixel(i / 4 % image.Width, image.Height - 1 - i / 4 / image.Width, new(c[i], c[i + 1], c[i + 2], c[i + 3]));
            return sprite;
        }).ToArray());
        // The empty first action matches no command, so the first print shows the opening screen.
        for (var action = ""; action != null; action = Console.ReadLine()) {
            Act(action);
            Console.WriteLine(Show());
        }
    }

    static Transform Child(Transform parent, params Type[] components) {
        var child = new GameObject("", components).transform;
        child.SetParent(parent);
        return child;
    }

    /// <summary>
    /// T goes first so GetComponent finds it; a Transform type replaces the default transform, so
    /// New&lt;RectTransform&gt; returns the object's own transform.
    /// </summary>
    static T New<T>(Transform parent = null, params Type[] more) => Child(parent, more.Prepend(typeof(T)).ToArray()).GetComponent<T>();
    /// <summary>
    /// The stub Animator calls the named method a frame after the trigger, on each MonoBehaviour of
    /// its object.
    /// </summary>
    static RuntimeAnimatorController Clip(string trigger, string method) => new() { clips = { [trigger] = method } };

    public static void Start(Sprite[] pictures) {
        // assets: in no scene
        var numbers = Enumerable.Range(1, 99).Select(n => new Sprite { name = n + "" }).ToArray();
        // The collider makes a pixel hittable by Physics.Raycast, and the child renderer's sprite
        // name is what Show prints per cell. A scene load clears the loop's object list, so these
        // originals drop out of raycasts and updates yet stay usable.
        var pixel = Child(null, typeof(SpriteRenderer), typeof(BoxCollider));
        Child(pixel, typeof(SpriteRenderer));
        var entry = Child(null, typeof(Button), typeof(Animator));
        var swatch = Child(entry, typeof(Image));
        Child(swatch, typeof(Image));
        // The innermost image here is the fill that Show reads through the swatch's second child.
        Child(Child(Child(swatch), typeof(Image)), typeof(Image));

        SceneManager.scenes["Menu"] = () => {
            draw = null;
            menu = New<PictureGrayscale>();
            menu.PictureContent = Child(null);
            // Buttons follow picture order, so pick n clicks picture n.
            foreach (var sprite in pictures) New<Image>(Child(Child(menu.PictureContent, typeof(Button)))).sprite = sprite;
            select = New<SelectSprite>(null, typeof(Animator));
            select.GetComponent<Animator>().runtimeAnimatorController = Clip("SetLoadAnimation", "LandScene");
            select.SelectedImage = menu.SelectedImage = New<Image>();
            select.LoadingText = New<TextMeshProUGUI>();
            (play = New<Button>()).onClick.AddListener(select.PlayWithCurrentSprite);
            (back = New<Button>()).onClick.AddListener(select.BackToNormal);
        };

        SceneManager.scenes["Draw"] = () => {
            picture = StaticVariables.SpriteToLoad?.texture ?? new(0, 0);
            var coloring = New<Coloring>(null, typeof(Camera), typeof(CameraMovement));
            // For a 4 by 2 picture the camera sits over (2, 1) with size 4, the longer side.
            coloring.transform.position = new(picture.width / 2f, picture.height / 2f, -10);
            coloring.GetComponent<Camera>().orthographicSize = Math.Max(picture.width, picture.height);
            draw = New<LoadingPixels>(null, typeof(Animator));
            draw.GetComponent<Animator>().runtimeAnimatorController = Clip("TriggerFinished", "FinishedAnimation");
            draw.Progress = New<TextMeshProUGUI>(draw.transform);
            Child(draw.transform);
            draw.animator = Clip("LoadTrigger", "CompleteScene");
            draw.left = new();
            // The pixels' parent stays at the origin, so Show can index cells by local x and y.
            draw.pixelsTransform = Child(null);
            coloring.colorsTransform = draw.colorTransform = New<RectTransform>();
            (draw.coloring, coloring.loadingPixels) = (coloring, draw);
            (draw.originalSprite, draw.originalColor, draw.numbers) = (pixel.gameObject, entry.gameObject, numbers);
        };

        SceneManager.LoadSceneAsync("Menu");
        PlayerLoop.Run();
    }

    static void Click(Component button) => button.GetComponent<Button>().onClick.Invoke();

    public static void Act(string action) {
        var word = action.Split(' ');
        var n = word.Skip(1).Select(float.Parse).ToArray();
        switch (word[0]) {
            case "pick": Click(menu.PictureContent.GetChild((int)n[0] - 1)); break;
            case "play": Click(play); break;
            case "back": Click(back); break;
            case "color": Click(draw.colorTransform.GetChild((int)n[0] - 1)); break;
            case "paint":
                // With the camera at (2, 1) and size 4, paint 2 0 gives screen point (960, 405).
                Input.mousePosition = draw.coloring.GetComponent<Camera>().WorldToScreenPoint(draw.pixelsTransform.position + new Vector3(n[0], n[1], 0));
                Input.buttons[0] = true;
                break;
            case "pan":
                Input.mousePosition += new Vector3(n[0], n[1], 0);
                Input.buttons[2] = true;
                break;
            case "zoom": Input.scrollWheel = n[0]; break;
        }
        // Input is cleared after the first frame, so each command acts for one frame.
        PlayerLoop.Run();
    }

    public static string Show() {
        // Animator flags print as pairs such as [GoingBack, False].
        if (draw == null) return $"{menu.SelectedImage.sprite?.name} | {select.LoadingText.text} | {string.Join("", select.GetComponent<Animator>().bools)}";
        var text = $"{draw.Progress.text}, shown {draw.Progress.gameObject.activeSelf} | camera {draw.coloring.transform.position} size {draw.coloring.GetComponent<Camera>().orthographicSize}";
        foreach (Transform entry in draw.colorTransform) {
            var swatch = entry.GetChild(0);
            text += $"\n{swatch.GetChild(0).GetComponent<Image>().sprite.name}: {swatch.GetComponent<Image>().color} fill {swatch.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().fillAmount} {string.Join("", entry.GetComponent<Animator>().bools)}";
        }
        var cells = new string[picture.width, picture.height];
        // A pixel without its number child prints #; cells with no pixel print blank.
        foreach (Transform p in draw.pixelsTransform) cells[(int)p.localPosition.x, (int)p.localPosition.y] = p.childCount > 0 ? p.GetChild(0).GetComponent<SpriteRenderer>().sprite.name : "#";
        // Rows print top first, each cell right-aligned in three characters.
        for (int y = picture.height; y-- > 0;) text += "\n" + string.Concat(Enumerable.Range(0, picture.width).Select(x => $"{cells[x, y],3}"));
        return text;
    }
}
