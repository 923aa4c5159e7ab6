// The host program: does the engine's run-time part. It builds and loads the scene, runs frames and turns the typed
// commands (one a line on standard input) into the taps, swipes, contacts and keys a player's device would give.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    static readonly string[] Help =
    {
        "click <Type>.<Method> [arg]   call a public method of the scene's component (a button or an animation event)",
        "toggle <object name>          tap a Toggle",
        "swipe <x1> <y1> <x2> <y2> [object]   pointer down on the touch area (or that object), drag, release (screen pixels)",
        "hit <object name> [blade|handle]   the knife's blade or handle touches that collider",
        "key escape                    the back key, for one frame",
        "wait <seconds>                run frames for that much game time",
        "focus off | focus on          the app loses or regains focus",
        "show                          the active windows and the texts on them, coins and the mode",
        "quit",
    };

    /// <summary>The tutorial hints GameManager and GuiManager play on the tutor animator.</summary>
    static readonly string[] Hints = { "full1", "full2", "full3", "full4", "full5", "full5.5", "full6", "nextTap", "lockMediation",
        "lockDefault", "mediation", "endless", "trees", "target", "gotoNextMode" };

    public static void Main()
    {
        Scene.Build();
        Engine.Run(0.5f);
        Console.WriteLine("Ready. Commands: " + string.Join(", ", Help.Select(h => h.Split(' ')[0])) + " (help lists them)");
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line)) { }
        Engine.Quit();
    }

    /// <summary>Runs one command; false on quit.</summary>
    public static bool Execute(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        Console.WriteLine("> " + line.Trim());
        try
        {
            switch (words[0])
            {
                case "quit": return false;
                case "help": foreach (var h in Help) Console.WriteLine(h); return true;
                case "show": Show(); return true;
                case "wait": Frames(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); return true;
                case "click": Click(words[1], words.Length > 2 ? string.Join(" ", words.Skip(2)) : null); break;
                case "toggle":
                    var toggle = Find(string.Join(" ", words.Skip(1))).GetComponent<Toggle>();
                    if (toggle.group == null || !toggle.isOn) toggle.isOn = !toggle.isOn;
                    break;
                case "swipe":
                    var p = words.Skip(1).Take(4).Select(float.Parse).ToArray();
                    Engine.Swipe(words.Length > 5 ? Find(words[5]) : Scene.TouchArea, new Vector2(p[0], p[1]), new Vector2(p[2], p[3]));
                    break;
                case "hit": Hit(Find(words[1]), words.Length > 2 ? words[2] : "blade"); break;
                case "key": Engine.PressKey(KeyCode.Escape); break;
                case "focus": Engine.SetFocus(words[1] == "on"); break;
                default: Console.WriteLine("unknown command; help lists them"); return true;
            }
            Frames(Engine.FrameTime);
        }
        catch (Exception e)
        {
            // A script's exception is printed and the game goes on, as in Unity.
            Debug.LogException(e);
        }
        return true;
    }

    static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime)); i++)
        {
            Engine.Step();
            // A pop-up's exit animation ends by hiding it (the achievements pop-up's close ends with its event, PopUpAchivmentsReciver.Send).
            foreach (var anim in UnityEngine.Object.FindObjectsOfType<Animator>())
                if (anim.name.StartsWith("popUp", StringComparison.OrdinalIgnoreCase) || anim.name == "newRecord")
                    if (anim.GetCurrentAnimatorStateInfo(0).IsName("exit"))
                        anim.gameObject.SetActive(false);
        }
    }

    /// <summary>What only a paid purchase reaches (IAPManager.ProcessPurchase and the grants its paid answer calls), and the debug grant.</summary>
    static readonly string[] PaidOnly = { "IAPManager.ProcessPurchase", "GameManager.StarterPackPurchased", "GameManager.NoAdsPurchased",
        "GameManager.SetPurchasedCoins", "GameManager.CheckCoinsPurchased", "ShopManager.FinishBuyUSD", "ShopManager.GetWeaponsPack",
        "GoldenShopControl.SetCoins1", "GoldenShopControl.SetCoins2", "GoldenShopControl.SetCoins3", "GoldenShopControl.SetCoins4",
        "GoldenShopControl.SetWeaponsPack1", "GoldenShopControl.SetWeaponsPack2", "GoldenShopControl.SetWeaponsPack3",
        "GoldenShopControl.SetWeaponsPack4", "GoldenShopControl.SetWeaponsPack5", "GoldenShopControl.SetWeaponsPack6", "GuiManager.DebugNoAds" };

    static void Click(string target, string arg)
    {
        var parts = target.Split('.');
        if (PaidOnly.Contains(target))
        {
            Console.WriteLine(target + " comes from a paid purchase only");
            return;
        }
        var component = Engine.Objects.SelectMany(g => g.GetComponents<Component>()).First(c => c.GetType().Name == parts[0]);
        object value = arg;
        if (int.TryParse(arg, out var number)) value = number;
        else if (bool.TryParse(arg, out var flag)) value = flag;
        var args = arg == null ? new object[0] : new[] { value };
        if (!component.GetType().GetMethods().Any(m => m.Name == parts[1] && m.GetParameters().Length == args.Length) || !Engine.Call(component, parts[1], args))
            Console.WriteLine("no public method " + target);
    }

    static void Hit(GameObject target, string part)
    {
        var knife = UnityEngine.Object.FindObjectOfType<GameManager>().GetCurrentKnifeControl().gameObject;
        var knifePart = knife.transform.Find(part == "handle" ? "Handle" : "Blade").GetComponent<Collider>();
        var collider = target.GetComponent<Collider>();
        if (collider.isTrigger)
        {
            Engine.Trigger(target, knifePart);
            return;
        }
        Engine.Collide(knife, collider, knifePart);
        Engine.Collide(target, knifePart, collider);
    }

    static GameObject Find(string name) => Engine.Objects.First(g => g.name == name && g.activeInHierarchy);

    public static void Show()
    {
        var gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        Console.WriteLine($"screen: {UnityEngine.Object.FindObjectOfType<GuiManager>().GetCurrentGuiState()}  state: {gm.gameState}  mode: {gm.GetGeneratorMode()}  coins: {gm.Coins}");
        var windows = Engine.Objects.Where(g => g.activeInHierarchy && g.transform is RectTransform &&
            (g.transform.parent != null && g.transform.parent.name == "Canvas" || g.name == "gachaPack" ||
            g.name.StartsWith("popUp", StringComparison.OrdinalIgnoreCase) && g.GetComponent<Animator>() != null));
        Console.WriteLine("windows: " + string.Join(", ", windows.Select(g => g.name)));
        var tutor = (Animator)Scene.Get(UnityEngine.Object.FindObjectOfType<GuiManager>(), "tutorAnim");
        var hint = Hints.FirstOrDefault(h => tutor.GetCurrentAnimatorStateInfo(0).IsName(h));
        if (hint != null) Console.WriteLine("hint: " + hint);
        var texts = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled && !string.IsNullOrEmpty(t.text));
        var meshes = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<TextMesh>()).Where(t => t != null && !string.IsNullOrEmpty(t.text));
        Console.WriteLine("texts: " + string.Join("  ", texts.Select(t => $"{t.name}=\"{t.text}\"").Concat(meshes.Select(t => $"{t.name}=\"{t.text}\""))));
    }
}
