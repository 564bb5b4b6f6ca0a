// Stand-in for the Unity player (Unity is not on these machines): builds the scenes, loads
// "Startup", runs 50 frames a second and takes commands on standard input, one a line:
// click X Y, press TEXT, type TEXT, wait SECONDS, show, quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program {
	public static void Main(string[] args) {
		if (Array.IndexOf(args, "--dedicated") >= 0) {
			staticV.DediServer = true;
		}
		Scenes.Register();
		Engine.LoadLevel("Startup");
		BlockingCollection<string> commands = new BlockingCollection<string>();
		new Thread(() => {
			string line;
			while ((line = Console.ReadLine()) != null) {
				commands.Add(line);
			}
			commands.Add("quit");
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		int waitFrames = 0;
		for (long frame = 1; ; frame++) {
			string command;
			if (waitFrames > 0) {
				waitFrames--;
			} else if (commands.TryTake(out command)) {
				string[] words = command.Trim().Split(' ', 2);
				string rest = words.Length > 1 ? words[1] : string.Empty;
				switch (words[0]) {
				case "click":
					string[] xy = rest.Split(' ');
					GUI.Click(float.Parse(xy[0]), float.Parse(xy[1]));
					break;
				case "press":
					Control control = GUI.drawn.Find(c => c.text == rest);
					if (control == null) {
						Console.WriteLine("no control: " + rest);
					} else {
						GUI.Click(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
					}
					break;
				case "type":
					GUI.Type(rest);
					break;
				case "wait":
					waitFrames = (int)(float.Parse(rest) / Time.deltaTime);
					break;
				case "show":
					Show();
					break;
				case "quit":
					PlayerPrefs.Save();
					return;
				}
			}
			Engine.Step();
			int ahead = (int)(frame * 20 - clock.ElapsedMilliseconds);
			if (ahead > 0) {
				Thread.Sleep(ahead);
			}
		}
	}

	// Prints the screen: the controls of the last frame, the enabled GUITexts and GUITextures,
	// and each object with a renderer.
	static void Show() {
		Console.WriteLine("screen:");
		foreach (Control c in GUI.drawn) {
			Console.WriteLine("  " + c);
		}
		foreach (Object o in Object.FindObjectsOfType(typeof(GUIText))) {
			GUIText t = (GUIText)o;
			if (t.enabled) {
				Console.WriteLine("  GUIText " + t.name + " \"" + t.text + "\" " + t.color);
			}
		}
		foreach (Object o in Object.FindObjectsOfType(typeof(GUITexture))) {
			GUITexture t = (GUITexture)o;
			if (t.enabled) {
				Console.WriteLine("  GUITexture " + t.name + " " + t.color + " " + t.pixelInset + " at " + t.transform.position);
			}
		}
		foreach (Object o in Object.FindObjectsOfType(typeof(Renderer))) {
			Renderer r = (Renderer)o;
			Console.WriteLine("  Object " + r.name + " " + r.transform.position + " scale " + r.transform.localScale + (r.enabled ? " shown" : " hidden"));
		}
	}
}
