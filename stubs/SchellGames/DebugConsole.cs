// Stand-in for the SchellGames.Framework debug console (Console, ConsoleVisual, CommandDescriptionAttribute):
// keeps the registered commands and runs the lines the host submits, in place of the on-screen console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace SchellGames.Framework.DebugConsole
{
	public static class Console
	{
		private static readonly Dictionary<string, Delegate> _commands = new Dictionary<string, Delegate>(StringComparer.OrdinalIgnoreCase);
		private static readonly List<string> _pending = new List<string>();

		public static void RegisterCommand(string name, Delegate callback)
		{
			_commands[name] = callback;
		}

		public static void UnRegisterCommand(string name)
		{
			_commands.Remove(name);
		}

		// The host's handle: queue a typed line ("name [arg ...]") for the next ConsoleVisual.ProcessInput.
		public static void Submit(string line)
		{
			_pending.Add(line);
		}

		internal static void RunPending()
		{
			string[] lines = _pending.ToArray();
			_pending.Clear();
			foreach (string line in lines)
			{
				Run(line.Trim());
			}
		}

		private static void Run(string line)
		{
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return;
			}
			UnityEngine.Debug.Log("> " + line);

			Delegate callback;
			if (!_commands.TryGetValue(words[0], out callback))
			{
				UnityEngine.Debug.Log("Unknown command: " + words[0]);
				return;
			}
			ParameterInfo[] parameters = callback.GetType().GetMethod("Invoke").GetParameters();
			if (parameters.Length != words.Length - 1)
			{
				UnityEngine.Debug.Log("Command " + words[0] + " takes " + parameters.Length + " argument(s), got " + (words.Length - 1));
				return;
			}
			object[] args = new object[parameters.Length];
			for (int i = 0; i < args.Length; i++)
			{
				try
				{
					args[i] = Convert.ChangeType(words[i + 1], parameters[i].ParameterType, CultureInfo.InvariantCulture);
				}
				catch (Exception)
				{
					UnityEngine.Debug.Log("Bad argument for " + words[0] + ": " + words[i + 1] + " is not a " + parameters[i].ParameterType.Name);
					return;
				}
			}
			try
			{
				callback.DynamicInvoke(args);
			}
			catch (TargetInvocationException e)
			{
				UnityEngine.Debug.Log("Command " + words[0] + " failed: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
			}
		}
	}

	public static class ConsoleVisual
	{
		// Runs (and clears) the lines submitted since the last call.
		public static void ProcessInput()
		{
			Console.RunPending();
		}
	}

	// Describes a console command (shown by the console's help); the method it marks is registered by hand.
	[AttributeUsage(AttributeTargets.Method)]
	public class CommandDescriptionAttribute : Attribute
	{
		public CommandDescriptionAttribute(string description)
		{
		}
	}
}
