/*
 * Runs the host as a console loop: it starts GameServer and points the save-related environment
 * variables at a local save folder unless they are already set. It then starts the game and reads
 * one command per line until quit, end of input or Engine.quit. After each command it prints the
 * new log lines and the screen.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The start: sets the save files and the server mapping, loads the base scene and reads typed commands.
public static class Program
{
	public static void Main(string[] args)
	{
		GameServer.Start();
		string save = Path.GetFullPath("save");
		Directory.CreateDirectory(save);
		Default("UNITY_PLAYERPREFS", Path.Combine(save, "playerprefs.json"));
		Default("CLOUDSAVE_FILE", Path.Combine(save, "cloudsave.json"));
		Default("UNITY_CACHE_PATH", Path.Combine(save, "cache"));
		Debug.echo = false;
		GameHost.Start();
		Print();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			// A line splits into at most three words, so "click a.b 1 2" gives click, a.b and "1
			// 2"; click splits the rest again into arguments, while type keeps it as one text with
			// its spaces.
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			try
			{
				switch (words[0])
				{
					case "click": GameHost.Click(words[1], words.Skip(2).SelectMany(w => w.Split(' ')).ToArray()); break;
					case "type": GameHost.Type(words[1], words.Length > 2 ? words[2] : ""); break;
					case "wait": GameHost.Wait(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); break;
					case "back": GameHost.Back(); break;
					case "pause": GameHost.Pause(true); break;
					case "resume": GameHost.Pause(false); break;
					case "show": break;
					case "quit": return;
					// continue skips Print, so the screen is not redrawn after the help text.
					default: Console.WriteLine("commands: click Target.Member [args], type Target.field text, wait seconds, back, pause, resume, show, quit"); continue;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
			{
				// Bad input, such as a missing word, an unparsable number or an unknown target,
				// prints a message and the loop goes on; any other exception leaves Main.
				Console.WriteLine("? " + e.Message);
			}
			Print();
		}
	}

	static void Default(string name, string value)
	{
		// Only unset variables get the default, so values already in the environment win.
		if (Environment.GetEnvironmentVariable(name) == null) Environment.SetEnvironmentVariable(name, value);
	}

	static void Print()
	{
		string log = GameHost.Log();
		if (log.Length > 0) Console.WriteLine(log);
		Console.Write(GameHost.Screen());
		Console.WriteLine("> ");
	}
}
