using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using MonoSingletonConfig = MonoSingleton<EatMe.Config.ConfigService>;
using EatMe.Tutorial;
using UnityEngine;

namespace EatMe.Host
{
	// `dotnet run --project host [-- --tutorial-done]`: builds the first scene and runs the player loop in real time.
	// Typed commands stand in for the touch screen, run between frames: screen, tap NAME, set SLIDER VALUE,
	// touch X Y, release, joystick DX DY, doubletap X Y, pause, resume, quit.
	// --tutorial-done stores TutorialStateNew = COMPLETED in the PlayerPrefs file (EATME_PLAYERPREFS), as a device whose
	// first-run tutorial is done has it.
	public static class Program
	{
		public static void Main(string[] args)
		{
			if (Array.IndexOf(args, "--tutorial-done") >= 0)
				PlayerPrefs.SetInt("TutorialStateNew", (int)TutorialState.COMPLETED);

			var commands = new ConcurrentQueue<string>();
			new Thread(() =>
			{
				string line;
				while ((line = Console.ReadLine()) != null) commands.Enqueue(line);
				commands.Enqueue("quit");
			}) { IsBackground = true, Name = "stdin" }.Start();

			PlayerLoop.RealTime = true;
			FirstScene.Build();
			string authPort = Environment.GetEnvironmentVariable("EATME_AUTH_PORT"); // a server stand-in on other ports
			if (authPort != null)
				MonoSingletonConfig.Instance.Config.NetworkConfig.authUrl.Local = "http://localhost:" + authPort + "/auth";
			while (!PlayerLoop.HasQuit)
			{
				while (commands.TryDequeue(out var command))
				{
					try { Execute(command.Trim()); }
					catch (Exception e) { Debug.LogException(e); } // as Unity's event system logs a failing click
				}
				PlayerLoop.Step();
			}
		}

		static void Execute(string command)
		{
			if (command == "screen")
			{
				Console.WriteLine(TouchScreen.Describe());
			}
			else if (command.StartsWith("tap "))
			{
				string name = command.Substring(4).Trim();
				int space = name.LastIndexOf(' '), n = 0;
				if (space > 0 && int.TryParse(name.Substring(space + 1), out n)) name = name.Substring(0, space); // tap NAME N
				if (TouchScreen.Tap(name, n)) return;
				string cover = TouchScreen.Cover(name, n);
				Console.WriteLine(cover != null ? name + " is covered by " + cover + ": the touch stops there" : "no button shown named " + name);
			}
			else if (command.StartsWith("type "))
			{
				string[] words = command.Substring(5).Trim().Split(' ', 2);
				if (!TouchScreen.Type(words[0], words.Length > 1 ? words[1] : string.Empty)) Console.WriteLine("no input field shown named " + words[0]);
			}
			else if (command.StartsWith("touch ") && Numbers(command, out float[] at))
			{
				TouchScreen.Touch(at[0], at[1]);
			}
			else if (command == "release")
			{
				TouchScreen.Release();
			}
			else if (command.StartsWith("joystick ") && Numbers(command, out float[] direction))
			{
				if (!TouchScreen.Joystick(direction[0], direction[1])) Console.WriteLine("no joystick shown");
			}
			else if (command.StartsWith("doubletap ") && Numbers(command, out float[] point))
			{
				TouchScreen.DoubleTap(point[0], point[1]);
			}
			else if (command.StartsWith("set ") && command.Split(' ').Length == 3 && float.TryParse(command.Split(' ')[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
			{
				if (!TouchScreen.Slide(command.Split(' ')[1], value)) Console.WriteLine("no slider shown named " + command.Split(' ')[1]);
			}
			else if (command == "pause" || command == "resume")
			{
				PlayerLoop.SendApplicationPause(command == "pause"); // the app sent to the background and back
			}
			else if (command == "quit")
			{
				Application.Quit();
			}
			else if (command.Length > 0)
			{
				Console.WriteLine("commands: screen | tap NAME [N] | type NAME TEXT | set SLIDER VALUE | touch X Y | release | joystick DX DY | doubletap X Y | pause | resume | quit");
			}
		}

		// The two numbers after the command word (screen pixels, or a direction).
		static bool Numbers(string command, out float[] numbers)
		{
			string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			numbers = new float[2];
			return words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[0])
				&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[1]);
		}
	}
}
