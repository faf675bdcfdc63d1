// The start's scene builders: the engine loads the game's scenes from Unity files, which are not
// written here; these build the same objects in code, with the inspector values the scenes set,
// and register blank placeholder assets for the missing art and music.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	public static class Scenes
	{
		/// <summary>
		/// The number of balls: Register makes a material, a transparent material, a break-up
		/// object and a music object for each index, Game makes one mesh each, and imgSelectable
		/// gets this many elements.
		/// </summary>
		public const int Balls = 4;

		// Where each UI object stands: a parent, then the fields placed under it.
		const string Layout = @"
			panelStart: crystal lastDistance buttonRate buttonFacebook buttonVideo buttonRemove panelTimeDiscount
			panelTimeDiscount: timeStartPanel
			panelTypeGame: bestDistanceEasy bestDistanceHard bestDistanceHardcore textHardButton textHardcoreButton buttonHardPlay buttonHardcorePlay buttonLeaderboard textNotConnection
			panelSetting: namePlayer sound music controll controllText idPlayer sensivity
			panelShop: panelCrystal panelShopBall timePanel
			timePanel: timeShop
			panelCrystal: price priceDiscount panelShopDis
			panelShopBall: imgExc priceBall notEngouhCrystal panelBuyOk imgSelectable buttonBuy
			panelLeaderboard: winCrystalText playerWinner
			panelTime: timerServer
			panelList: textList textPlace
			panelAwardWin: winAwardCrystal
			panelGame: textDistance crystalGame panelButton panelTimeGame panelStartTimer panelNewRecord numberStart panelTut_1
			panelTimeGame: imgTime
			panelTut_1: imgBut imgAccel textTut_1
			panelPause: textDistacePause
			panelLose: PanelLoose1 PanelLoose2 textDistaceLose loseTime
			PanelLoose1: continueCrystalText buttonVideoGame buttonCrystalContinue imgGoMenu
			PanelLoose2: ButtonRateLoosePanel";

		// Panels start hidden but for these.
		static readonly string[] shownPanels = { "panelLoading", "panelCrystal", "PanelLoose1", "panelButton", "panelWhite" };

		/// <summary>
		/// Lengths for the array fields that Fill makes. An array field not listed here gets an
		/// empty array, since GetValueOrDefault yields 0.
		/// </summary>
		static readonly Dictionary<string, int> counts = new Dictionary<string, int>
		{
			["price"] = 3, ["priceDiscount"] = 3, ["buttonLeaderboard"] = 3, ["panelShopDis"] = 3, ["imgSelectable"] = Balls,
		};

		/// <summary>
		/// Must run before the first LoadScene, because the engine looks up each scene's builder in
		/// this table. The three game scenes share one builder, and every asset path ends in a ball
		/// index from 0 to Balls - 1.
		/// </summary>
		public static void Register()
		{
			SceneManager.builders["Loading"] = Loading;
			foreach (string scene in new[] { "Scene_0", "scene_1", "scene_2" }) SceneManager.builders[scene] = Game;
			for (int i = 0; i < Balls; i++)
			{
				Resources.Register("Material/Ball_" + i, new Material { name = "Ball_" + i });
				Resources.Register("Material/Transparent/Ball_" + i, new Material { name = "Transparent/Ball_" + i });
				Resources.Register("DestroyBalls/ball_" + i, new GameObject("ball_" + i));
				var music = new GameObject("Sound_" + i);
				// Audio turns playOnAwake off, so it is turned back on here: an instance of
				// Sound_i starts its 20 s clip when it is awoken.
				Audio(music, 20).playOnAwake = true;
				Resources.Register("Music/Sound_" + i, music);
			}
		}

		/// <summary>
		/// Parenting with worldPositionStays false keeps the new object's local values. Passing
		/// false for active turns the object off; passing true changes nothing, because a new
		/// object already starts active.
		/// </summary>
		static GameObject Obj(string name, Transform parent = null, bool active = true)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// The position is set after parenting, so it is taken as a world position.
		/// </summary>
		static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, string tag = "Untagged", bool trigger = false)
		{
			GameObject go = Obj(name, parent);
			go.transform.position = position;
			go.tag = tag;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			go.AddComponent<MeshRenderer>();
			return go;
		}

		/// <summary>
		/// Gives the source a blank clip of the given length in seconds and keeps it from playing
		/// when awoken.
		/// </summary>
		static AudioSource Audio(GameObject go, float seconds)
		{
			AudioSource audio = go.AddComponent<AudioSource>();
			audio.playOnAwake = false;
			audio.clip = new AudioClip { length = seconds };
			return audio;
		}

		/// <summary>
		/// AddComponent&lt;T&gt; needs its type at compile time, so this builds the generic method
		/// for a Type known only at run time.
		/// </summary>
		static Component Add(GameObject go, Type type)
		{
			return (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
		}

		/// <summary>Gives each public field still empty an object of its type, named as the field, as
		/// a scene holds one: UI objects carry an Image, panels start hidden.</summary>
		static void Fill(Component c, Transform parent)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
				// Fields the builder has already set keep their values. Only string, GameObject
				// and Component fields, or arrays of them, are filled; value types never read as
				// null, so they are always skipped. DeclaredOnly leaves inherited public fields
				// empty.
				if (f.GetValue(c) != null || !(e == typeof(string) || e == typeof(GameObject) || typeof(Component).IsAssignableFrom(e))) continue;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray)
				{
					// Each element is a separate object carrying the field's name. imgSelectable,
					// for example, gets Balls = 4 objects, all called imgSelectable, under the
					// same parent.
					Array items = Array.CreateInstance(e, counts.GetValueOrDefault(f.Name));
					for (int i = 0; i < items.Length; i++) items.SetValue(Make(e, f.Name, parent), i);
					f.SetValue(c, items);
				}
				else f.SetValue(c, Make(t, f.Name, parent));
			}
		}

		static object Make(Type type, string name, Transform parent)
		{
			// Only names starting with panel, in any case, start hidden, unless they appear in
			// shownPanels. So panelStart and PanelLoose2 start off, while PanelLoose1 and
			// textDistance start on.
			GameObject go = Obj(name, parent, !name.StartsWith("panel", StringComparison.OrdinalIgnoreCase) || shownPanels.Contains(name));
			// A Transform field takes the bare object's own transform, which every GameObject has.
			if (type == typeof(Transform)) return go.transform;
			// GameObject and AnimationHandle fields also get an Image, so Show lists them; other
			// component types get only the component itself.
			if (type == typeof(GameObject) || type == typeof(AnimationHandle)) go.AddComponent<Image>();
			return type == typeof(GameObject) ? go : (object)Add(go, type);
		}

		/// <summary>
		/// Searches inactive objects too, since most panels start hidden. First throws when the
		/// name is absent.
		/// </summary>
		static GameObject Find(Transform root, string name) => root.GetComponentsInChildren<Transform>(true).First(t => t.gameObject.name == name).gameObject;

		/// <summary>
		/// Builds the loading scene: the SceneLoadMenu object and its name panel, which starts
		/// hidden. The panel holds the input field with its placeholder, and one lang Text sits on
		/// the canvas and another on the panel.
		/// </summary>
		static void Loading()
		{
			GameObject canvas = Obj("Canvas");
			canvas.AddComponent<Canvas>();
			GameObject panelName = Obj("panelName", canvas.transform, false);
			panelName.AddComponent<Image>();
			var load = Obj("SceneLoadMenu").AddComponent<SceneLoadMenu>();
			load.panelName = panelName;
			load._anim = panelName.AddComponent<Animator>();
			GameObject input = Obj("inputName", panelName.transform);
			input.AddComponent<Image>();
			load.inputName = input.AddComponent<InputField>();
			load.inputName.placeholder = Obj("Placeholder", input.transform).AddComponent<Text>();
			load.lang = new[] { Obj("lang", canvas.transform).AddComponent<Text>(), Obj("lang", panelName.transform).AddComponent<Text>() };
		}

		/// <summary>
		/// Builds every game scene. It runs while the engine is building, so components added here
		/// are not awoken until the whole scene exists; this lets each script's Awake find objects
		/// that were made after it.
		/// </summary>
		static void Game()
		{
			// The ball, its trail and light, as SetStartPos leaves it.
			GameObject ball = Obj("Ball");
			ball.tag = "Player";
			ball.transform.position = new Vector3(0, 0.5f, 0);
			ball.AddComponent<MeshFilter>();
			ball.AddComponent<MeshRenderer>();
			ball.AddComponent<SphereCollider>().enabled = false;
			ball.AddComponent<Rigidbody>().isKinematic = true;
			Audio(ball, 1);
			GameObject trail = Obj("trail", ball.transform);
			trail.AddComponent<TrailPos>();
			// Two trail lines, each keeping its points for 0.9 s, hang under the trail object that
			// carries TrailPos.
			for (int i = 0; i < 2; i++)
			{
				GameObject line = Obj("TrailLine", trail.transform);
				line.AddComponent<TrailRenderer>().time = 0.9f;
				line.AddComponent<TrailEnd>();
			}
			Player player = ball.AddComponent<Player>();
			player.power = 500;
			player.powerControl = 500;
			player.trail = trail;
			player._light = Obj("Light", ball.transform).AddComponent<Light>();
			Obj("ShadowBall").AddComponent<Shadow>()._targetType = Shadow.Target.player;

			// The camera, in the menu's pose; the run's pose is where FallowCamera starts.
			GameObject targetMenu = Obj("targetMenu"), target = Obj("target");
			// The menu pose sits 12 up and 20 behind the start and looks ahead to z 10. The run
			// pose sits 5.5 up and 10 behind and looks at the ball at (0, 0.5, 0). The camera
			// starts in the menu pose.
			targetMenu.transform.position = new Vector3(0, 12, -20);
			targetMenu.transform.LookAt(new Vector3(0, 0.5f, 10));
			target.transform.position = new Vector3(0, 5.5f, -10);
			target.transform.LookAt(ball.transform.position);
			GameObject cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			cam.transform.position = targetMenu.transform.position;
			cam.transform.rotation = targetMenu.transform.rotation;
			cam.AddComponent<Camera>();
			FallowCamera fallow = cam.AddComponent<FallowCamera>();
			fallow.enabled = false;
			fallow._mask = 1 << LayerMask.NameToLayer("Default");
			MenuCamera menuCamera = cam.AddComponent<MenuCamera>();
			menuCamera.target = target.transform;
			menuCamera.targetMenu = targetMenu.transform;

			// The track along +z.
			GameObject map = Obj("Map");
			GameObject floor = Obj("Floor", map.transform);
			floor.AddComponent<Platfotm>();
			// 21 tiles, each 40 long, are centred at z 0, 40, … 800. The floor therefore runs from
			// z -20 to 820 and lies under the Win gate at 800. With y -1 and a height of 2, its
			// top is at y 0.
			for (int i = 0; i < 21; i++) Box("Tile", floor.transform, new Vector3(0, -1, 40 * i), new Vector3(10, 2, 40), "LastPlarform");
			GameObject crystals = Obj("Crystals", map.transform);
			for (int i = 0; i < 3; i++)
			{
				// Crystals stand at z 15, 25 and 35, each with a hidden particle object.
				GameObject crystal = Box("Crystal", crystals.transform, new Vector3(0, 0.5f, 15 + 10 * i), Vector3.one, trigger: true);
				crystal.AddComponent<TriggerCrystal>().particle = Obj("particle", crystal.transform, false);
			}
			GameObject clock = Box("Clock", map.transform, new Vector3(0, 0.5f, 45), Vector3.one, trigger: true);
			TriggerClock triggerClock = clock.AddComponent<TriggerClock>();
			triggerClock.clock = Obj("clock", clock.transform);
			triggerClock.particle = Obj("particle", clock.transform, false);
			Box("Jump", map.transform, new Vector3(0, 0.05f, 60), new Vector3(4, 0.2f, 10), "Jump");
			// Crash and Lose are walls 2 wide on either edge of the 10-wide floor, covering x -5
			// to -3 and 3 to 5. Both run from z 80 to 200, and only Lose is a trigger.
			Box("Crash", map.transform, new Vector3(-4, 0.5f, 140), new Vector3(2, 3, 120), "Crash").AddComponent<DrawBox>();
			Box("Lose", map.transform, new Vector3(4, 0.5f, 140), new Vector3(2, 3, 120), "Lose", true);
			Box("Win", map.transform, new Vector3(0, 1, 800), new Vector3(10, 4, 2), "Win", true);
			// The rotating platform floats at y 3 over z 150.
			GameObject rotating = Box("RotatingPlatform", map.transform, new Vector3(0, 3, 150), new Vector3(4, 1, 4));
			Platfotm rotate = rotating.AddComponent<Platfotm>();
			rotate._type = Platfotm.Type.Rotate;
			rotate.speedRotation = 20;
			rotating.AddComponent<VisibleMesh>()._platform = rotate;
			// The sliding platform starts below the floor at y -6, over z 200.
			GameObject sliding = Box("SlidingPlatform", map.transform, new Vector3(0, -6, 200), new Vector3(4, 1, 4));
			Platfotm slide = sliding.AddComponent<Platfotm>();
			slide._type = Platfotm.Type.Position;
			sliding.AddComponent<VisibleMesh>()._platform = slide;
			Obj("Shadow", sliding.transform).AddComponent<Shadow>()._targetType = Shadow.Target.platform;
			GameObject listChild = Obj("ListChild");
			// Near and Far, under ListChild, mark z 100 and 700.
			Obj("Near", listChild.transform).transform.position = new Vector3(0, 0, 100);
			Obj("Far", listChild.transform).transform.position = new Vector3(0, 0, 700);

			// The controllers, with their colours and materials.
			GameObject controller = Obj("GameController");
			GameController game = controller.AddComponent<GameController>();
			game._colorPlatform = new[] { new Color(1, 0, 0.5f), new Color(0, 0.8f, 1), new Color(1, 0.6f, 0) };
			game.ambientLight = new[] { new Color(0.2f, 0.2f, 0.3f), new Color(0.3f, 0.2f, 0.2f), new Color(0.2f, 0.3f, 0.2f) };
			game.colorFog = new[] { new Color(0.1f, 0.1f, 0.2f), new Color(0.2f, 0.1f, 0.1f), new Color(0.1f, 0.2f, 0.1f) };
			game.speedColor = 2;
			game.listChild = new[] { listChild.AddComponent<ListChild>() };
			game.mapObj = map;
			// Fill runs after the colours and lists are set, so only the remaining fields get new
			// objects. With no parent given, these become root objects.
			Fill(game, null);
			CurvedControls curved = controller.AddComponent<CurvedControls>();
			curved._mat = new[] { new Material { name = "Ground" }, new Material { name = "Obstacle" }, new Material { name = "Platform" } };

			// The menu object, and the UI that its fields name.
			GameObject canvas = Obj("Canvas");
			canvas.AddComponent<Canvas>();
			Obj("OffCanvas").AddComponent<OffCanvas>().obj = canvas;
			GameObject menu = Obj("Menu");
			// All the menu behaviours share one object, so GetComponent called from any of them
			// finds the others.
			foreach (Type t in new[] { typeof(UIMenu), typeof(MainMenu), typeof(Setting), typeof(Shop), typeof(VideoFree), typeof(Video), typeof(VideoContinue),
				typeof(Leaderbord), typeof(ServerTime), typeof(PurchaseBall), typeof(Sound), typeof(NetworkCheck), typeof(ServerManager) })
				Add(menu, t);
			MainMenu mainMenu = menu.GetComponent<MainMenu>();
			mainMenu.winCrystal = new[] { 300, 600, 1000 };
			mainMenu.meshBall = Enumerable.Range(0, Balls).Select(i => new Mesh { name = "Ball_" + i }).ToArray();
			mainMenu.emmissionLight = new[] { Color.white, new Color(1, 0.3f, 0.3f), new Color(0.3f, 1, 0.3f), new Color(0.3f, 0.3f, 1) };
			Setting setting = menu.GetComponent<Setting>();
			setting._canvas = canvas.GetComponent<Canvas>();
			setting.urlAndroidSite = "https://play.google.com/store/apps/details?id=" + Application.identifier;
			// Sound's objects go under the Menu object and everything else under the canvas. Fill
			// runs once per behaviour, so two behaviours with a field of the same name each get
			// their own object.
			foreach (MonoBehaviour b in menu.GetComponents<MonoBehaviour>()) Fill(b, b is Sound ? menu.transform : canvas.transform);
			// Covers every source under Menu, including those Fill just made for Sound: each gets
			// a 0.3 s clip and stays silent until played.
			foreach (AudioSource audio in menu.GetComponentsInChildren<AudioSource>())
			{
				audio.playOnAwake = false;
				audio.clip = new AudioClip { length = 0.3f };
			}
			// Each line names a parent, then its children. Every object with a child's name moves
			// under the first object found with the parent's name. The lines run in order, so
			// panelTimeDiscount is already inside panelStart when timeStartPanel moves under it;
			// the whole-tree Find still reaches a parent that an earlier line moved.
			foreach (string line in Layout.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				string[] names = line.Replace(":", "").Split(' ');
				foreach (string name in names.Skip(1))
					foreach (Transform t in canvas.GetComponentsInChildren<Transform>(true).Where(t => t.gameObject.name == name))
						t.SetParent(Find(canvas.transform, names[0]).transform, false);
			}
			UIMenu ui = menu.GetComponent<UIMenu>();
			ui.panelLoading.AddComponent<Animator>();
			ui.panelTut_1.AddComponent<Animator>();
			ui.panelTut_1.AddComponent<AnimationHandle>();
			ui.panelDiscount.AddComponent<Animator>();
			// panelWhite starts shown but fully transparent, so Show prints it as image 0.00.
			ui.panelWhite.GetComponent<Image>().color = new Color(1, 1, 1, 0);
			// The name field gets a placeholder Text, as the loading scene's input does.
			ui.namePlayer.placeholder = Obj("Placeholder", ui.namePlayer.transform).AddComponent<Text>();
			Obj("ButtonResume", ui.panelPause.transform).AddComponent<Image>();
			foreach (string arrow in new[] { "LeftArrow", "RightArrow" }) Obj(arrow, ui.imgBut.transform).AddComponent<Image>();
			// One ButtonHandle per side goes under panelButton; the host's press and release
			// commands find them by type name.
			foreach (ButtonHandle.Type side in new[] { ButtonHandle.Type.left, ButtonHandle.Type.right })
			{
				GameObject button = Obj(side == ButtonHandle.Type.left ? "ButtonLeft" : "ButtonRight", ui.panelButton.transform);
				button.AddComponent<Image>();
				button.AddComponent<ButtonHandle>().type = side;
			}
			// Each platform's own object fields hang under that platform, including on platforms
			// that start inactive.
			foreach (Platfotm p in map.GetComponentsInChildren<Platfotm>(true)) Fill(p, p.transform);
			// The editor drew the gizmos when the scene was saved.
			foreach (GameObject go in Engine.Objects) go.SendMessage("OnDrawGizmos");
		}
	}
}
