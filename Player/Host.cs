// The Player: does the Unity player's part (loads scenes, runs frames, feeds taps and keys) and no more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Blackjack.Player;
using Manifesto.UI.Popup;
using TMPro;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class Host
    {
        /// <summary>
        /// Seconds of game time that Boot lets the Intro scene run before it calls the intro-end
        /// handler itself.
        /// </summary>
        public const float IntroLength = 1f;

        // The screen of a push notification the game is launched from (a deep link), or null.
        public static string LaunchScreen;

        // Images whose sprite `show` prints (by GameObject name), set by the scene builders.
        public static readonly HashSet<string> ShownImages = new HashSet<string>();

        // Starts the game like the phone: the Intro scene, then the end of the intro animation.
        public static void Boot(string dataPath)
        {
            // This is set before anything else, so any save data the game reads or writes during
            // boot uses the folder that Program chose.
            Application.persistentDataPath = dataPath;
            EngineLoop.Reset();
            Scenes.Register();
            // The store listing is filled before the first scene loads, so it already holds every
            // product by the time game code first reads prices.
            ListProducts();
            SceneManager.LoadScene(Scenes.Intro);
            // One frame runs first so the Intro objects are up before a launch notification
            // arrives. LaunchScreen is then cleared, so a later Boot in the same process does not
            // replay it.
            EngineLoop.Step(EngineLoop.FrameTime);
            if (LaunchScreen != null)
            {
                // The payload has the same shape as `notify push SCREEN`: the screen name sits
                // under the "screen" key of the notification's data.
                OneSignal.SimulateNotificationOpened("launch", "", "", new Dictionary<string, object> { { "screen", LaunchScreen } });
                LaunchScreen = null;
            }
            // After the intro time has passed, the handler that the animation event would call is
            // invoked directly. The extra half second lets the scene it opens settle.
            EngineLoop.Run(IntroLength);
            Tap("GameIntroEvents.OnGameIntroAnimationEnd");
            EngineLoop.Run(0.5f);
        }

        // The billing stand-in's store listing: the game's products at the prices they are defined with.
        private static void ListProducts()
        {
            // products_definition is a JSON array whose items carry ID, Price and Currency. When
            // two items share an ID, the later one wins.
            foreach (JToken item in JArray.Parse(Resources.Load<TextAsset>("products_definition").text))
            {
                decimal price = (decimal)item["Price"];
                // The price is formatted with the invariant culture and a dollar sign, whatever
                // the Currency is: Price 4.99 gives "$4.99", and 2 gives "$2.00".
                StandInStore.Metadata[(string)item["ID"]] = new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), (string)item["Currency"], price);
            }
        }

        /// <summary>
        /// Runs one script line. It returns false only for `quit` or when the game has quit after
        /// an input command. Blank lines and lines starting with # do nothing.
        /// </summary>
        public static bool Execute(string line)
        {
            // A null separator splits on any whitespace, into at most two parts, so "tap Shop.Buy
            // 3" gives "tap" and "Shop.Buy 3".
            string[] parts = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return true;
            }
            string argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "tap":
                    // Tap and click go through Logged, so an exception in a game handler is logged
                    // and the script goes on.
                    Logged(() => Tap(argument));
                    break;
                case "click":
                    Logged(() => Click(argument));
                    break;
                case "toggle":
                    string[] toggle = argument.Split(' ');
                    // Anything other than "on", including no second word, turns the toggle off.
                    Toggle(toggle[0], toggle.Length > 1 && toggle[1] == "on");
                    break;
                case "slide":
                    string[] slide = argument.Split(' ');
                    // `slide Volume 0.5` sets the value of the first active Slider named Volume.
                    // The number is read with a dot as the decimal point on any machine.
                    ActiveComponents().OfType<Slider>().First(s => s.gameObject.name == slide[0]).value = float.Parse(slide[1], CultureInfo.InvariantCulture);
                    break;
                case "notify":
                    // The user opens a notification: `push SCREEN` (its deep-link screen) or `local TAG`.
                    string[] notify = argument.Split(' ');
                    // Any first word other than "push" is treated as a local notification, whose
                    // tag goes into the notification's UserInfo.
                    if (notify[0] == "push")
                    {
                        OneSignal.SimulateNotificationOpened("push", "", "", new Dictionary<string, object> { { "screen", notify[1] } });
                    }
                    else
                    {
                        var local = new VoxelBusters.NativePlugins.CrossPlatformNotification();
                        local.UserInfo = new Dictionary<string, string> { { "tag", notify[1] } };
                        VoxelBusters.NativePlugins.NotificationService.SimulateLaunchWithLocalNotification(local);
                    }
                    break;
                case "touch":
                    string[] point = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // With exactly two numbers that point is tapped. Otherwise the tap lands on
                    // the screen centre, using integer halves, so a 1080x1920 screen gives (540,
                    // 960).
                    Input.Tap(point.Length == 2 ? new Vector2(float.Parse(point[0], CultureInfo.InvariantCulture), float.Parse(point[1], CultureInfo.InvariantCulture)) : new Vector2(Screen.width / 2, Screen.height / 2));
                    break;
                case "key":
                    // Escape is always sent, whatever the argument. One frame is stepped so
                    // handlers polling input see the press.
                    Input.PressKey(KeyCode.Escape);
                    EngineLoop.Step(EngineLoop.FrameTime);
                    break;
                case "wait":
                    // `wait` returns early, so it skips the extra 0.1 s below and the quit check.
                    EngineLoop.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    return true;
                case "show":
                    // Printing the screen lets no game time pass.
                    Console.Write(Show());
                    return true;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("? commands: tap Type.Method [arg] | click Name | toggle Name on|off | slide Name VALUE | notify push SCREEN|local TAG | touch [X Y] | key escape | wait SECONDS | show | quit");
                    return true;
            }
            // Each input command is followed by a tenth of a second of game time, so its effects
            // show before the next line runs.
            EngineLoop.Run(0.1f);
            return !Application.hasQuit;
        }

        // What a tap on a button wired in the editor does: calls the method on the active instance, topmost scene first.
        public static object Tap(string target)
        {
            // The first word is Type.Method. Everything after the first space is a single
            // argument, which may itself contain spaces.
            string[] parts = target.Split(new[] { ' ' }, 2);
            // The last dot splits the name, and the type part is compared with the component's
            // short class name. A namespace-qualified name never matches.
            int dot = parts[0].LastIndexOf('.');
            string typeName = parts[0].Substring(0, dot);
            string methodName = parts[0].Substring(dot + 1);
            foreach (Component component in ActiveComponents())
            {
                if (component.GetType().Name != typeName)
                {
                    continue;
                }
                // With an argument, a method needs at least one parameter and at most one required
                // one. Without an argument, it needs no required parameters. "Shop.Buy 3" can
                // therefore pick Buy(int count, bool gift = false). Among overloads, the first
                // that reflection lists wins.
                MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= (parts.Length > 1 ? 1 : 0) && m.GetParameters().Length >= (parts.Length > 1 ? 1 : 0));
                if (method == null)
                {
                    continue;
                }
                // Optional parameters get Type.Missing so Invoke uses their defaults. Required
                // slots start as null and are replaced by the converted argument.
                object[] args = method.GetParameters().Select(p => p.IsOptional ? Type.Missing : null).ToArray();
                if (parts.Length > 1)
                {
                    args[0] = Convert(parts[1], method.GetParameters()[0].ParameterType);
                }
                Console.WriteLine("> " + typeName + "." + methodName);
                // The first active component of the type with a matching method answers.
                // Components of that type without one are skipped, so a later one can still
                // answer.
                return method.Invoke(component, args);
            }
            Console.WriteLine("! no active " + parts[0]);
            return null;
        }

        // A tap on the button: its onClick when it is interactable, and the object's EventTrigger either way.
        public static void Click(string name)
        {
            // The ordering key is false for interactable buttons, and false sorts first. Of
            // several buttons sharing a name, an interactable one is picked; otherwise scene order
            // decides.
            Button button = ActiveComponents().OfType<Button>().OrderBy(b => !b.interactable).FirstOrDefault(b => b.gameObject.name == name);
            if (button == null)
            {
                Console.WriteLine("! no active button " + name);
                return;
            }
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
            // The EventTrigger click fires even when the button is not interactable, using a fresh
            // PointerEventData with no event system behind it.
            EventTrigger trigger = button.GetComponent<EventTrigger>();
            if (trigger != null && trigger.enabled)
            {
                trigger.OnPointerClick(new PointerEventData());
            }
        }

        // An exception in a handler is logged and the Player goes on, as in Unity.
        private static void Logged(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // MethodInfo.Invoke wraps a handler's exception in TargetInvocationException.
                // Unwrapping it makes the log show the game's own exception.
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        public static void Toggle(string name, bool on)
        {
            // Only the first active toggle with that name is changed.
            UnityEngine.UI.Toggle toggle = ActiveComponents().OfType<UnityEngine.UI.Toggle>().FirstOrDefault(t => t.gameObject.name == name);
            if (toggle == null)
            {
                Console.WriteLine("! no active toggle " + name);
                return;
            }
            toggle.isOn = on;
        }

        public static T Find<T>() where T : Component
        {
            // Returns the first match in ActiveComponents order, topmost scene first, or null when
            // there is none.
            return ActiveComponents().OfType<T>().FirstOrDefault();
        }

        // The screen of this stand-in: scenes, popups, labels and the balance.
        public static string Show()
        {
            var text = new StringBuilder();
            text.AppendLine("scenes: " + string.Join(", ", SceneManager.GetLoadedScenes().Select(s => s.name)));
            text.AppendLine("popups: " + string.Join(", ", ActiveComponents().OfType<GenericPopup>().Select(p => p.GetType().Name)));
            foreach (Component component in ActiveComponents())
            {
                // Labels come from Text or TMP_Text. An Image is printed only when its object name
                // is in ShownImages, as [spriteName], or [] when it has no sprite.
                string label = component is Text ? ((Text)component).text : component is TMP_Text ? ((TMP_Text)component).text : null;
                if (component is Image && ShownImages.Contains(component.gameObject.name))
                {
                    label = "[" + (((Image)component).sprite != null ? ((Image)component).sprite.name : "") + "]";
                }
                if (!string.IsNullOrEmpty(label))
                {
                    // Line breaks become " | " so each component stays on one output line.
                    // Components with an empty label are left out.
                    text.AppendLine("  " + component.gameObject.name + ": " + label.Replace("\n", " | "));
                }
            }
            text.AppendLine("balance: " + Wallet.Instance.Balance);
            return text.ToString();
        }

        // Components of active objects, topmost scene first, then the objects kept across scenes.
        private static List<Component> ActiveComponents()
        {
            var found = new List<Component>();
            List<Scene> scenes = SceneManager.GetLoadedScenes();
            // Scenes are walked from the last loaded back to the first, so the topmost scene's
            // components come first.
            for (int i = scenes.Count - 1; i >= 0; i--)
            {
                foreach (GameObject root in scenes[i].GetRootGameObjects())
                {
                    // Inactive objects are skipped, and so are Behaviours that are disabled in
                    // scene objects.
                    found.AddRange(root.transform.GetComponentsInChildren<Component>(false).Where(c => !(c is Behaviour) || ((Behaviour)c).enabled));
                }
            }
            foreach (GameObject go in UnityEngine.Internal.ObjectRegistry.AllGameObjects())
            {
                // Active root objects whose scene name matches no loaded scene are added last,
                // such as objects kept across scene loads.
                if (go.activeInHierarchy && go.transform.parent == null && !scenes.Any(s => s.name == go.scene.name))
                {
                    found.AddRange(go.transform.GetComponentsInChildren<Component>(false));
                }
            }
            return found;
        }

        private static object Convert(string value, Type type)
        {
            if (type.IsEnum)
            {
                // Enum arguments are parsed by member name. Everything else goes through
                // ChangeType with the invariant culture, so "2.5" becomes a float of 2.5 and
                // "true" becomes a bool.
                return Enum.Parse(type, value);
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
