// The start: the host's part of Unity. It builds the game's scenes, boots the first one, steps the frames and
// passes on the user's commands from standard input (see Commands). PlayerPrefs are kept in the file given as
// the first argument, or in the user's local data folder.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = args.Length > 0 ? args[0]
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StellasJourney", "PlayerPrefs.txt");
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(prefs)));
		Host.Reset(prefs);
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
			Commands.Run(line);
		PlayerPrefs.Save();
	}

	// Unity opens the first scene, whose splash then loads the Preloader; the Preloader brings up the menu.
	public static void Start()
	{
		Scenes.Register();
		Host.Open("Boot");
		Host.Step();
		Application.LoadLevel("Preloader");
		Host.Step(1);
	}
}
