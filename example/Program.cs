// The start: plays the engine's part. It builds the scene's objects, attaches and wires the scripts,
// then reads lines from standard input (Object.Method [argument], wait SECONDS, pause, resume, quit)
// and prints the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // The x of each screen on MainPanel: the panel at -x shows that screen.
    const float Gallery = 540, Home = 1620, Camera = 2700, Scan = 3780, Ready = 4860, Result = 5940;

    /// <summary>
    /// The object registers itself in GameObject.all when it is constructed, so the creation order
    /// here is the order in which Show prints objects and the first frame runs Start. Parenting
    /// with worldPositionStays false keeps x and y as offsets from the parent.
    /// </summary>
    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.anchoredPosition = new Vector2(x, y);
        if (parent != null)
            gameObject.transform.SetParent(parent.transform, false);
        return gameObject;
    }

    static Text Label(string name, float x, float y, GameObject parent) => Make(name, x, y, parent).AddComponent<Text>();

    /// <summary>Starts the app anew: builds the scene and runs its first frame.</summary>
    public static void Build()
    {
        // Clears the scene of any earlier Build, so Find and Show see only the objects made below.
        Player.Reset();
        var parser = Make("InformationParser");
        parser.AddComponent<InfoParser>();
        Make("Ads").AddComponent<AdvertismentScript>();
        Make("Analytics").AddComponent<FlurryServiceScript>();
        // Starting at -Home puts the home screen in view.
        var panel = Make("MainPanel", -Home);
        var mover = panel.AddComponent<PanelMover>();

        Label("StartButton", Home, -200, panel);
        Label("OtherGamesButton", Home, -600, panel).gameObject.AddComponent<OpenOtherGames>();
        Make("PrivacyButton", Home, -800, panel).AddComponent<OpenPrivacy>();

        var cameraView = Make("CameraView", Camera, 0, panel);
        cameraView.transform.sizeDelta = new Vector2(640, 480);
        cameraView.AddComponent<RawImage>();
        cameraView.AddComponent<AspectRatioFitter>();
        mover.cl2 = cameraView.AddComponent<CameraLoader2>();
        Make("CameraButtons", Camera, -800, panel).AddComponent<ButtonsController>().camLoader = mover.cl2;

        var photoCam = Make("PhotoCam", Scan, 0, panel);
        photoCam.AddComponent<RawImage>();
        var scan = photoCam.AddComponent<ScanImageScript>();
        var scanBar = Make("ScanBar", Scan, 0, panel);
        scanBar.AddComponent<Image>().sprite = new Sprite { name = "scan bar" };
        scan.rt = scanBar.transform;
        scan.randomText = Label("RandomText", Scan, -700, panel);
        scan.percentageText = Label("PercentageText", Scan, -800, panel);
        var bar = Make("Bar", Scan, -900, panel);
        bar.AddComponent<Image>().sprite = new Sprite { name = "bar" };
        bar.AddComponent<BarScroller>();

        Make("FinalImage", Ready, 0, panel).AddComponent<RawImage>();
        Label("ScanReadyText", Ready, -600, panel);
        var getResult = Label("GetResultButton", Ready, -800, panel).gameObject.AddComponent<GetResultScript>();
        Make("FinalImage2", Result, 0, panel).AddComponent<RawImage>();
        Label("YourAgeText", Result, -600, panel);
        getResult.resultText = Label("ResultText", Result, -700, panel);

        var gallery = Make("PanelRes", Gallery, 0, panel);
        var images = gallery.AddComponent<LoadingResourcesImages>();
        images.panelParent = gallery;
        images.sButton = Make("InfoButton");
        images.sButton.AddComponent<Image>();
        images.sButton.AddComponent<OpenInfo>();
        var infoPanel = Label("InfoPanel", Gallery, 0, panel).gameObject;
        Make("CloseButton", 0, -900, infoPanel).AddComponent<CloseInfoPanel>().panel = infoPanel;
        // Hiding the panel after CloseButton was parented to it also hides the button, since
        // activeInHierarchy follows the parent chain. Show skips both, and no Update reaches them.
        infoPanel.SetActive(false);
        var results = Label("ResultsButton", Home, -400, panel).gameObject.AddComponent<GenerateResults>();
        results.infoPanel = infoPanel;
        results.ipars = parser;

        Make("Language").AddComponent<LanguageController>();
        // One frame runs every component's Start before Main prints the first screen.
        Player.Step();
    }

    /// <summary>Carries out one input line and returns the screen after it.</summary>
    public static string Execute(string line)
    {
        // A count of 2 keeps the rest of the line in one piece: "wait 1.5" gives ["wait", "1.5"],
        // and "A.B x y" passes the single argument "x y". So a method called this way takes at
        // most one argument.
        string[] words = line.Trim().Split(' ', 2);
        switch (words[0])
        {
            // Run steps in frames of 1/64 second, so "wait 0.5" runs 32 frames.
            case "wait": Player.Run(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "pause": Player.Pause(true); break;
            case "resume": Player.Pause(false); break;
            case "quit": Player.Quit(); break;
            default: Tap(words[0], words.Skip(1).ToArray()); break;
        }
        return Show();
    }

    /// <summary>Calls Object.Method on the script of that object that has it, as a button's listener does.</summary>
    static void Tap(string target, string[] args)
    {
        string[] names = target.Split('.', 2);
        var gameObject = GameObject.Find(names[0]);
        // Find takes the first object of that name. Its scripts are tried in the order they were
        // added, and the first with a public method of that name and as many parameters as
        // arguments is called.
        foreach (var script in gameObject == null ? new MonoBehaviour[0] : gameObject.components.OfType<MonoBehaviour>().ToArray())
        {
            var parameters = script.GetType().GetMethod(names.Last())?.GetParameters();
            if (parameters?.Length == args.Length)
            {
                // Each argument string is converted to its parameter's type with the invariant
                // culture, so "2.5" becomes the float 2.5 whatever the local culture. An exception
                // thrown by the method is logged by Send instead of stopping the input loop.
                Player.Send(script, names.Last(), args.Select((a, i) => Convert.ChangeType(a, parameters[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
                return;
            }
        }
        Console.WriteLine("No such object or method: " + target);
    }

    /// <summary>One line per active object that shows a text, sprite or texture, with its position on the screen.</summary>
    public static string Show()
    {
        var screen = new StringBuilder();
        foreach (var gameObject in GameObject.all.Where(g => g.activeInHierarchy))
        {
            var text = gameObject.GetComponent<Text>();
            var image = gameObject.GetComponent<Image>();
            var raw = gameObject.GetComponent<RawImage>();
            // Non-empty text wins over a sprite, and a sprite wins over a texture. An object with
            // none of them is not listed.
            string shown = text != null && text.text != "" ? "\"" + text.text + "\""
                : image != null && image.sprite != null ? "sprite " + image.sprite.name + Offset(image.material)
                : raw != null && raw.texture != null ? Describe(raw) : null;
            if (shown == null)
                continue;
            Vector2 at = default;
            // Positions add up along the parent chain: StartButton at (1620, -200) under MainPanel
            // at (-1620, 0) prints (0, -200).
            for (var g = gameObject; g != null; g = g.transform.parent?.gameObject)
                at = new Vector2(at.x + g.transform.anchoredPosition.x, at.y + g.transform.anchoredPosition.y);
            screen.AppendLine(FormattableString.Invariant($"{gameObject.name} ({at.x}, {at.y}): {shown}"));
        }
        return screen.ToString();
    }

    static string Offset(Material material)
    {
        float x = material.GetTextureOffset("_MainTex").x;
        // A zero offset adds nothing; 0.123456 prints as "offset 0.123".
        return x == 0 ? "" : FormattableString.Invariant($", offset {x:0.###}");
    }

    static string Describe(RawImage raw)
    {
        // TrimEnd drops the trailing space left when the texture has an empty name.
        string shown = $"texture {raw.texture.width}x{raw.texture.height} {raw.texture.name}".TrimEnd();
        if (raw.texture is WebCamTexture camera)
            shown += (camera.isPlaying ? ", playing" : ", stopped") + (raw.uvRect.width < 0 ? ", mirrored" : "");
        return shown;
    }

    static void Main()
    {
        Build();
        Console.Write(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped with no echo and no output.
            if (line.Trim() == "")
                continue;
            Console.WriteLine("> " + line);
            Console.Write(Execute(line));
            // The loop stops once quit has printed its screen. Quit has destroyed every object, so
            // that screen is empty.
            if (line.Trim() == "quit")
                break;
        }
    }
}
