// Stand-in for the game's Unity scenes (the engine and its scene files are not on these
// machines): builds each scene's objects as the scenes hold them. Art is a blank placeholder.
using UnityEngine;

public static class Scenes {
	static readonly string[] styleNames = {
		"back", "empty", "0empty", "drumsnare", "drumkick", "maracas", "cymbal", "tambourine", "drumalt", "triangle",
		"key", "keyBlack", "button1", "timer", "clock", "star", "style16", "style17", "scoreLabel"
	};
	static GUISkin skin;

	public static void Register() {
		skin = new GUISkin();
		skin.customStyles = new GUIStyle[styleNames.Length];
		for (int i = 0; i < styleNames.Length; i++) {
			skin.customStyles[i] = new GUIStyle(styleNames[i]);
		}
		GameObject prefab = GameObject.Prefab("NetworkLevelLoad");
		prefab.AddComponent<NetworkView>();
		prefab.AddComponent<NetworkLevelLoad>();

		Engine.Scenes["Startup"] = Startup;
		Engine.Scenes["Menu"] = () => {
			Menu menu = new GameObject("Menu").AddComponent<Menu>();
			menu.customSkin = skin;
			menu.effects = new GameObject[4];
			for (int i = 0; i < 4; i++) {
				menu.effects[i] = new GameObject("Effect" + i);
				menu.effects[i].AddComponent<MeshRenderer>();
			}
			Buttons(2);
		};
		Engine.Scenes["Bonus"] = () => {
			new GameObject("Bonus").AddComponent<Bonus>().customSkin = skin;
			Buttons(1);
		};
		Engine.Scenes["Scores"] = () => {
			new GameObject("Scores").AddComponent<Scores>().customSkin = skin;
			Buttons(1);
		};
		Engine.Scenes["Join"] = () => {
			Join join = new GameObject("Join").AddComponent<Join>();
			join.customSkin = skin;
			join.networkLevelLoad = prefab;
			Buttons(2);
		};
		Engine.Scenes["Host"] = () => {
			Host host = new GameObject("Host").AddComponent<Host>();
			host.customSkin = skin;
			host.networkLevelLoad = prefab;
			Buttons(2);
		};
		Engine.Scenes["Drums"] = () => Map<Drums>(17);
		Engine.Scenes["Keyboard"] = () => Map<Keyboard>(25);
		Engine.Scenes["Bass Drop"] = () => {
			BassDrop game = Map<BassDrop>(13);
			game.saveAndLoad = GameObject.Find("SaveAndLoad").GetComponent<SaveAndLoad>();
			game.object1 = Moving("Catcher", new Vector3(-6, -2, 4.9f), new Vector3(3, 1, 1), true);
			game.object2 = Moving("Drop", new Vector3(-6, 15, 4.9f), new Vector3(1, 1, 1), false);
			BassDropCatch bassDropCatch = game.object1.AddComponent<BassDropCatch>();
			bassDropCatch.bassDrop = game;
			bassDropCatch.object1 = (MeshRenderer)game.object2.renderer;
			bassDropCatch.object2 = Effect();
		};
		Engine.Scenes["Flappy Riffs"] = () => {
			FlappyRiffs game = Map<FlappyRiffs>(13);
			game.saveAndLoad = GameObject.Find("SaveAndLoad").GetComponent<SaveAndLoad>();
			game.object1 = Moving("Guitar", new Vector3(-6, 2, 4.9f), new Vector3(3, 2, 1), true);
			game.object2 = Moving("Riff", new Vector3(23, 0, 4.9f), new Vector3(1, 1, 1), false);
			game.object2gui = new GameObject("RiffIndicator");
			game.object2gui.AddComponent<MeshRenderer>().enabled = false;
			game.object2gui.transform.position = new Vector3(21, 0, 4.9f);
			BassDropCatch riffCatch = game.object1.AddComponent<BassDropCatch>();
			riffCatch.flappyRiffs = game;
			riffCatch.object1 = (MeshRenderer)game.object2.renderer;
			riffCatch.object2 = Effect();
		};
	}

	static void Startup() {
		GameObject saveAndLoad = new GameObject("SaveAndLoad");
		saveAndLoad.AddComponent<SaveAndLoad>().load = true;
		saveAndLoad.AddComponent<DontDestroyOnLoad>();
		GameObject ads = new GameObject("iAdLoginManager");
		ads.AddComponent<iAdLogin>();
		ads.AddComponent<DontDestroyOnLoad>();

		// The banner's moving part and its four textures are children of the manager, so they
		// stay with it across levels.
		MiraViaManager mira = new GameObject("MiraViaManager").AddComponent<MiraViaManager>();
		mira.customSkin = skin;
		mira.adMove = new GameObject("MiraViaMove");
		// Unity's Texture2D constructors take a width and a height, but this stub's takes none.
		mira.offlineImage = new Texture2D();
		mira.objects = new GameObject[] {
			Texture("MiraViaBigBorder", new Rect(0, 0, 480, 180)),
			Texture("MiraViaBigImage", new Rect(10, 40, 260, 130)),
			Texture("MiraViaSmallBorder", new Rect(0, 0, 480, 35)),
			Texture("MiraViaSmallImage", new Rect(5, 2, 60, 30))
		};
		mira.objects[0].SetActive(false);
		mira.objects[1].SetActive(false);
		Object.DontDestroyOnLoad(mira.adMove);
		foreach (GameObject child in mira.objects) {
			Object.DontDestroyOnLoad(child);
		}

		GameObject fps = new GameObject("FPS");
		fps.AddComponent<GUIText>().fontSize = 16;
		fps.AddComponent<FPS>();
		fps.AddComponent<guiTextureFontFix>().justHeight = 2;
		fps.AddComponent<DontDestroyOnLoad>();

		GameObject splash = Texture("Splash", new Rect(0, 0, 480, 320));
		splash.AddComponent<fadeInOut>().myGui = splash.guiTexture;
		splash.AddComponent<guiTextureFontFix>().justHeight = 0;

		new GameObject("WaitLoadLevel").AddComponent<WaitLoadLevel>().lvlname = "Menu";
	}

	static GameObject Texture(string name, Rect inset) {
		GameObject go = new GameObject(name);
		go.AddComponent<GUITexture>().pixelInset = inset;
		go.guiTexture.texture = new Texture2D();
		return go;
	}

	static void Buttons(int count) {
		for (int i = 1; i <= count; i++) {
			new GameObject("Button" + i).AddComponent<AudioSource>();
		}
	}

	// Main Camera with the map's script, Chat, the touch markers, the sounds and two button
	// sounds. The four map scripts name their scene fields alike.
	static T Map<T>(int sounds) where T : MonoBehaviour, new() {
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<NetworkView>();
		GameObject chat = new GameObject("Chat");
		chat.tag = "Chat";
		chat.AddComponent<NetworkView>();
		Chat chatScript = chat.AddComponent<Chat>();
		chatScript.customSkin = skin;
		chatScript.style = new GUIStyle("chatOthers");
		foreach (string name in new[] { "MyTouch", "OthersTouch" }) {
			GameObject marker = new GameObject(name);
			marker.transform.position = new Vector3(-0.5f, -0.5f, 0);
			marker.AddComponent<GUITexture>().pixelInset = new Rect(-16, -16, 32, 32);
			marker.AddComponent<guiTextureFontFix>().justHeight = 1;
		}
		Buttons(2);
		T script = camera.AddComponent<T>();
		typeof(T).GetField("customSkin").SetValue(script, skin);
		typeof(T).GetField("sounds").SetValue(script, Sounds(sounds));
		typeof(T).GetField("myGUITexture").SetValue(script, GameObject.Find("MyTouch"));
		typeof(T).GetField("othersGUITexture").SetValue(script, GameObject.Find("OthersTouch"));
		return script;
	}

	static GameObject[] Sounds(int count) {
		GameObject[] sounds = new GameObject[count];
		for (int i = 0; i < count; i++) {
			sounds[i] = new GameObject("Sound " + i);
			sounds[i].AddComponent<AudioSource>();
		}
		return sounds;
	}

	// The server moves it; a NetworkView observing its transform carries it to the clients.
	static GameObject Moving(string name, Vector3 position, Vector3 size, bool trigger) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<NetworkView>().observed = go.transform;
		go.AddComponent<MeshRenderer>();
		// In Unity, Collider is only a base class that cannot be added by itself, and size belongs
		// to BoxCollider. This stub adds a plain Collider and gives it a size as a box would have.
		Collider collider = go.AddComponent<Collider>();
		collider.size = size;
		collider.isTrigger = trigger;
		return go;
	}

	static GameObject Effect() {
		GameObject effect = new GameObject("CatchEffect");
		effect.AddComponent<MeshRenderer>();
		effect.transform.localScale = new Vector3(0, 1, 1);
		return effect;
	}
}
