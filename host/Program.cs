// The start: builds the loading scene, runs frames at 1/60 s of game time and takes one typed
// command a line in place of taps.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static class Program
	{
		static bool quit;

		/// <summary>
		/// Removing the handler before adding it keeps exactly one Quit subscription when Start
		/// runs again, and the reset lets a later run loop again. LoadScene only marks the scene as
		/// pending, so the Step call is what builds the scene and runs its first frame.
		/// </summary>
		public static void Start(string scene = "Loading")
		{
			quit = false;
			Application.quitting -= Quit;
			Application.quitting += Quit;
			Scenes.Register();
			SceneManager.LoadScene(scene);
			Engine.Step();
		}

		static void Quit() => quit = true;

		public static void Main()
		{
			Start();
			string line;
			// Reads until the game quits or input ends. Each answer is written as it is, so only
			// show prints anything.
			while (!quit && (line = Console.ReadLine()) != null)
			{
				try
				{
					Console.Write(Execute(line));
				}
				catch (Exception e)
				{
					// Reflection wraps a failing click or set in a TargetInvocationException, so
					// the inner message is the one worth printing.
					Console.WriteLine("error: " + (e.InnerException ?? e).Message);
				}
			}
		}

		/// <summary>Runs one command; show answers the scene, the rest answer nothing.</summary>
		public static string Execute(string line)
		{
			// The line splits into at most three parts, so the value after the second word keeps
			// its spaces: in set A.b.c two words, the argument is two words.
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return "";
			string arg = words.Length > 2 ? words[2] : null;
			switch (words[0])
			{
				case "frames":
					// Stops early once the game quits. For example, frames 600 runs ten seconds of
					// unscaled time at 1/60 s a frame.
					for (int i = int.Parse(words[1]); i > 0 && !quit; i--) Engine.Step();
					break;
				case "click":
					string[] call = words[1].Split('.');
					Component c = Active(call[0]);
					// The method is chosen by name and parameter count alone. With a third word it
					// must take one parameter, and the word is converted to that parameter's type
					// in the invariant culture, so 0.5 parses the same on every machine. Without a
					// third word it must take none. First throws when nothing matches.
					MethodInfo m = c.GetType().GetMethods().First(k => k.Name == call[1] && k.GetParameters().Length == (arg == null ? 0 : 1));
					m.Invoke(c, arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
					break;
				case "set":
					string[] path = words[1].Split('.');
					object target = Active(path[0]);
					// Walks every middle name as a field or property, then sets the last one. For
					// set A.b.c 3, the target becomes the b of the active A, and its c is set to
					// 3. A missing value is converted from the empty string.
					foreach (string name in path.Skip(1).SkipLast(1)) target = Get(target, name);
					MemberInfo member = target.GetType().GetMember(path[^1])[0];
					if (member is FieldInfo f) f.SetValue(target, Convert.ChangeType(arg ?? "", f.FieldType, CultureInfo.InvariantCulture));
					else ((PropertyInfo)member).SetValue(target, Convert.ChangeType(arg ?? "", ((PropertyInfo)member).PropertyType, CultureInfo.InvariantCulture));
					break;
				case "press":
				case "release":
					// Searches every object, inactive ones too, and compares the button's type
					// name, so press left reaches the ButtonHandle whose type is left.
					ButtonHandle button = Engine.Objects.SelectMany(o => o.GetComponents<ButtonHandle>()).First(b => b.type.ToString() == words[1]);
					if (words[0] == "press") button.OnPointerDown(new PointerEventData());
					else button.OnPointerUp(new PointerEventData());
					break;
				case "key":
					Input.PressKey(words[1]);
					break;
				case "tilt":
					// Only the x axis carries the tilt; y and z are always zero.
					Input.acceleration = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), 0, 0);
					break;
				case "show":
					return Show();
				default:
					throw new ArgumentException("unknown command " + words[0]);
			}
			return "";
		}

		/// <summary>The enabled component of that type on an active object.</summary>
		public static Component Active(string type)
		{
			// Matches the short class name without its namespace and takes the first hit in the
			// order the objects were made.
			return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Component>())
				.FirstOrDefault(c => c.GetType().Name == type && c.enabled) ?? throw new ArgumentException("no active " + type);
		}

		static object Get(object target, string name)
		{
			MemberInfo member = target.GetType().GetMember(name)[0];
			// Takes the first member reflection lists under that name, and treats anything that is
			// not a field as a property.
			return member is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)member).GetValue(target);
		}

		/// <summary>The scene's name, then each active object with a Text, InputField, Image, Toggle or
		/// Slider and its value, indented by depth.</summary>
		public static string Show()
		{
			var text = new StringBuilder(Application.loadedLevelName + "\n");
			foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null)) Show(root, 0, text);
			return text.ToString();
		}

		static void Show(GameObject go, int depth, StringBuilder text)
		{
			// An inactive object hides its whole subtree. Checking activeSelf is enough, because
			// the recursion only reaches children of objects already shown.
			if (!go.activeSelf) return;
			string values = string.Join(", ", go.GetComponents<Component>().Where(c => c.enabled).Select(c => c switch
			{
				Text t => "\"" + t.text.Replace("\n", "\\n") + "\"",
				InputField i => "input \"" + i.text + "\"",
				Image i => i.color.a < 1 ? "image " + i.color.a.ToString("0.00", CultureInfo.InvariantCulture) : "image",
				Toggle t => t.isOn ? "on" : "off",
				Slider s => s.value.ToString("0.00", CultureInfo.InvariantCulture),
				_ => null,
			}).Where(v => v != null));
			// Objects with nothing to list print no line, yet their children are still visited
			// with the deeper indent of two spaces per level.
			if (values != "") text.Append(new string(' ', 2 * depth) + go.name + ": " + values + "\n");
			foreach (Transform child in go.transform) Show(child.gameObject, depth + 1, text);
		}
	}
}
